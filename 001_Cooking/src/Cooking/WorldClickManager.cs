/*
 * Handles buttons placed in the world. Each frame, the first activated button whose target the
 * cursor hovers becomes the highlighted one, skipping any that leads to the current view; an
 * interaction on it runs its click and plays its sound. Highlight changes go through the onChange
 * handler, subscribed while the component is enabled, which swaps button highlights and cursor
 * hints.
 */
using Cooking.Audio;
using Cyletix;
using UnityEngine;
using Watch = Cyletix.Watch;

namespace Cooking
{
    public class WorldClickManager : MonoSingleton<WorldClickManager>
    {
        [SerializeField] protected bool debug = false;

        [SerializeField] protected bool isActivated = true;
        public WorldViewButton[] worldButtons;
        [SerializeField] protected LayerMask highlightRayIgnoreLayers;
        
        /// <summary>
        /// Button under the cursor; while the component is enabled, changing it fires
        /// HandleHighlightingChange.
        /// </summary>
        protected CachedValue<WorldViewButton> currHighlighting = new CachedValue<WorldViewButton>();
        
        public bool IsActivated => isActivated;

        private void OnEnable()
        {
            currHighlighting.onChange += HandleHighlightingChange;
        } 
        private void OnDisable()
        {
            currHighlighting.onChange -= HandleHighlightingChange;
        } 
        
        public void SetActive(bool toActive)
        {
            if (isActivated == toActive)
                return;
            isActivated = toActive;
            // Clearing the highlight on either switch also drops the hovered button's cursor hint.
            currHighlighting.Change(null);
        }

        void Update()
        {
            if (!isActivated) return;

            // The click is checked before the highlight refresh, so it acts on the button
            // highlighted last frame, whose hint the cursor already shows.
            UpdateClick();
            UpdateHighlight();
        }

        private void UpdateHighlight()
        {
            WorldViewButton toButton = null;
            // A hidden cursor clears the highlight.
            if (BaseCursorManager.Instance.IsVisible)
            {
                foreach (var button in worldButtons)
                {
                    if (!button.isActivated) continue;
                    // if the view is the same as the view the button resides, skip.
                    if (ViewsManager.Instance.CurrentView == button.targetView) 
                        continue;
                    
                    if (BaseCursorManager.Instance.CheckIsHovering(button.target, false, highlightRayIgnoreLayers))
                    {
                        toButton = button;
                        // Array order settles overlaps: the first hovered button wins.
                        break;
                    }
                }
            }
            
            currHighlighting.Change(toButton);
        }

        void UpdateClick()
        {
            var currButton = currHighlighting.Curr;
            if (currButton)
            {
                currButton.IsInteractingThisFrame = CursorUIController.Instance.IsInteractingThisFrame(currButton.interactable);
                if (currButton.IsInteractingThisFrame)
                {
                    currButton.HandleClick();
                    var sound = currButton.interactable._interactSound;
                    // The sound is optional; a null sound plays nothing.
                    if (!sound.IsNull)
                        AudioManager.Play(sound, currButton.transform);
                }
            }
        }

        void HandleHighlightingChange(WorldViewButton curr, WorldViewButton prev)
        {
            if (prev)
            {
                prev.SetHighlight(false);
                // The interaction flag is reset so a button that lost the highlight does not keep
                // reporting a click.
                prev.IsInteractingThisFrame = false;
                CursorUIController.Instance.ExitInteractable(prev.interactable);
            }

            if (curr)
            {
                curr.SetHighlight(true);
                CursorUIController.Instance.EnterInteractable(curr.interactable);
            }
        }
    }
}
