/*
 * Raycasts the current EventSystem at a screen point, the mouse position by default, and returns
 * every UI hit in a new list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Cyletix.UI
{
	public class UnityUIHelper
	{
		public static List<RaycastResult> RaycastMouseAll(Vector2 mousePosition)
        {
			// -1 is the pointer id Unity's input module uses for the left mouse button.
			var eventData = new PointerEventData(EventSystem.current) { pointerId = -1, };
			eventData.position = mousePosition;

			List<RaycastResult> results = new List<RaycastResult>();

			EventSystem.current.RaycastAll(eventData, results);
			return results;
        }
		public static List<RaycastResult> RaycastMouseAll()
		{
			return RaycastMouseAll(Input.mousePosition);
		}
	}
}
