/*
 * Types a hover story line over a fading background, ignoring new lines until the current one
 * finishes printing, then hides it after a delay and calls back. HideText resets everything at
 * once.
 */
using DG.Tweening;
using RedBlueGames.Tools.TextTyper;
using UnityEngine;
using UnityEngine.UI;

namespace Cooking.HoverStories
{
    public class HoverStoriesTyper : MonoSingleton<HoverStoriesTyper>
    {
        [SerializeField] protected TextTyper textTyper;
        [SerializeField] protected RawImage background;

        public bool debug;
        public float hoverDelayTime = 1f;
        protected bool isNarrating;

        protected Timer autoHideTimer;

        private void Awake()
        {
            textTyper.Clean();
        }

        public void ShowText(string text, float autoHideDelay = 3f, System.Action onCompleted = null)
        {
            if (isNarrating)
            {
                Debug.Log($"Don't show '{text}' because it still narrating");
                return;
            }

            // A pending auto-hide from an earlier line is cancelled so it cannot hide this one.
            if (autoHideTimer != null)
            {
                autoHideTimer.Cancel();
                autoHideTimer = null;
            }

            textTyper.TypeText(text);
            isNarrating = true;
            background.DOFade(1f, 1f);
            
            // after printed
            textTyper.PrintCompleted.AddListener(() =>
            {
                isNarrating = false;
                // Removing all listeners stops this handler from firing again for the next line.
                textTyper.PrintCompleted.RemoveAllListeners();

                // With the default 3, the text hides 3 s after printing ends and onCompleted
                // follows; a negative delay leaves it shown and calls onCompleted at once.
                if (autoHideDelay >= 0)
                {
                    autoHideTimer = Timer.Register(autoHideDelay, () =>
                    {
                        HideText();
                        onCompleted?.Invoke();
                    });
                }
                else
                {
                    onCompleted?.Invoke();
                }
            });
        }

        public void HideText()
        {
            isNarrating = false;
            background.DOFade(0f, .5f);
            textTyper.Clean();
            autoHideTimer?.Cancel();
            autoHideTimer = null;
        }
    }
}
