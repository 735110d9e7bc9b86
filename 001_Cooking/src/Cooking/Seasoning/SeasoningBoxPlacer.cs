/*
 * A surface that accepts dragged items and shows an outline when highlighted. Placing an item
 * snaps its bottom to the outline's height and records it, and removing it drops it from the list.
 */
using System.Collections.Generic;
using Shapes;
using UnityEngine;

namespace Cooking.Seasoning
{
	public class SeasoningBoxPlacer : MonoBehaviour, IFoodPlacer, IHighlightable
	{
		[SerializeField]
		protected ShapeRenderer outline;

		protected readonly List<IDraggable> currentFoodGroups = new List<IDraggable>();

		public List<IDraggable> CurrentFoodGroups => currentFoodGroups;

		public void SetHighlight(bool enable)
		{
			outline.enabled = enable;
		}

		public bool CanPlaceFood()
		{
			// Never refuses an item.
			return true;
		}

		public void OnPlaceItem(IDraggable food, Vector3? _pos = null)
		{
			// Uses the given position or the item's own, with y replaced by the outline's height,
			// e.g. (1, 5, 2) with the outline at 0.8 becomes (1, 0.8, 2).
			var pos = _pos ?? food.Position;
			pos.y = outline.transform.position.y;
			food.SetBottomPosition(pos);
			
			// Repeated placements add repeated entries; each Remove drops one.
			currentFoodGroups.Add(food);
		}

		public void OnRemoveFood(IDraggable food, bool needRemoveParent = true)
		{
			currentFoodGroups.Remove(food);
		}

		public static SeasoningBoxPlacer GetByMyCollider(Collider collider)
		{
			// The placer is looked up on the collider's parent, giving null if it isn't there.
			return collider.transform.parent.GetComponent<SeasoningBoxPlacer>();
		}
	}
}
