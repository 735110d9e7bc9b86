/*
 * Shows or hides a horizontal annotation by tweening the Y scale of a mask parent over the
 * background. SetActive starts a coroutine that can swap in new text and wait a frame. It then
 * resizes the background, positions the mask, restarts the typing effect and animates the mask
 * open or shut.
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
    public class AnnotationHorizontal : Annotation
    {
        [SerializeField] protected Transform maskParent;
        [SerializeField] protected Transform mask;
        protected TextMeshProBackground tmProBackground;

        private void Awake()
        {
            tmProBackground = textComp.GetComponent<TextMeshProBackground>();
            // Starts collapsed, so nothing shows until SetActive(true) opens it.
            maskParent.SetLocalScaleY(0);
        }

        public override void SetActive(bool toActive, string text = null)
        {
            StartCoroutine(SetActiveCR(toActive, text));
        }

        private IEnumerator SetActiveCR(bool toActive, string text = null)
        {
            if (text != null)
            {
                textComp.alpha = 0;
                textComp.text = text;
                // Waiting one frame lets the new text be laid out before Resize fits the
                // background to it.
                yield return null;
            }

            tmProBackground.Resize();
            // Sits just above half the background height; for example, a background Y scale of 2
            // gives a local Y of 1.1.
            maskParent.SetLocalPositionY(background.transform.localScale.y / 2f + 0.1f);
            // Finishes any tween still running on the mask so the new one starts from a settled
            // scale.
            maskParent.DOComplete();
            textComp.GetComponent<TextTyper>().TypeText();
            textComp.alpha = 1;
            if (toActive)
            {
                // Opens slightly past the background; for example, a background Y scale of 2 opens
                // the mask to 2.2.
                maskParent.DOScaleY(background.transform.localScale.y + 0.2f, showDuration);
            }
            else
            {
                maskParent.DOScaleY(0, hideDuration);
            }
        }
    }
}
