/*
 * Screen resolution helpers: sizing a window or fullscreen mode to a target aspect ratio, picking
 * the widest reported resolution and capping it to a maximum, and fitting a size inside bounds
 * while keeping its aspect.
 */
using Cyletix.Extensions;
using UnityEngine;
namespace Cyletix
{
    public class ScreenHelper
    {
        public static void ToggleFullscreen(Vector2 aspect, bool fullscreen, int windowedWidth)
        {
            var res = Screen.currentResolution;
            var windowAspect = (float)res.width / res.height;
            var targetAspect = aspect.x / aspect.y;
            var fullScreenHeight = res.height;
            int w, h;
            if (fullscreen ||
                    windowedWidth > res.width ||
                    fullScreenHeight > res.height
                )
            {
                // When the display is at least as wide as the target aspect, height fills the
                // display and width follows. For example, a 1920x1080 display with aspect 4:3
                // gives 1440x1080. Otherwise width is kept and height is derived from it.
                if (windowAspect >= targetAspect)
                {
                    h = fullScreenHeight;
                    w = (int)(fullScreenHeight * aspect.x / aspect.y);
                }
                else
                {
                    w = fullscreen ? res.width : windowedWidth;
                    h = (int)(w * aspect.y / aspect.x);
                }
            }
            else
            {
                // Width as given, height from the aspect; for example, 1280 at 16:9 gives 720.
                w = fullscreen ? res.width : windowedWidth;
                h = (int)(w * aspect.y / aspect.x);
            }
            Screen.SetResolution(w, h, fullscreen);
        }

		public static void LimitScreenResolution(int maxW, int maxH)
        {
			var res = Screen.currentResolution;
			if (Screen.resolutions.Length > 0)
            {
				Debug.Log($"Resolutions:");
				foreach (var r in Screen.resolutions)
                {
					// Keeps the widest listed resolution, starting from the current one.
					if (r.width > res.width)
						res = r;
                }
                Debug.Log(Screen.resolutions.Join("\n"));
			}
            Debug.Log($"The resolution I choice: {res}");

			var pair = ClampSize(res.width, res.height, maxW, maxH);
			var w = pair.Item1;
			var h = pair.Item2;
			Screen.SetResolution(w, h, fullscreen: true);
		}

		/// <summary>
		/// Limit the size
		/// </summary>
		public static (int, int) ClampSize(int w, int h, int maxW, int maxH)
        {
            if (w <= maxW && h <= maxH)
                return (w, h);

            var maxAspect = (float)maxW / maxH;
            var aspect = (float)w / h;
            // A size wider than the limit pins width to maxW and scales height, so 3840x1600 into
            // 1920x1080 gives 1920x800. Otherwise height pins to maxH and width follows.
            if (aspect >= maxAspect)
                return (maxW, maxW * h / w);
            else
                return ((int)(maxH * aspect), maxH);
        }
    }
}
