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

        /// <summary>
        /// The right button (the cursor's Unfocus action) leaves the pan for the view before it;
        /// the pointer itself tilts the pan here, so no screen edge is used for leaving.
        /// </summary>
        void Update()
        {
            if (isActivated && CookInput.Player.GetButtonDown("Unfocus"))
                ViewsManager.Instance.TryGoBack();
        }
        
    }
}
