#nullable enable

using UnityEngine;

namespace Cooking
{
    public class FryPanViewManager: BaseView
    {
        public FryPanController fryPanController = null!;
        
        /// <summary>
        /// Showing or hiding this view toggles pan control and the global interaction blocker
        /// together.
        /// </summary>
        protected override void OnSetActive(bool toActive)
        {
            base.OnSetActive(toActive);
            fryPanController.SetActive(toActive);
            InteractionManager.Instance.allBlocker.Toggle(this, toActive);
        }
        
    }
}
