/*
 * A world-view button that, when clicked, has the phone send a photo and then switches to
 * targetView; while highlighted it shows finishText beside its collider, shifted by offset.
 */
using Cooking.Phone;
using I2.Loc;
using UnityEngine;

namespace Cooking.Serving
{
    public class ServingViewButton : WorldViewButton
    {
        public AnnotationHelper annotationHelper;
        public LocalizedString finishText;
        public Vector3 offset;
        protected Collider col;

        protected override void Awake()
        {
            base.Awake();
            // Cached because SetHighlight anchors the annotation to this collider.
            col = GetComponent<Collider>();
        }

        public override void HandleClick()
        {
            // 发送完照片才回来
            MonoSingleton<PhoneController>.Instance.SendPhoto(() => MonoSingleton<ViewsManager>.Instance.ChangeView(targetView, false), false);
        }

        public override void SetHighlight(bool enable)
        {
            base.SetHighlight(enable);
            if (enable)
            {
                annotationHelper.ShowText(col, finishText.ToString(), offset);
            }
            else
            {
                annotationHelper.HideText();
            }
        }
    }
}
