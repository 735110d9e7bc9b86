/*
 * Handles the phone's wire, play and next buttons on top of MusicManager and shows the current
 * track's title and author. isSoftwarePlaying records whether the player wants music. Unplugging
 * pauses playback without clearing that wish, so plugging back in resumes it. The UI stays hidden
 * until music has played once, and after that it shows only while PhoneController reports the
 * phone as shown.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using MoreMountains.Feedbacks;
using DG.Tweening;
using System.Collections;
using Cooking.Audio;
using Cyletix;

namespace Cooking.Phone
{
	public class PhoneMusicController : MonoBehaviour
	{
		[SerializeField]
		protected PhoneWorldButton wireButton;
		[SerializeField]
		protected PhoneWorldButton playButton;
		[SerializeField]
		protected PhoneWorldButton nextButton;
		[SerializeField]
		protected Animator wireAnimator;
		static readonly int _IsIn = Animator.StringToHash("IsIn");
		[SerializeField]
		protected GameObject uiContainer;
		[SerializeField]
		protected TMP_Text musicStatusTPText;
		[SerializeField]
		protected TMP_Text musicTitleTPText;
		[SerializeField]
		protected TMP_Text musicAuthorTPText;
		[SerializeField]
		protected LocalizedString pausedText;
		[SerializeField]
		protected LocalizedString playingText;

		protected bool isConnected = true;
		protected bool isSoftwarePlaying = false;
		protected bool hasPlayed = false;

		protected CachedValue<MusicObject> currMusic;

		public CachedValue<bool> isPhoneShow;

		private void Awake()
		{
			currMusic = new();
			// ToggleConnect(false) starts the wire unplugged despite isConnected's true
			// initializer. Nothing is paused, because isSoftwarePlaying is still false.
			ToggleUI(hasPlayed);
			ToggleConnect(false);

			isPhoneShow = new();
		}

		private void OnDestroy()
		{
			if (MonoSingleton<MusicManager>.Instance)
			{
				MonoSingleton<MusicManager>.Instance.Stop();
			}
		}

		private void Update()
		{
			if (wireButton.IsInteractingThisFrame)
			{
				ToggleConnect(!isConnected);
				// A wire press uses up the frame: the other buttons, the track text and the UI
				// visibility are left for later frames.
				return;
			}

			if (isConnected)
			{
				if (playButton.IsInteractingThisFrame)
				{
					if (MonoSingleton<MusicManager>.Instance.IsPlaying)
					{
						Pause();
						isSoftwarePlaying = false;
					}
					else
					{
						// isSoftwarePlaying becomes true only when the delayed Resume actually
						// runs.
						StartCoroutine(Resume(0.2f));
					}
				}

				if (nextButton.IsInteractingThisFrame)
				{
					Next();
				}
			}

			currMusic.Change(MonoSingleton<MusicManager>.Instance.CurrMusicObject);
			if (currMusic.HasUnhandledChangeThenHandleIt)
			{
				musicAuthorTPText.text = currMusic.Curr.author.ToString();
				musicTitleTPText.text = currMusic.Curr.title.ToString();
			}

			if (isPhoneShow.HasUnhandledChangeThenHandleIt)
			{
				ToggleUI(isPhoneShow.Curr && hasPlayed);
			}
		}

		protected void ToggleConnect(bool connect)
		{
			isConnected = connect;
			// Plugging or unplugging changes playback only while music is meant to be playing.
			// Reconnecting resumes after half a second.
			if (isSoftwarePlaying)
			{
				if (connect)
					StartCoroutine(Resume(0.5f));
				else
					Pause();
			}

			wireAnimator.SetBool(_IsIn, isConnected);
		}

		protected IEnumerator Resume(float delay = 0)
		{
			yield return new WaitForSeconds(delay);
			// A wire pulled out during the delay keeps the music paused.
			if (!isConnected) yield break;
			MonoSingleton<MusicManager>.Instance.Resume();
			isSoftwarePlaying = true;
			hasPlayed = true;
			musicStatusTPText.text = playingText.ToString();
			ToggleUI(hasPlayed);
		}

		protected void Pause()
		{
			MonoSingleton<MusicManager>.Instance.Pause();
			musicStatusTPText.text = pausedText.ToString();
		}

		protected void Next()
		{
			MonoSingleton<MusicManager>.Instance.Next();
		}

		protected void ToggleUI(bool toActive)
		{
			uiContainer.SetActive(toActive);
		}
	}
}
