/*
 * Shows the food-rotation guide once, half a second after dragging starts, only on level index 1
 * while the cutting view waits.
 */
using Cooking.HoverStories;

namespace Cooking.HoverStories
{
    public class ThinkingController
    {
        public Thoughts thoughts;

        private bool hasTeachRotating;
        
        public void OnEnterFoodDragging()
        {
            if (hasTeachRotating)
            {
                return;
            }

            if (LevelManager.Instance.CurrentLevelIndex != 1)
            {
                return;
            }

            if (ViewsManager.Instance.cuttingViewManager.CurrentState != CuttingViewState.Waiting)
            {
                return;
            }
            
            // Setting the flag before the timer stops a second guide from calls within that delay.
            hasTeachRotating = true;
            Timer.Register(.5f, () =>
            {
                HoverStoriesTyper.Instance.ShowText(thoughts.foodDraggingRotateGuide.ToString());
            });
        }
    }
}
