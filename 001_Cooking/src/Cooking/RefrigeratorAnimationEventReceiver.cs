/*
 * Plays the fridge door open or close sound, positioned at this object's transform, when OnOpen or
 * OnClose is called.
 */
using Cooking.Audio;
using UnityEngine;

namespace Cooking
{
    public class RefrigeratorAnimationEventReceiver : MonoBehaviour
    {
        public void OnOpen()
        {
            AudioManager.Play(FMODConstants.Events.Fridge.Open, transform);
        }
        
        public void OnClose()
        {
            AudioManager.Play(FMODConstants.Events.Fridge.Close, transform);
        }
    }
}
