using System.Collections.Generic;
using UnityEngine;

namespace Cooking
{
    /// <summary>
    /// Bubbles rising around the foods that touch the hot oil: each food emits countMultiplier
    /// bubbles a second at its bottom. Liquid shares its touching set and sets the count by
    /// temperature.
    /// </summary>
    public class OilBubbles : MonoBehaviour
    {
        [SerializeField] protected ParticleSystem ps;

        public HashSet<FoodController> touchingFoods;
        public float countMultiplier;

        private void Update()
        {
            foreach (var food in touchingFoods)
            {
                // The set is refreshed only every check interval, so a food eaten or cut since is
                // skipped.
                if (!food) continue;
                var bounds = food.col.bounds;
                ps.Emit(new ParticleSystem.EmitParams
                    {
                        position = new Vector3(bounds.center.x, bounds.min.y, bounds.center.z)
                    },
                    Cyletix.Random.RandomHelper.AmountByDt(countMultiplier, Time.deltaTime));
            }
        }
    }
}
