namespace WelnoLio.ObjectSlicer
{
	using UnityEngine;

	/// <summary>
	/// Holds everything one slice attempt needs; plane and extra data travel together with the
	/// component manager.
	/// </summary>
	public class BzSliceTryData
    {
		/// <summary>
		/// Component manager
		/// </summary>
		public IComponentManager componentManager;
		/// <summary>
		/// A plane used for slicing
		/// </summary>
		public Plane plane;
		/// <summary>
		/// Additional data that we are sending
		/// </summary>
		public object addData;
    }
}
