/*
 * Holds an object at a fixed world rotation, and optionally at a fixed world offset from its
 * parent. Both are reapplied every frame and every physics step, so parent motion is undone.
 */
using UnityEngine;

namespace Cyletix.Prototype
{
	public class FixedRotation : MonoBehaviour
	{
		[SerializeField]
		Vector3 rotation;

		/// <summary>
		/// Built from the Euler angles; only Start and the Rotation setter refresh it.
		/// </summary>
		Quaternion quaternion;

		public Vector3 Rotation {
			get => rotation; set
			{
				rotation = value;
				quaternion = Quaternion.Euler(value);
			}
		}

		[Tooltip("Ignore parent's rotation")]
		public bool fixRelativePosition;
		Vector3 relativePosition;

		// Start is called before the first frame update
		void Start()
		{
			quaternion = Quaternion.Euler(rotation);
			relativePosition = transform.localPosition;
		}

		// Update is called once per frame
		void Update()
		{
			transform.rotation = quaternion;
			if (fixRelativePosition)
            {
				transform.position = transform.parent.position + relativePosition;
			}
		}
		void FixedUpdate()
		{
			this.Update();
		}
	}
}
