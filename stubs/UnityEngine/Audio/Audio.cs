// Stand-in for UnityEngine.AudioSource, AudioClip, AudioSettings and AudioListener: plays nothing; play state and position are
// computed at read time from the unscaled clock (AudioSettings.dspTime).
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int m_Samples, m_Channels = 1, m_Frequency = 44100;
        AudioClip() { }
        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;
        public int samples => m_Samples;
        public int channels => m_Channels;
        public int frequency => m_Frequency;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (channels <= 0 || frequency <= 0 || lengthSamples < 0) throw new ArgumentException("AudioClip.Create: invalid length, channels or frequency");
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };
        }
    }

    public static class AudioSettings
    {
        public static double dspTime => Time.unscaledTime;
        /// <summary>
        /// Fixed at 48000 in this stub, unlike Unity, which reports the output device's rate.
        /// </summary>
        public static int outputSampleRate => 48000;
    }

    public class AudioBehaviour : Behaviour { }

    public sealed class AudioListener : AudioBehaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public sealed class AudioSource : AudioBehaviour
    {
        AudioClip m_Clip;
        float m_Volume = 1f, m_Pitch = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public int priority { get; set; } = 128;
        public bool ignoreListenerPause { get; set; }
        // Runtime state (not copied by Instantiate). Times are on the dspTime clock.
        [NonSerialized] double m_Created = AudioSettings.dspTime;
        [NonSerialized] bool m_Explicit, m_Playing, m_Paused;
        [NonSerialized] double m_Start, m_End = double.MaxValue, m_PausedAt, m_OneShotEnd = double.MinValue;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = Mathf.Clamp(value, -3f, 3f); }

        double now => m_Paused ? m_PausedAt : AudioSettings.dspTime;
        double start => m_Explicit ? m_Start : m_Created;
        bool mainPlaying
        {
            get
            {
                if (!(m_Explicit ? m_Playing : playOnAwake && isActiveAndEnabled) || m_Clip == null) return false;
                double t = now;
                if (t >= m_End) return false;
                return loop || t < start || (t - start) * Math.Abs(m_Pitch) < m_Clip.length;
            }
        }
        public bool isPlaying => !m_Paused && (mainPlaying || AudioSettings.dspTime < m_OneShotEnd);

        public float time
        {
            get
            {
                if (m_Clip == null || !mainPlaying) return 0f;
                double p = Math.Max(0, now - start) * Math.Abs(m_Pitch);
                return (float)(loop && m_Clip.length > 0 ? p % m_Clip.length : Math.Min(p, m_Clip.length));
            }
            set { if (m_Clip == null) return; bool was = mainPlaying; m_Start = now - value / Math.Max(0.0001, Math.Abs(m_Pitch)); m_Explicit = true; m_Playing = was; }
        }
        public int timeSamples { get => m_Clip == null ? 0 : (int)(time * m_Clip.frequency); set { if (m_Clip != null) time = (float)value / m_Clip.frequency; } }

        public void Play() { m_Explicit = true; m_Playing = true; m_Paused = false; m_Start = AudioSettings.dspTime; m_End = double.MaxValue; }
        public void PlayDelayed(float delay) { Play(); m_Start += delay; }
        public void PlayScheduled(double time) { Play(); m_Start = time; }
        public void SetScheduledStartTime(double time) => m_Start = time;
        public void SetScheduledEndTime(double time) => m_End = time;
        public void Stop() { m_Explicit = true; m_Playing = false; m_Paused = false; m_OneShotEnd = double.MinValue; }
        public void Pause() { if (m_Paused) return; m_PausedAt = AudioSettings.dspTime; m_Paused = true; }
        public void UnPause()
        {
            if (!m_Paused) return;
            double d = AudioSettings.dspTime - m_PausedAt;
            m_Paused = false; m_Start += d; if (m_End != double.MaxValue) m_End += d; if (m_OneShotEnd > m_PausedAt) m_OneShotEnd += d;
        }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            m_OneShotEnd = Math.Max(m_OneShotEnd, AudioSettings.dspTime + clip.length / Math.Max(0.0001, Math.Abs(m_Pitch)));
        }
        /// <summary>
        /// Both overloads are empty here; Unity creates a temporary object with an AudioSource to
        /// play the clip.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }
}
