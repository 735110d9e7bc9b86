/*
 * Clicking a message image hands its texture, cast to Texture2D, to the phone's message app for
 * full-screen display.
 */
using Cooking.Phone;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Cooking.MobileSim
{
    public class MessageImageController : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] protected RawImage image;

        public void OnPointerClick(PointerEventData eventData)
        {
            MonoSingleton<PhoneOS>.Instance.messageApp.SetFullscreenImage((Texture2D)image.texture);
        }
    }
}
