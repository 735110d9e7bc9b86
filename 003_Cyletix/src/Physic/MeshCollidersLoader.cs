/*
 * Setting IsTrigger marks the colliders dirty. On the next physics step, the trigger flag is
 * copied onto every assigned mesh collider.
 */
using UnityEngine;

namespace Cyletix.Physic
{
    public class MeshCollidersLoader : MonoBehaviour
    {
		[SerializeField]
		Mesh[] meshes;
		[SerializeField]
		private MeshCollider[] meshColliders;
		[SerializeField]
		bool showColliders;
		[SerializeField]
		bool isTrigger;
		[SerializeField]
		PhysicMaterial material;

		protected bool isDirty;
		public bool IsTrigger { 
			get => isTrigger; 
			set { isTrigger = value; isDirty = true; } 
		}

		private void FixedUpdate()
		{
			if (isDirty)
			{
				foreach (var c in meshColliders)
				{
					c.isTrigger = isTrigger;
				}
			}
		}
	}
}
