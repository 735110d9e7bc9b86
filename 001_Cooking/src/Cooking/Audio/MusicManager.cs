/*
 * Plays a looping playlist of MusicObject assets through AudioManager, holding one FMOD instance
 * at a time. Awake starts the first track and pauses it at once, so an instance already exists
 * when Resume is called. Update moves to the next track when IsPlaying is true but FMOD reports
 * the instance as stopped, which is how a finished track advances. Scene unload and destroy both
 * stop the music immediately.
 */
using FMOD.Studio;
using Cyletix;
using Cyletix.Attributes;
using Cyletix.Extensions;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cooking.Audio
{
    public class MusicManager : MonoSingleton<MusicManager>
    {
        [SerializeField] private MusicObject[] musics;
        [SerializeField] private bool debug;

        private int currentIndex;
        private EventInstance musicInstance;
        public MusicObject CurrMusicObject => musics.TryGet(currentIndex);

        public bool IsPlaying { get; private set; }

        private void Awake()
        {
            Play();
            Pause();

            SceneManager.sceneUnloaded += HandleUnloadScene;
        }

        private void Update()
        {
            musicInstance.getPlaybackState(out var state);
            if (debug) this.Watch("Music Instance State", state);

            // Stop and Pause clear IsPlaying, so a deliberate stop or pause does not trigger Next.
            if (IsPlaying && state == PLAYBACK_STATE.STOPPED) Next();
        }

        private void OnDestroy()
        {
            SceneManager.sceneUnloaded -= HandleUnloadScene;
            Stop();
        }

        public void Play()
        {
            musicInstance = AudioManager.Instance.PlayClip(CurrMusicObject._audio);
            IsPlaying = true;
        }

        public void Pause()
        {
            musicInstance.setPaused(true);
            IsPlaying = false;
        }

        public void Resume()
        {
            musicInstance.setPaused(false);
            IsPlaying = true;
        }

        public void Next()
        {
            musicInstance.stop(STOP_MODE.ALLOWFADEOUT);
            // Wraps to the start: with 3 tracks, index 2 goes to (2 + 1) % 3 = 0.
            currentIndex = (currentIndex + 1) % musics.Length;
            Play();
        }

        public void Prev()
        {
            musicInstance.stop(STOP_MODE.ALLOWFADEOUT);
            // Adding Length keeps the operand non-negative: with 3 tracks, index 0 goes to (0 + 3
            // - 1) % 3 = 2.
            currentIndex = (currentIndex + musics.Length - 1) % musics.Length;
            Play();
        }

        public void Stop()
        {
            musicInstance.stop(STOP_MODE.IMMEDIATE);
            IsPlaying = false;
        }

        private void HandleUnloadScene(Scene scene)
        {
            Stop();
        }
    }
}
