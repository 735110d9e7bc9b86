namespace WelnoLio.ObjectSlicer
{
	using UnityEngine;

	/// <summary>
	/// Outcome of one slice attempt: the two new halves, or why there are none.
	/// </summary>
	public class BzSliceTryResult
	{
		/// <summary>
		/// True when the plane crossed the meshes and two halves were made
		/// </summary>
		public bool sliced;
		/// <summary>
		/// Not sliced because every vertex lies on the positive side of the plane
		/// </summary>
		public bool onlyPos;
		/// <summary>
		/// Half on the side the plane's normal points to
		/// </summary>
		public GameObject outObjectPos;
		public GameObject outObjectNeg;
	}
}
