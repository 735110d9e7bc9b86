/*
 * Draws a connected polyline through positions using immediate-mode GL after the object renders.
 * Points are in local space unless useWorldSpace is set.
 */
using UnityEngine;

namespace Cyletix.Render
{
	[ExecuteInEditMode]
	public class GLLineRenderer : MonoBehaviour
	{

		public Vector3[] positions;

		public Material material;
		public Color32 color;
		public bool useWorldSpace;


		public void OnRenderObject()
		{

			if (positions == null || positions.Length == 0)
				return;
			// Apply the line material
			material.SetPass(0);

			GL.PushMatrix();
			// set transformation matrix for drawing to
			// match our transform
			if (!useWorldSpace)
				GL.MultMatrix(transform.localToWorldMatrix);

			// Draw lines
			GL.Begin(GL.LINES);
			GL.Color(color);
			// GL.LINES pairs vertices, so each segment sends both of its endpoints; n points give
			// n-1 segments.
			for (int i = 1; i < positions.Length; i++)
			{


				GL.Vertex(positions[i - 1]);
				GL.Vertex(positions[i]);
			}
			GL.End();
			GL.PopMatrix();
		}

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}
		public void SetPositions(Vector3[] positions)
        {

			// Copies into the existing array, so that array must already be at least as long as
			// the input.
			positions.CopyTo(this.positions, 0);
        }
	}
}
