/*
 * Lays out and reveals a single chat bubble. SetMessage fills it with either an image or text,
 * resizes the content, the background and the root rect to fit, and stores the resulting height in
 * outerHeight. Bubbles that change content start hidden in Awake and become visible in SetMessage,
 * with an optional slide-and-scale tween. GetImageSize fits an image inside maxImageSize while
 * keeping its aspect ratio.
 */
using DG.Tweening;
using Cyletix.Extensions;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cooking.MobileSim
{
    public class MessageController : MonoBehaviour
    {
        [SerializeField] protected TMP_Text contentTextComp;
        [SerializeField] protected TMP_Text nameTextComp;
        [SerializeField] protected Image background;
        [SerializeField] protected bool willChangeContent = true;
        [SerializeField] protected Vector2 maxImageSize = new(100, 200);
        [SerializeField] protected Vector2 padding;
        [SerializeField] protected RawImage image;

        public float outerHeight;

        protected float textMaxWidth;
        [HideInInspector] public RectTransform rectTransform;

        private void Awake()
        {
            rectTransform = transform.RectTransform();
            // Content bubbles stay hidden until SetMessage; fixed bubbles take their height from
            // the prefab.
            if (willChangeContent)
            {
                SetVisibility(false);
            }
            else
            {
                outerHeight = rectTransform.sizeDelta.y;
            }

            // The widest the text may be: the background width minus the left and right padding.
            textMaxWidth = background.rectTransform.sizeDelta.x - padding.x * 2;
        }

        public IEnumerator SetMessage(Message message, bool hasAnimation)
        {
            float innerHeight = 0;
            if (message.image)
            {
                contentTextComp.gameObject.SetActive(false);
                Vector2 imageSize = GetImageSize(message.image);
                image.texture = message.image;
                image.rectTransform.sizeDelta = imageSize;
                image.gameObject.SetActive(true);
                innerHeight = imageSize.y;
                background.rectTransform.SetSizeDeltaX(imageSize.x + padding.x * 2);
            }
            else
            {
                contentTextComp.text = message.text;
                yield return null; // Wait until the content is applied 

                innerHeight = contentTextComp.preferredHeight;
                contentTextComp.rectTransform.SetSizeDeltaY(innerHeight);

                contentTextComp.rectTransform.anchoredPosition = new Vector2(padding.x, -padding.y);

                var innerWidth = contentTextComp.preferredWidth;

                // Short text shrinks the text box and the bubble to fit. Text at least
                // textMaxWidth wide keeps the prefab width and wraps.
                if (innerWidth < textMaxWidth)
                {
                    contentTextComp.rectTransform.SetSizeDeltaX(innerWidth);
                    background.rectTransform.SetSizeDeltaX(innerWidth + padding.x * 2);
                }
            }

            // For example, text 37.4 high with padding.y 8 gives 53.4, stored as 53. The same
            // height is applied to the background and the root rect.
            outerHeight = Mathf.Round(innerHeight + padding.y * 2);

            if (nameTextComp)
            {
                nameTextComp.text = message.sender.name;
            }

            background.rectTransform.SetSizeDeltaY(outerHeight);
            rectTransform.SetSizeDeltaY(outerHeight);

            if (hasAnimation)
            {
                // The bubble slides up from 60 units below and grows from 0.6 to full scale over
                // 0.15 s, and it becomes visible only when the move starts.
                background.rectTransform.DOLocalMoveY(0, 0.15f).From(-60, true).OnStart(() =>
                {
                    SetVisibility(true);
                });
                background.rectTransform.DOScale(1, 0.15f).From(0.6f, true);
            }
            else
            {
                SetVisibility(true);
            }
        }

        public Vector2 GetImageSize(Texture2D image)
        {
            int width = image.width, height = image.height;
            // An image wider than the max box's ratio is fitted to the max width, any other to the
            // max height. With the default 100x200, a 400x200 image becomes 100x50 and a 100x400
            // image becomes 50x200.
            if ((float)width / height > maxImageSize.x / maxImageSize.y)
            {
                return new Vector2(maxImageSize.x, maxImageSize.x / width * height);
            }
            else
            {
                return new Vector2(maxImageSize.y / height * width, maxImageSize.y);
            }
        }

        public void SetVisibility(bool on)
        {
            // Hides the bubble by disabling the background and setting the text alpha to zero; the
            // image object's active state is left as it is.
            background.enabled = on;
            contentTextComp.alpha = on ? 1 : 0;
        }
    }
}
