using System.Collections.Generic;
using System.Linq;
using Cooking.Serving;
using UnityEngine;

namespace Cooking
{
    /// <summary>
    /// Somewhere foods are put (a plate, the cutting board, the pan): it keeps them under
    /// foodContainer, puts them in its view state, and evaluates them together.
    /// </summary>
    public class FoodPlacer : MonoBehaviour, IFoodPlacer
    {
        public Transform foodContainer;
        [SerializeField] protected FoodViewState viewState;
        [SerializeField] protected Behaviour outline;

        protected readonly List<IDraggable> currentFoodGroups = new List<IDraggable>();
        protected readonly FoodEvaluation evaluation = new FoodEvaluation();

        public List<IDraggable> CurrentFoodGroups => currentFoodGroups;
        public bool HasFood => currentFoodGroups.Count > 0;

        public void SetHighlight(bool enable)
        {
            outline.enabled = enable;
        }

        /// <summary>
        /// A disabled placer (the cutting board still on the wall) takes nothing.
        /// </summary>
        public bool CanPlaceFood()
        {
            return enabled;
        }

        /// <summary>
        /// With a hit position the food is set down on it where it hangs, so a dropped group keeps
        /// its layout.
        /// </summary>
        public void OnPlaceItem(IDraggable food, Vector3? rayHitPos)
        {
            food.SetContainer(foodContainer);
            if (rayHitPos.HasValue)
            {
                var pos = food.Position;
                pos.y = rayHitPos.Value.y;
                food.SetBottomPosition(pos);
            }

            food.ChangeView(viewState);
            currentFoodGroups.Add(food);
        }

        public void OnRemoveFood(IDraggable food, bool changeParent = true)
        {
            currentFoodGroups.Remove(food);
            if (changeParent) food.SetContainer(null);
        }

        /// <summary>
        /// The same evaluation is refreshed on each call (at most once a second, as FoodEvaluation
        /// throttles itself) and returned.
        /// </summary>
        public FoodEvaluation Evaluate()
        {
            evaluation.Evaluate(currentFoodGroups.OfType<FoodController>().ToList());
            return evaluation;
        }
    }
}
