/*
 * Lets the cursor hover over and click world-space phone buttons. In each active frame,
 * UpdateClick first checks the button highlighted at the end of the previous frame for an
 * interaction, clicks it and plays its interact sound. UpdateHighlight then picks the first
 * activated button in worldButtons that is under the visible cursor. A CachedValue holds the
 * highlight, and its change callback, subscribed only while enabled, switches highlighting and
 * cursor enter or exit on the new and previous buttons. Deactivating clears the highlight to null.
 */
using Cooking.Audio;
using Cooking.Phone;
using FMODUnity;
using Cyletix;
using Cyletix.Extensions;
using UnityEngine;

namespace Cooking
{
    public class PhoneWorldClickManager : MonoSingleton<PhoneWorldClickManager>
    {
        [SerializeField] protected bool debug;
        [SerializeField] protected bool isActivated = true;
        [SerializeField] protected LayerMask highlightRayIgnoreLayers;

        public PhoneWorldButton[] worldButtons;
        /// <summary>
        /// Holds the button under the cursor; HandleHighlightingChange receives each new value
        /// together with the previous one.
        /// </summary>
        protected CachedValue<PhoneWorldButton> currHighlighting = new CachedValue<PhoneWorldButton>();

        public bool IsActivated => isActivated;

        private void OnEnable( )
        {
            currHighlighting.onChange += HandleHighlightingChange;
        }

        private void OnDisable( )
        {
            currHighlighting.onChange -= HandleHighlightingChange;
        }

        public void SetActive(bool toActive)
        {
            if (isActivated == toActive)
            {
                return;
            }

            isActivated = toActive;
            // Clearing to null on a real toggle unhighlights the previous button through the
            // change callback.
            currHighlighting.Change(null);
        }

        private void Update( )
        {
            if (!isActivated)
            {
                return;
            }

            // Click runs before highlight, so an interaction applies to the button highlighted
            // last frame, not to one hovered for the first time this frame.
            UpdateClick();
            UpdateHighlight();
        }

        private void UpdateHighlight()
        {
            PhoneWorldButton target = null;
            // With the cursor hidden, target stays null, which clears any highlight.
            if (MonoSingleton<BaseCursorManager>.Instance.IsVisible)
            {
                // Array order decides: the first activated and hovered button wins even if several
                // overlap.
                foreach (var worldButton in worldButtons)
                {
                    if (worldButton.isActivated && MonoSingleton<BaseCursorManager>.Instance.CheckIsHovering(worldButton.target, false, highlightRayIgnoreLayers))
                    {
                        target = worldButton;
                        break;
                    }
                }
            }

            currHighlighting.Change(target);
        }

        private void UpdateClick()
        {
            var curr = currHighlighting.Curr;
            if (curr)
            {
                // Stored on the button each frame; HandleHighlightingChange resets it to false
                // when the button loses the highlight.
                curr.IsInteractingThisFrame = CursorUIController.Instance.IsInteractingThisFrame(curr.interactable);
                if (curr.IsInteractingThisFrame)
                {
                    curr.HandleClick();
                    EventReference interactSound = curr.interactable._interactSound;
                    // The sound plays only when the interactable has an FMOD event assigned.
                    if (!interactSound.IsNull)
                    {
                        AudioManager.Play(interactSound, curr.transform);
                    }
                }
            }
        }

        private void HandleHighlightingChange(PhoneWorldButton curr, PhoneWorldButton prev)
        {
            // Either argument may be null, for example on the first highlight or when the
            // highlight is cleared; each side is handled only when present.
            if (prev)
            {
                prev.SetHighlight(false);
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
