/*
 * Shows a texture full screen by making a sprite from it on the cached Image and activating the
 * parent; a click on the view hides the parent again.
 */
using Cyletix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Cooking.MobileSim
{
	public class FullScreenImageView: MonoBehaviour, IPointerClickHandler
	{
		public void OnPointerClick(PointerEventData eventData) => transform.parent.gameObject.SetActive(false);

		protected ComponentCache <Image> image = new ComponentCache <Image>();

		public void SetImage(Texture2D image)
		{
			this.image.Get(this).sprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), Vector2.zero);
			this.image.Get(this).preserveAspect = true;
			transform.parent.gameObject.SetActive(true);
		}
	}
}
