/*
 * Plays the intro clip once, then starts the looping clip on the audio clock at the moment the
 * intro ends.
 */
using UnityEngine;

namespace Cyletix.Prototype
{
	[RequireComponent(typeof(AudioSource))]
	public class LoopMusic : MonoBehaviour
	{
		[SerializeField]
		protected AudioClip musicStart;
		[SerializeField]
		protected AudioClip musicLoop;
		AudioSource musicSource;

		[SerializeField]
		bool playOnStart=true;
		void Awake()
		{
			musicSource = GetComponent<AudioSource>();
			musicSource.loop = true;
			musicSource.playOnAwake = false;
		}
		void Start()
		{

			if (playOnStart)
			{
				Play();
			}
		}
		public void Play()
		{
			musicSource.PlayOneShot(musicStart);
			musicSource.clip = musicLoop;
			// Scheduling on dspTime places the loop exactly where the intro ends, rather than on a
			// frame.
			musicSource.PlayScheduled(AudioSettings.dspTime + musicStart.length);
		}
	}
}
