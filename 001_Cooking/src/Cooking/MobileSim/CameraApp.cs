/*
 * Runs a phone camera screen as a three-state machine: Idle, Camera (live preview with zoom;
 * right-click shoots) and View (the photo with send, retake and close buttons). OpenApp stores the
 * close callback and activates the app. Activation goes through OnSetActivated, which moves the
 * machine to Camera, and deactivation moves it back to Idle. A shot scans the phone camera with
 * photoXRay and captures its render texture into currentPhotoInfo, which View shows and Send
 * passes to phoneAPI and to the callback. The cancel action closes the app from any state when the
 * session is closeable.
 */
using System;
using Cameras;
using Cooking.Audio;
using Cyletix;
using Cyletix.Runtime.Render;
using RedBlueGames.LiteFSM;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Timer = UnityTimer.Timer;

namespace Cooking.MobileSim
{
	public class CameraApp: BaseApp
	{
		/// <summary>
		/// Action ids read through CookInput.Player for cancel, the zoom axis and the shutter.
		/// </summary>
		private const int CancelActionId     = 10;
		private const int ZoomInActionId     = 16;
		private const int RightClickActionId = 17;

		protected StateMachine <CameraAppState> state;

		/// <summary>
		/// Field-of-view bounds; zoom input is clamped into them and the slider spans them.
		/// </summary>
		[SerializeField] protected Cyletix.Range povRange                 = new Cyletix.Range(10, 70);
		[SerializeField] protected float     shotBlackFlashDuration = 0.15f;

		[SerializeField] protected Phone.PhoneAPI phoneAPI;

		[SerializeField] protected GameObject    cameraViewRoot;
		[SerializeField] protected Camera        phoneCam;
		[SerializeField] protected Slider        phoneZoomSlider;
		[SerializeField] protected Transform     homeButtonPoint;
		[SerializeField] protected GameObject    photoViewRoot;
		[SerializeField] protected RawImage      photoImage;
		[SerializeField] protected Button        sendButton;
		[SerializeField] protected Button        retakeButton;
		[SerializeField] protected Button        closeButton;
		[SerializeField] protected PhotoXRay     photoXRay;

		public delegate void OnCloseCallback(PhotoInfo result);

		public OnCloseCallback onClose;

		protected float         phoneCamPOV;
		protected RenderTexture phoneCamRT;

		protected PhotoInfo currentPhotoInfo;
		protected bool      isSessionCloseable = true;

		protected override void Awake()
		{
			base.Awake();

			// phoneCamPOV takes the slider value before the slider's range and value are reset
			// below; the first Camera_Update clamps it into povRange.
			phoneCamPOV          = phoneZoomSlider.value;
			phoneZoomSlider.minValue = povRange.from;
			phoneZoomSlider.maxValue = povRange.to;
			phoneZoomSlider.value    = povRange.to;

			// Captures read from the camera's own target texture.
			phoneCamRT = phoneCam.targetTexture;

			sendButton.onClick.AddListener(HandleSend);
			retakeButton.onClick.AddListener(HandleRetake);
			closeButton.onClick.AddListener(HandleClose);

			cameraViewRoot.SetActive(false);
			photoViewRoot.SetActive(false);

			// The machine starts in Idle, which has no handlers; Camera and View have enter, exit
			// and update handlers.
			state = new StateMachine <CameraAppState>(
				new IState <CameraAppState>[]
				{
					new State <CameraAppState>(
						CameraAppState.Idle
					),
					new State <CameraAppState>(
						CameraAppState.Camera,
						enter: Camera_Enter,
						exit: Camera_Exit,
						update: Camera_Update
					),
					new State <CameraAppState>(
						CameraAppState.View,
						enter: View_Enter,
						exit: View_Exit,
						update: View_Update
					)
				},
				CameraAppState.Idle);
		}

		private void Update()
		{
			state.Update();

			// Cancel closes with a null photo in any state, but only if OpenApp allowed closing.
			if (this.isSessionCloseable && CookInput.Player.GetButtonDown(CancelActionId))
			{
				CloseApp();
			}
		}

		private void Camera_Enter(CameraAppState prevState)
		{
			this.phoneCam.enabled = true;
			cameraViewRoot.SetActive(true);

			BaseCursorManager.Instance.IsVisible = false;
		}

		private void Camera_Exit(CameraAppState nextState)
		{
			this.phoneCam.enabled = false;
			cameraViewRoot.SetActive(false);

			BaseCursorManager.Instance.IsVisible = true;
			// Shows the cursor again and places it over the home button, converted to screen space
			// by the focus camera.
			BaseCursorManager.Instance.ResetScreenPosition(CamerasManager.FocusCamera.WorldToScreenPoint(homeButtonPoint.position));
		}

		private void Camera_Update()
		{
			// The zoom axis shrinks the field of view: 40 with an axis value of 2 becomes 38. The
			// result is clamped into povRange (10 to 70 by default) and copied to the slider and
			// the camera.
			this.phoneCamPOV -= CookInput.Player.GetAxis(ZoomInActionId);
			this.phoneCamPOV =  this.povRange.Clamp(this.phoneCamPOV);
			this.phoneZoomSlider.value  = this.phoneCamPOV;
			this.phoneCam.fieldOfView = this.phoneCamPOV;

			if (CookInput.Player.GetButtonDown(RightClickActionId))
			{
				// The photo is taken before the switch so that View_Enter finds currentPhotoInfo
				// filled.
				TakePhoto();
				state.ChangeState(CameraAppState.View);
			}
		}
		
		private void View_Enter(CameraAppState prevState)
		{
			photoViewRoot.SetActive(true);
			this.photoImage.texture = this.currentPhotoInfo.texture;
			// The image starts black and a timer turns it white after shotBlackFlashDuration,
			// giving a flash alongside the shutter sound.
			this.photoImage.color   = Color.black;
			AudioManager.Play(FMODConstants.Events.Phone.Camera.Shot);
			Timer.Register(shotBlackFlashDuration, () => this.photoImage.color = Color.white);
		}

		private void View_Exit(CameraAppState nextState)
		{
			photoViewRoot.SetActive(false);
		}

		private void View_Update() { }

		public void OpenApp(OnCloseCallback onClose, bool closeable = true)
		{
			// Setting IsActivated enters the Camera state through OnSetActivated.
			this.onClose          = onClose;
			this.IsActivated      = true;
			this.enabled          = true;
			this.closeButton.gameObject.SetActive(closeable);
			this.isSessionCloseable = closeable;
		}

		/// <summary>
		/// The callback runs before deactivation; a null photo means the app closed without
		/// sending. Deactivation moves to Idle, which runs the current state's exit handler.
		/// </summary>
		protected void CloseApp(PhotoInfo photo = null)
		{
			this.onClose?.Invoke(photo);
			this.IsActivated = false;
			this.enabled     = false;
		}

		protected override void OnSetActivated(bool toActive)
		{
			// Leaving Camera this way runs Camera_Exit, so the cursor is restored. The back
			// blocker is toggled with this app as the key.
			state.ChangeState(toActive ? CameraAppState.Camera : CameraAppState.Idle);
			ViewsManager.Instance.backBlocker.Toggle(this, toActive);
		}

		public void TakePhoto()
		{
			// ScanCamera builds the PhotoInfo, and the captured texture is then attached to it.
			this.currentPhotoInfo                 = photoXRay.ScanCamera(phoneCam);
			this.currentPhotoInfo.texture = Screenshot.CaptureRenderTextureLinear(phoneCamRT, phoneCam);
		}

		private void ConfirmPhoto()
		{
			// Saves the photo texture as a PNG named with the current local time, to the second.
			Screenshot.SaveToFile(this.currentPhotoInfo.texture,
			                      $"Photo_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.png");
		}

		private void HandleSend()
		{
			// Saves the photo through the phone API, then closes and hands the same photo to the
			// callback.
			this.phoneAPI.SavePhoto(currentPhotoInfo);
			CloseApp(this.currentPhotoInfo);
		}

		private void HandleRetake()
		{
			// Clears the old photo, and the texture captured for it, before going back to the
			// camera; the next shot creates a new one.
			Destroy(this.currentPhotoInfo.texture);
			this.currentPhotoInfo = null;
			state.ChangeState(CameraAppState.Camera);
		}

		/// <summary>
		/// The close button closes with no photo.
		/// </summary>
		private void HandleClose() => CloseApp();
	}
}
