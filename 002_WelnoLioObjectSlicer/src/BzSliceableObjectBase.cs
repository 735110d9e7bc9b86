/*
 * Gives the sliceable base the shared mesh from an object's MeshFilter, paired with an adapter
 * built from its vertices, for MeshRenderers only.
 */
using UnityEngine;

namespace WelnoLio.ObjectSlicer
{
	public abstract class BzSliceableObjectBase : BzSliceableBase
	{
		protected override AdapterAndMesh GetAdapterAndMesh(Renderer renderer)
		{
		    MeshRenderer meshRenderer = renderer as MeshRenderer;
			if (meshRenderer != null)
			{
				AdapterAndMesh ret = new AdapterAndMesh
				{
					mesh = meshRenderer.gameObject.GetComponent<MeshFilter>().sharedMesh
				};
				ret.adapter = new BzSliceMeshFilterAdapter(ret.mesh.vertices, meshRenderer.gameObject);
				return ret;
			}
			// Renderers that aren't MeshRenderers, and null, get null here.
			return null;
		}
	}
}
