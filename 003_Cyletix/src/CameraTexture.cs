/*
 * Replaces the camera's output with the assigned texture and ignores the rendered source image.
 */
using UnityEngine;

namespace Cyletix
{
	public class CameraTexture : MonoBehaviour
	{
		public Texture texture;
		public void SetTexture(Texture t)
        {
			texture = t;
        }
		void OnRenderImage(RenderTexture src, RenderTexture dest)
		{
			Graphics.Blit(texture, dest);
		}
	}
}
