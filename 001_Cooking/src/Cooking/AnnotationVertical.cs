/*
 * Vertical variant of the annotation that tweens a mask parent open and shut and also reacts to
 * language changes. Awake records the English Y scale and line spacing. OnLocalize restores those
 * values for en-US, and for zh-CN it sets the Y scale to the Z scale with tight line spacing.
 * SetActive stops any earlier run before starting a new coroutine, so only the latest call
 * animates.
 */
using System.Collections;
using DG.Tweening;
using I2.Loc;
using Cyletix;
using Cyletix.Extensions;
using Cyletix.CyletixVisual;
using UnityEngine;
using RedBlueGames.Tools.TextTyper;

namespace Cooking
{
    public class AnnotationVertical : Annotation
    {
        [SerializeField] protected Transform maskParent;
        [SerializeField] protected Transform mask;
        protected TextMeshProBackground tmProBackground;
        protected float enScaleY;
        protected float enLineSpacing;
        private bool isActive;

        private Coroutine coroutine;

        private void Awake()
        {
            tmProBackground = textComp.GetComponent<TextMeshProBackground>();
            maskParent.SetLocalScaleY(0);
            // Captured once as the en-US baseline. Awake runs before OnEnable, so these are read
            // before OnLocalize first overwrites the scale.
            enScaleY = transform.localScale.y;
            enLineSpacing = textComp.lineSpacing;
        }
        
        public void OnEnable() 
        {
            // Removing first keeps the handler from being added twice across repeated enables. The
            // direct call then applies the current language at once.
            LocalizationManager.OnLocalizeEvent -= OnLocalize;
            LocalizationManager.OnLocalizeEvent += OnLocalize;
            OnLocalize();
        }
        public void OnDisable() { LocalizationManager.OnLocalizeEvent -= OnLocalize; }
        
        /// <summary>
        /// 当本地化语言改变时调用（备注：如果多个本地化组件，语言改变时都会触发该方法）
        /// </summary>
        public void OnLocalize()
        {
            switch (LocalizationManager.CurrentLanguageCode)
            {
                case "en-US":
                    transform.SetLocalScaleY(enScaleY);
                    textComp.lineSpacing = enLineSpacing;
                    break;
                case "zh-CN":
                    transform.SetLocalScaleY(transform.localScale.z);
                    textComp.lineSpacing = -10;
                    break;
                default:
                    // Other languages leave the scale and line spacing as they already were.
                    break;
            }
        }

        public override void SetActive(bool toActive, string text = null)
        {
            isActive = toActive;
            if (coroutine != null)
            {
                // Stops an earlier call that may still be waiting a frame, so it cannot run its
                // tween after this one.
                StopCoroutine(coroutine);
            }

            coroutine = StartCoroutine(SetActiveCR(toActive, text));
        }

        private IEnumerator SetActiveCR(bool toActive, string text = null)
        {
            if (text != null)
            {
                // Each space becomes two line breaks so the words stack vertically, with a blank
                // line between them.
                textComp.text = text.Replace(" ", "\n\n");
                yield return null;
            }

            tmProBackground.Resize();
            maskParent.SetLocalPositionY(background.transform.localScale.y / 2f + 0.1f);
            maskParent.DOComplete();

            if (toActive)
            {
                maskParent.DOScaleY(background.transform.localScale.y + 0.2f, showDuration);
            }
            else
            {
                maskParent.DOScaleY(0, hideDuration);
            }
        }
    }
}
