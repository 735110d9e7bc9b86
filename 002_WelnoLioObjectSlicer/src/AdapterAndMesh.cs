namespace WelnoLio.ObjectSlicer
{
	using UnityEngine;

	/// <summary>
	/// The mesh of one renderer and the adapter that reads it for the slicer.
	/// </summary>
	public class AdapterAndMesh
	{
		public Mesh mesh;
		public IBzSliceAdapter adapter;
	}
}
