namespace WelnoLio.ObjectSlicer
{
	using UnityEngine;

	/// <summary>
	/// Adapter for a MeshFilter's mesh: the plane is brought into the object's local space, scale
	/// included, so that every vertex keeps its side.
	/// </summary>
	public class BzSliceMeshFilterAdapter : IBzSliceAdapter
	{
		readonly Transform transform;

		public Vector3[] Vertices { get; }

		public BzSliceMeshFilterAdapter(Vector3[] vertices, GameObject gameObject)
		{
			Vertices = vertices;
			transform = gameObject.transform;
		}

		public Plane GetLocalPlane(Plane worldPlane)
		{
			// A local point's distance to the plane is dot(M^T n, p) + const, M being local-to-world.
			var normal = transform.localToWorldMatrix.transpose.MultiplyVector(worldPlane.normal);
			return new Plane(normal, transform.InverseTransformPoint(-worldPlane.normal * worldPlane.distance));
		}
	}
}
