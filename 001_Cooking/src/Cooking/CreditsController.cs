/*
 * Shows the credit text for the poster under the cursor. Each frame a raycast limited to the
 * Poster layer looks for a PosterController. When the chosen poster changes, the previous one is
 * un-highlighted and a hover sound plays. The new poster's text then goes into textComp and the
 * poster is highlighted.
 */
using Cyletix;
using RedBlueGames.LiteFSM;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cooking
{
    public class CreditsController : MonoBehaviour
    {
        [SerializeField] protected Button backButton;
        [SerializeField] protected TMP_Text textComp;

        protected CachedValue<PosterController> currentHighlighting;

        void Start()
        {
            backButton.onClick.AddListener(HandleClickBack);
            currentHighlighting = new CachedValue<PosterController>();
        }

        void Update()
        {
            // Only the Poster layer can be hit.
            if (BaseCursorManager.Instance.Raycast(
                    out var hit,
                    1 << Layers.Poster)
               )
            {
                if (hit.collider.TryGetComponent(out PosterController pc))
                {
                    // A miss leaves the stored poster as it was, so the last poster stays
                    // highlighted and its text stays shown after the cursor leaves it.
                    currentHighlighting.Change(pc);
                }
            }

            if (currentHighlighting.HasUnhandledChangeThenHandleIt)
            {
                if (currentHighlighting.Prev)
                {
                    currentHighlighting.Prev.SetHighlight(false);
                }

                if (currentHighlighting.Curr)
                {
                    Cooking.Audio.AudioManager.Play(FMODConstants.Events.Phone.Hover);
                    textComp.text = currentHighlighting.Curr.text;
                    currentHighlighting.Curr.SetHighlight(true);
                }
            }
        }

        void HandleClickBack()
        {
        }
    }
}
