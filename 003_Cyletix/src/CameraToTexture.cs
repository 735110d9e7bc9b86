using UnityEngine;
using UnityEngine.Events;

namespace Cyletix
{
	[RequireComponent(typeof(Camera))]
	public class CameraToTexture : MonoBehaviour
	{
		public RenderTexture renderTexture;
		public UnityEvent<RenderTexture> onTexture;

		public bool reuseTextureAfterLoad;
		/// <summary>
		/// Static, so it outlives scene loads and is shared by every instance that sets
		/// reuseTextureAfterLoad.
		/// </summary>
		public static RenderTexture cachedRt;
		// Start is called before the first frame update
		void Start()
		{
			if (reuseTextureAfterLoad && cachedRt != null)
			{
				renderTexture = cachedRt;
			}
			else
			{
				// Sized to the screen at Start. Later resolution changes do not resize it.
				renderTexture = new RenderTexture(Screen.width, Screen.height, 16, RenderTextureFormat.ARGB32);
				renderTexture.name = name + "RT";
				if (reuseTextureAfterLoad)
				{
					cachedRt = renderTexture;
				}
			}
			GetComponent<Camera>().targetTexture = renderTexture;
			onTexture?.Invoke(renderTexture);
		}

		void OnDestroy()
		{
			// The shared texture is kept for the next load; an own one goes with this component.
			if (!reuseTextureAfterLoad)
				renderTexture.UniversalDestroy();
		}
	}
}
