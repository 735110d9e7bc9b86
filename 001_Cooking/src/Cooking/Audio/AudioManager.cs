/*
 * A persistent singleton that wraps FMOD Studio playback. Each play call builds an event instance
 * from an EventReference or GUID, sets its 3D position, attaches it to a transform, then starts
 * and releases it. The static Play overloads go through the singleton Instance to the same
 * GetInstance then PlayInstance chain. The class also writes global Studio parameters, toggles
 * music volume with the M key, and stops every event on the master bus.
 */
using FMOD.Studio;
using FMODUnity;
using Cyletix;
using UnityEngine;
using GUID = FMOD.GUID;

namespace Cooking.Audio
{
    public class AudioManager : MonoSingleton<AudioManager>
    {
        public static string SpeedParameter = "Speed";
        public static string MusicVolumeParameter = "MusicVolume";
        public static string SoundVolumeParameter = "SoundVolume";

        private bool isMuted = false;

        private void Awake()
        {
            this.DontDestroyOnLoadAndStopIfMeReturnTrue();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.M))
                ToggleMusic();
        }

        private void ToggleMusic()
        {
            // isMuted starts false, so the first M press writes 0 to MusicVolume and the next one
            // writes 1 again.
            isMuted = !isMuted;
            SetGlobalParameter(MusicVolumeParameter, isMuted ? 0f : 1f);
        }

        public EventInstance GetInstance(EventReference eventUrl, Transform trans = null)
        {
            return GetInstance(RuntimeManager.CreateInstance(eventUrl), trans);
        }

        public EventInstance GetInstance(GUID guid, Transform trans = null)
        {
            return GetInstance(RuntimeManager.CreateInstance(guid), trans);
        }

        public EventInstance GetInstance(EventInstance instance, Transform trans = null)
        {
            // The Rigidbody is read before trans falls back to this manager's transform, so when
            // no transform is passed rb stays null.
            var rb = trans == null ? null : trans.GetComponent<Rigidbody>();

            if (trans == null)
            {
                trans = transform;
            }

            // The starting 3D attributes come from this manager's gameObject and rb; the attach
            // call below then binds the instance to trans.
            instance.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject, rb));

            RuntimeManager.AttachInstanceToGameObject(instance, trans, rb);

            return instance;
        }

        public EventInstance PlayInstance(EventInstance instance)
        {
            // release right after start lets FMOD free the instance once it stops, so callers may
            // keep the returned handle while it plays but need not release it.
            instance.start();
            instance.release();

            return instance;
        }

        public EventInstance PlayInstance(EventInstance instance, string parameterName, float value)
        {
            // The parameter is set before start so the event begins with this value.
            instance.setParameterByName(parameterName, value, false);
            return PlayInstance(instance);
        }

        public EventInstance PlayClip(EventReference eventRef, Transform trans = null)
        {
            return PlayInstance(GetInstance(eventRef, trans));
        }

        public EventInstance PlayClip(GUID guid, Transform trans = null)
        {
            return PlayInstance(GetInstance(guid, trans));
        }

        public EventInstance PlayClip(EventReference eventRef, string parameterName, float value,
            Transform trans = null)
        {
            return PlayInstance(GetInstance(eventRef, trans), parameterName, value);
        }

        public EventInstance PlayClip(GUID guid, string parameterName, float value, Transform trans = null)
        {
            return PlayInstance(GetInstance(guid, trans), parameterName, value);
        }

        public static EventInstance Play(EventReference eventUrl, Transform trans = null)
        {
            return Instance.PlayInstance(Instance.GetInstance(eventUrl, trans));
        }

        public static EventInstance Play(EventReference eventUrl, string parameterName, float value, Transform trans = null)
        {
            return Instance.PlayInstance(Instance.GetInstance(eventUrl, trans), parameterName, value);
        }

        public static EventInstance Play(GUID guid, Transform trans = null)
        {
            return Instance.PlayInstance(Instance.GetInstance(guid, trans));
        }

        /// <summary>
        /// Unlike the other Play overloads, trans has no default here, so callers must pass it,
        /// even as null.
        /// </summary>
        public static EventInstance Play(GUID guid, string parameterName, float value, Transform trans)
        {
            return Instance.PlayInstance(Instance.GetInstance(guid, trans), parameterName, value);
        }

        public void SetGlobalParameter(string parameterName, float value)
        {
            // This writes a global parameter on the Studio system, so it reaches every event that
            // reads that parameter name, not just one instance.
            RuntimeManager.StudioSystem.setParameterByName(parameterName, value, false);
        }

        public void StopAllAudio(STOP_MODE stopMode)
        {
            // Get the Bus object for the 'bus:/' path
            Bus masterBus = RuntimeManager.GetBus("bus:/");

            // Stop all events related to the bus
            masterBus.stopAllEvents(stopMode);
        }
    }
}
