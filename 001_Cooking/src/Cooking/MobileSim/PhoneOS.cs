using Cooking.Phone;
using UnityEngine;

namespace Cooking.MobileSim
{
	/// <summary>
	/// The phone's system: the chat is the home app and the camera, photos and pause menu open
	/// over it; it keeps the sleep and lock state and drives the head bar.
	/// </summary>
	public class PhoneOS : MonoSingleton<PhoneOS>
	{
		[SerializeField] protected PhoneAPI   phoneAPI;
		[SerializeField] protected GameObject screen;
		[SerializeField] protected GameObject lockScreen;

		public HeadBarHelper     headBarHelper;
		public MessageApp        messageApp;
		public Cooking.PhotosApp photosApp;

		[SerializeField] protected CameraApp    cameraApp;
		[SerializeField] protected PauseMenuApp pauseMenuApp;
		/// <summary>
		/// The phone's home button opens the pause menu.
		/// </summary>
		[SerializeField] protected PhoneWorldButton homeButton;

		protected PhoneOSState state;

		private void Awake()
		{
			phoneAPI.SetPhoneOS(this);
			headBarHelper.Awake();
			messageApp.onReceiveNewMessage += () => headBarHelper.AddMessageCount();
			// A closing app hands the head bar back to the chat, which stays open underneath.
			foreach (BaseApp app in new BaseApp[] { messageApp, cameraApp, photosApp, pauseMenuApp })
				app.onSetActivated += toActive => headBarHelper.HandleSwitchApp(toActive ? app : messageApp);
			homeButton.onClick += () => MonoSingleton<PhoneController>.Instance.OpenPauseMenu();
		}

		private void Start()
		{
			messageApp.IsActivated = true;
		}

		private void Update()
		{
			headBarHelper.Update(Time.deltaTime);
		}

		public bool IsPhoneState(PhoneOSState phoneOSState) => state == phoneOSState;

		public void SetScreenActive(bool toActive)
		{
			screen.SetActive(toActive);
			state = toActive ? PhoneOSState.Locked : PhoneOSState.Sleep;
		}

		/// <summary>
		/// The lock screen covers the apps while locked; a sleeping phone stays asleep.
		/// </summary>
		public void SetPhoneUnlock(bool toUnlock)
		{
			lockScreen.SetActive(!toUnlock);
			if (state != PhoneOSState.Sleep) state = toUnlock ? PhoneOSState.Awake : PhoneOSState.Locked;
		}

		public void OpenCamera(CameraApp.OnCloseCallback onClose, bool closeable) => cameraApp.OpenApp(onClose, closeable);

		public void OpenPhotos(Cooking.PhotosApp.OnSelectCallback onSelect) => photosApp.OpenApp(onSelect);

		public void OpenPauseMenu() => pauseMenuApp.OpenApp();

		public void ResetUnreadMessageCount() => headBarHelper.ResetMessageCount();

		public void NotifyMessageOptionsCount(int count) => headBarHelper.hasOptions.Change(count > 0);
	}
}
