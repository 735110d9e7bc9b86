namespace WelnoLio.ObjectSlicer
{
	using UnityEngine;

	/// <summary>
	/// Gives the slicer a mesh's vertices and the slicing plane in that mesh's own space.
	/// </summary>
	public interface IBzSliceAdapter
	{
		Vector3[] Vertices { get; }
		Plane GetLocalPlane(Plane worldPlane);
	}
}
