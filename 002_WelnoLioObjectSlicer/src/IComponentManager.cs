namespace WelnoLio.ObjectSlicer
{
	using UnityEngine;

	/// <summary>
	/// Fits the other components of a new half (its colliders) to the half's sliced meshes.
	/// </summary>
	public interface IComponentManager
	{
		void OnSliced(GameObject half);
	}
}
