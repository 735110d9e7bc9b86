/*
 * Once per frame, checks the M key and toggles mute on the object's AudioSource when it is
 * pressed.
 */
using UnityEngine;

namespace Cyletix.Prototype.Audio
{
    public class MuteAudioSourceKey : MonoBehaviour
    {
        // Update is called once per frame
        void Update()
        {
            var audio = GetComponent<AudioSource>();
            if (Input.GetKeyDown(KeyCode.M))
            {
                audio.mute = !audio.mute;
            }
        }
    }
}
