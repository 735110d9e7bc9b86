/*
 * Advances the game by a day. While the cursor hovers this object, each Interact press reveals the
 * nextLines one by one, 0.3 seconds apart. A click on nextDayButton plays the same reveal and then
 * has LevelManager load the next level. Hovering goes through a CachedValue, so
 * NainaiCursorManager is told only when it changes. The click listener exists only while the
 * component is enabled.
 */
using System.Collections;
using Cyletix;
using UnityEngine;
using UnityEngine.UI;

namespace Cooking
{
    public class CalendarController : MonoBehaviour
    {
        protected CachedValue<bool> isHighlighting = new CachedValue<bool>();
        [SerializeField] protected GameObject[] nextLines;
        public Button nextDayButton;

        void OnEnable()
        {
            nextDayButton.onClick.AddListener(HandleClickNextDay);
        }

        void OnDisable()
        {
            nextDayButton.onClick.RemoveListener(HandleClickNextDay);
        }

        void Update()
        {
            isHighlighting.Change(BaseCursorManager.Instance.CheckIsHovering(gameObject));
            if (isHighlighting.HasUnhandledChangeThenHandleIt)
            {
                NainaiCursorManager.I.SetHovering(this, isHighlighting.Curr);
            }

            if (isHighlighting.Curr)
            {
                if (CookInput.Player.GetButtonDown((int)GameAction.Interact))
                {
                    StartCoroutine(CheckDay());
                }
            }
        }

        public void HandleClickNextDay()
        {
            StartCoroutine(DoGoNextDay());
        }

        IEnumerator CheckDay()
        {
            foreach (var line in nextLines)
            {
                line.SetActive(true);
                // Lines that are already active are set active again and still cost their
                // 0.3-second wait.
                yield return new WaitForSeconds(0.3f);
            }
        }

        IEnumerator DoGoNextDay()
        {
            // The next level is loaded (and saved) only after every line has been shown.
            yield return CheckDay();
            LevelManager.Instance.LoadNextLevel();
        }
    }
}
