/*
 * One frame after starting, cuts every food with a collider within 0.01 of this object, using the
 * plane through its position with its right axis as normal. The halves are pushed apart along the
 * normal, distanceAfterCut each way, and left without gravity; the gizmo draws the plane.
 */
using WelnoLio.ObjectSlicer;
using ObjectSlicer;
using Shapes;
using System.Collections;
using UnityEngine;

namespace Cooking.FoodLab
{
    public class PlaneCutter : MonoBehaviour
    {
        public float distanceAfterCut = .04f;

        private IEnumerator Start()
        {
            yield return null;
            var contacts = Physics.OverlapSphere(transform.position, 0.01f, LayerMask.GetMask("Food"));
            
            var normal = transform.right;
            foreach (var contact in contacts)
            {
                var food = contact.attachedRigidbody.GetComponent<FoodController>();

                food.Cut(transform.position, normal, (foods, result) =>
                {
                    if(foods != null)
                    {
                        var firstHalf = foods[0];
                        var secondHalf = foods[1];

                        // With the default 0.04, the halves end 0.08 apart relative to where the
                        // cut left them.
                        firstHalf.transform.position += normal * distanceAfterCut;
                        secondHalf.transform.position -= normal * distanceAfterCut;

                        firstHalf.rig.useGravity = false;
                        secondHalf.rig.useGravity = false;
                    }
                });
            }
        }

        private void OnDrawGizmos()
        {
            Draw.ThicknessSpace = ThicknessSpace.Pixels;
            Draw.Ring(transform.position, transform.right, 0.05f * transform.localScale.y, 1f, Color.blue);
            Draw.RectangleBorder(transform.position, transform.right, new Vector2(.1f, .1f), RectPivot.Center, .0001f, Color.blue);
        }
    }
}
