/*
 * Drives the phone held in the player's hand as a singleton, using a state machine with Ground,
 * Watching, Folding, FoldingHover, Hiding and Camera states. Awake builds the machine, parents the
 * phone under the holding container and records the hand and wire offsets, and Start enters
 * Hiding. Each frame runs the current state's update, then moves the hand's local position through
 * localPosDamper toward whatever target the states set. A phoneBlocker change then forces Hiding
 * or Folding, and the wire end is kept attached to the hand. Other code drives the phone through
 * the public methods that open apps, vibrate, hide or reveal it and toggle exclusive watching.
 */
using System;
using System.Linq;
using Cooking.Audio;
using UnityEngine;
using Cameras;
using Cinemachine;
using UnityEngine.UI;
using Cooking.Audio.Diegetic;
using Cooking.MobileSim;
using DG.Tweening;
using RedBlueGames.LiteFSM;
using UnityEngine.Assertions;
using Cyletix;
using Cyletix.Extensions;
using MoreMountains.Tools;
using NaughtyAttributes;
using Random = UnityEngine.Random;


namespace Cooking.Phone
{
	public class PhoneController : MonoSingleton<PhoneController>
	{
		[SerializeField]
		protected bool debug;

		[SerializeField]
		protected Transform holdingContainer;

		[SerializeField]
		protected StateMachine<PhoneState> phoneState;

		[SerializeField]
		protected Collider phoneCollider;
		[SerializeField]
		protected Camera watchingCamera;

		[SerializeField]
		protected GraphicRaycaster graphicRaycaster;

		[SerializeField]
		protected PhoneOS phoneOS;

		[SerializeField]
		protected PhoneAPI phoneAPI;

		[SerializeField]
		protected Animator animator;
		/// <summary>
		/// Animator parameter hashes are computed once, so setting a bool avoids a string lookup.
		/// </summary>
		static readonly int _IsWatch = Animator.StringToHash("IsWatch");
		static readonly int _IsHover = Animator.StringToHash("IsHover");

		[SerializeField] private InteractableData phoneInteractable;
		[SerializeField] private InteractableData backgroundInteractable;

		[SerializeField]
		protected Transform handTrans;

		[SerializeField]
		protected PhoneMusicController phoneMusicController;

		[SerializeField]
		protected Transform wireEndTarget;
		/// <summary>
		/// The wire end's offset from the hand is captured in Awake and reapplied each Update, so
		/// the wire follows the hand.
		/// </summary>
		protected Vector3 wireEndRelativePos;

		[SerializeField]
		protected Vector3 handOffset = new Vector3(0, 0, 0);
		/// <summary>
		/// This is the hand's resting local position with handOffset added. Its z is used as the
		/// cursor projection depth in GetHandWorldPos.
		/// </summary>
		protected Vector3 handOriginLocalPos;
		protected Quaternion handOriginLocalRotation;
		[SerializeField]
		protected Vector3 watchingPosition = new Vector3(-0.01f, -0.01f, 0);

		[SerializeField]
		protected Vector3 cameraPosition = new Vector3(0, -0.01f, 0);


		[SerializeField]
		protected float phoneRightTilt = 0.1f;
		[SerializeField]
		protected float movingSpeed = 0.05f;

		[SerializeField]
		protected float foldLocalPosY = -0.31f;

		[SerializeField]
		protected float foldHoverOffsetY = 0.08f;

		[SerializeField]
		protected float foldHasMessageOffsetY = 0.05f;

		[SerializeField]
		protected Range deltaZRange = new(0.045f, 0.055f);
		/// <summary>
		/// Each Folding frame sets from to Screen.height, while to keeps the value given by new().
		/// Cursor height is mapped from this range into deltaZRange.
		/// </summary>
		protected Range screenYRange = new();
		[SerializeField]
		protected float hidingOffsetY = -0.2f;

		[SerializeField]
		protected float mouseHoverDistance = 0.3f;

		[SerializeField]
		protected float rotatingScale = 0.3f;

		/// <summary>
		/// Every target position set by the states is reached by smoothing through this damper,
		/// never by writing the position directly.
		/// </summary>
		private readonly SmoothDamper3D localPosDamper = new(0.1f);

		protected Blocker<object> phoneBlocker;
		[SerializeField]
		protected GameObject watchingBackgroundRayBlocker;

		protected CachedValue<bool> isHoverPhone = new();
		protected CachedValue<bool> isHoverBackground = new();
		/// <summary>
		/// This is created in Awake rather than at declaration because its onChange closure uses
		/// instance members, which a field initializer cannot reference.
		/// </summary>
		protected CachedValue<bool> isExclusiveWatching;

		protected Tweener moveToHandTweener;

		private bool _isWatching;
		public bool IsWatching => _isWatching;

		private void Awake()
		{
			isExclusiveWatching = new()
			{
				onChange = (curr, _) =>
				{
					// Exclusive focus follows the new value. If the phone is being watched it is
					// folded, so the next watch picks up the new horizontal target.
					MonoSingleton<EffectController>.Instance.SetExclusiveFocus(curr);
					if (phoneState.IsNow(PhoneState.Watching))
					{
						phoneState.ChangeState(PhoneState.Folding);
					}
				}
			};
			phoneBlocker = new();
			// The blocker starts set with a null key, so the phone begins hidden. RevealPhone
			// called with its default null argument passes that same key.
			phoneBlocker.Set(null);

			// Reparenting without keeping the world pose and then resetting the local pose puts
			// the phone exactly at the container. The hand starts at fold height.
			transform.SetParent(holdingContainer, false);
			handTrans.localPosition = new(0, foldLocalPosY, 0);
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			
			// The wire end is moved under the hand's parent while keeping its world pose. Its
			// local position is then in the same space as the hand's, which makes the subtraction
			// below meaningful.
			wireEndTarget.SetParent(handTrans.parent, true);
			wireEndRelativePos = wireEndTarget.localPosition - handTrans.localPosition;

			phoneState = new StateMachine<PhoneState>(
				new State<PhoneState>(
					PhoneState.Ground,
					Ground_Enter,
					Ground_Exit,
					Ground_Update
				),
				new State<PhoneState>(
					PhoneState.Watching,
					Watching_Enter,
					Watching_Exit,
					Watching_Update
				),
				new State<PhoneState>(
					PhoneState.Folding,
					Folding_Enter,
					Folding_Exit,
					Folding_Update
				),
				new State<PhoneState>(
					PhoneState.FoldingHover,
					FoldingHover_Enter,
					FoldingHover_Exit,
					FoldingHover_Update
				),
				new State<PhoneState>(
					PhoneState.Hiding,
					Hiding_Enter,
					Hiding_Exit
				),
				new State<PhoneState>(
					PhoneState.Camera,
					Camera_Enter,
					Camera_Exit,
					Camera_Update
				)
			);

			// This must run after the hand was placed at fold height, so the resting position is
			// (0, foldLocalPosY, 0) plus handOffset.
			SetupHandPosition();

			handOriginLocalRotation = handTrans.localRotation;
			// The phone's UI receives clicks only once OnEnterWatchingOrCamera enables this.
			graphicRaycaster.enabled = false;
			phoneAPI.SetPhoneController(this);
		}

		private void Start()
		{
			phoneState.Start(PhoneState.Hiding);
		}

		private void OnEnable()
		{
			MonoSingleton<ViewsManager>.Instance.onViewChanged += HandleViewChange;
		}

		private void OnDisable()
		{
			if (MonoSingleton<ViewsManager>.IsInitialized)
			{
				MonoSingleton<ViewsManager>.Instance.onViewChanged -= HandleViewChange;
			}
		}

		/// <summary>
		/// A view change with keepPhone, or while the phone lies on the ground, leaves it
		/// untouched. Otherwise the ViewsManager toggles the blocker under its own key, and Update
		/// turns the result into Hiding or Folding.
		/// </summary>
		private void HandleViewChange(bool keepPhone)
		{
			if (keepPhone) return;
			if (phoneState.CurrentStateID == PhoneState.Ground) return;
			var view = MonoSingleton<ViewsManager>.Instance.CurrentView;
			if (view)
				phoneBlocker.Toggle(MonoSingleton<ViewsManager>.Instance, !view.shouldShowPhone);
		}

		private void Update()
		{
			phoneState.Update();
			// The damper runs after the state update, so a target set this frame takes effect
			// immediately.
			handTrans.localPosition = localPosDamper.Update(handTrans.localPosition);

			if (phoneBlocker.HasUnhandledChangeThenHandleIt)
			{
				// A blocker change overrides the current state: blocked goes to Hiding and
				// unblocked goes to Folding.
				ChangePhoneState(phoneBlocker.IsBlocked ? PhoneState.Hiding : PhoneState.Folding);
			}

			if(!phoneState.IsNow(PhoneState.Ground))
				wireEndTarget.localPosition = handTrans.localPosition + wireEndRelativePos;
		}

		#region Ground

		private void Ground_Enter(PhoneState prevState)
		{
			phoneOS.SetScreenActive(false);
			phoneOS.SetPhoneUnlock(false);
		}

		private void Ground_Exit(PhoneState nextState)
		{
			phoneOS.SetScreenActive(true);
		}
		private void Ground_Update()
		{
			// Picking the phone up from the ground reparents it while keeping its world pose. Its
			// rotation tweens back to identity over 0.3 seconds as it enters Watching.
			if (CheckIsHoveringPhoneBody() && CookInput.Player.GetButtonDown(CookAction.Interact))
			{
				transform.SetParent(holdingContainer, true);
				transform.DOLocalRotateQuaternion(Quaternion.identity, 0.3f);
				phoneState.ChangeState(PhoneState.Watching);
			}
		}

		#endregion

		/// <summary>
		/// Watching and Camera share this setup. isPhoneShow is reached with ?. because it is
		/// assigned in PhoneMusicController's Awake.
		/// </summary>
		private void OnEnterWatchingOrCamera()
		{
			phoneOS.SetPhoneUnlock(true);
			graphicRaycaster.enabled = true;
			watchingBackgroundRayBlocker.SetActive(true);
			animator.SetBool(_IsWatch, true);
			phoneMusicController.isPhoneShow?.Change(true);
			_isWatching = true;
		}
		private void OnExitWatchingOrCamera()
		{
			phoneMusicController.isPhoneShow?.Change(false);
			_isWatching = false;
			watchingBackgroundRayBlocker.SetActive(false);
		}

		private void Watching_Enter(PhoneState prevState)
		{
			var targetPos = watchingPosition;
			if (isExclusiveWatching.Curr)
			{
				// Exclusive watching centres the phone horizontally instead of using
				// watchingPosition.x.
				targetPos.x = 0;
			}
			localPosDamper.SetTarget(targetPos, 0.15f);
			OnEnterWatchingOrCamera();
			MonoSingleton<PhoneWorldClickManager>.Instance.SetActive(true);
			MonoSingleton<NainaiAI>.Instance.isReadingMessage = true;
			MonoSingleton<EffectController>.Instance.SetBlurWithFocus(this, true, 0.1f, Layers.Masks.Phone);
			// Camera_Enter skips MoveUp when it comes from Watching, and this skips it when coming
			// from Camera. Switching between the two plays no extra sound.
			if (prevState != PhoneState.Camera) AudioManager.Play(FMODConstants.Events.Phone.MoveUp, transform);

		}
		private void Watching_Exit(PhoneState nextState)
		{
			OnExitWatchingOrCamera();
			// The look-at tilt applied by UpdateHandTrans is undone when leaving Watching.
			handTrans.localRotation = handOriginLocalRotation;
			AudioManager.Play(FMODConstants.Events.Phone.MoveDown, transform);
			MonoSingleton<EffectController>.Instance.SetBlurWithFocus(this, false, focusLayerMask: Layers.Masks.Phone);
			MonoSingleton<PhoneWorldClickManager>.Instance.SetActive(false);
			MonoSingleton<NainaiAI>.Instance.isReadingMessage = false;
		}
		private void Watching_Update()
		{
			UpdateHandTrans();

			var isHoveringPhone = CheckIsHoveringPhoneBody();
			var isHoveringButtons = CheckIsHoveringPhoneButtons();
			var isHoveringBackground = NainaiCursorManager.I.CheckIsHovering(watchingBackgroundRayBlocker);
			this.Watch("isHoveringPhone", isHoveringPhone);
			this.Watch("isHoveringPhoneParts", isHoveringButtons);
			// Hovering counts only on the body and not over its buttons. The cursor prompt and
			// blur are updated only when Change reports a transition. Blur focuses on 1 while the
			// cursor is anywhere on the phone, buttons included, or while watching exclusively.
			if (isHoverPhone.Change(isHoveringPhone && !isHoveringButtons))
			{
				CursorUIController.Instance.ToggleInteractable(phoneInteractable, isHoverPhone.Curr);

				bool inFocus = isHoveringPhone || isExclusiveWatching.Curr;
				MonoSingleton<EffectController>.Instance.AdjustBlur(this, inFocus ? 1 : 0, 0.5f);
			}

			if (isHoverBackground.Change(isHoveringBackground))
			{
				CursorUIController.Instance.ToggleInteractable(backgroundInteractable, isHoveringBackground);
			}



			if (isHoveringBackground)
			{
				// A click on the background clears its cursor prompt before folding, so the prompt
				// does not stay on screen.
				if (CookInput.Player.GetButtonDown(CookAction.Interact))
				{
					CursorUIController.Instance.ExitInteractable(backgroundInteractable);
					phoneState.ChangeState(PhoneState.Folding);
				}
			}
		}

		
		private void Folding_Enter(PhoneState prevState)
		{
			phoneOS.SetPhoneUnlock(false);
			handTrans.localRotation = handOriginLocalRotation;
			animator.SetBool(_IsWatch, false);
		}

		private void Folding_Exit(PhoneState nextState)
		{

		}
		private void Folding_Update()
		{
			// The return stops this frame from overwriting the hover target set by
			// FoldingHover_Enter.
			if (CheckIsHoveringPhoneBody())
			{
				phoneState.ChangeState(PhoneState.FoldingHover);
				return;
			}

			var targetPos = watchingPosition;
			// With the defaults and a pending message, y = -0.31 + 0.05 = -0.26. The x position
			// drifts opposite to the view's scroll speed.
			targetPos.y = foldLocalPosY + (phoneAPI.HasMessage ? foldHasMessageOffsetY : 0);

			var scrollSpeed = MonoSingleton<ViewsManager>.Instance.globalViewManager.ScrollSpeed;
			targetPos.x += -scrollSpeed * movingSpeed;
			
			// The cursor-height nudge is skipped while the camera brain is blending between
			// cameras.
			if (!CamerasManager.Brain.IsBlending)
			{
				screenYRange.from = Screen.height;
				targetPos.y += Range.Map(BaseCursorManager.screenPosition.y, screenYRange, deltaZRange);
			}

			localPosDamper.target = targetPos;
		}
		private void FoldingHover_Enter(PhoneState prevState)
		{
			phoneOS.SetPhoneUnlock(false);
			AudioManager.Play(FMODConstants.Events.Phone.Hover, transform);
			animator.SetBool(_IsHover, true);
			var targetPos = watchingPosition;
			// With the defaults, the hovered phone rises to -0.31 + 0.08 = -0.23.
			targetPos.y = foldLocalPosY + foldHoverOffsetY;
			localPosDamper.SetTarget(targetPos, 0.15f);
		}

		private void FoldingHover_Exit(PhoneState nextState)
		{
			animator.SetBool(_IsHover, false);
		}
		private void FoldingHover_Update()
		{
			if (!CheckIsHoveringPhoneBody())
			{
				phoneState.ChangeState(PhoneState.Folding);
				return;
			}

			if (CookInput.Player.GetButtonDown(CookAction.Interact))
			{
				// Unfolding is refused while the cursor is hidden. The phone stays hovered and an
				// error is logged.
				if (!BaseCursorManager.Instance.IsVisible)
				{
					Debug.LogError("Error: trying to unfold the phone while cursor is invisible!!");
					return;
				}

				phoneState.ChangeState(PhoneState.Watching);
			}
		}


		private void Hiding_Enter(PhoneState prevState)
		{
			phoneOS.SetScreenActive(false);
			phoneOS.SetPhoneUnlock(false);
			var targetPos = watchingPosition;
			// With the defaults, the hidden phone drops to -0.31 - 0.2 = -0.51.
			targetPos.y = foldLocalPosY + hidingOffsetY;
			localPosDamper.SetTarget(targetPos, 0.1f);
		}

		private void Hiding_Exit(PhoneState nextState)
		{
			phoneOS.SetScreenActive(true);
		}

		#region Camera

		/// <summary>
		/// These are cached in Camera_Enter and read again in Camera_Exit.
		/// </summary>
		protected CinemachineVirtualCamera baseVCam;
		protected CinemachineVirtualCamera phoneVCam;

		private void Camera_Enter(PhoneState prevState)
		{
			OnEnterWatchingOrCamera();
			handTrans.localRotation = Quaternion.identity;
			localPosDamper.target = cameraPosition;

			baseVCam = MonoSingleton<ViewsManager>.Instance.CurrentView.vCam;
			phoneVCam = MonoSingleton<ViewsManager>.Instance.CurrentView.vCamForPhoneCam;
			// The phone camera starts from the view camera's pose. On exit that pose is copied
			// back, so the view stays where the phone camera left it.
			phoneVCam.transform.localPosition = baseVCam.transform.localPosition;
			phoneVCam.transform.localRotation = baseVCam.transform.localRotation;
			phoneVCam.gameObject.SetActive(true);
			if (prevState != PhoneState.Watching) AudioManager.Play(FMODConstants.Events.Phone.MoveUp, transform);
		}
		private void Camera_Exit(PhoneState nextState)
		{
			handTrans.localRotation = handOriginLocalRotation;
			OnExitWatchingOrCamera();
			
			baseVCam.transform.localPosition = phoneVCam.transform.localPosition;
			baseVCam.transform.localRotation = phoneVCam.transform.localRotation;
			// A view whose phone camera is the same object as its base camera must keep that
			// camera active.
			if (baseVCam != phoneVCam)
				phoneVCam.gameObject.SetActive(false);
		}
		private void Camera_Update()
		{
		}

		#endregion

		private Vector3 GetHandWorldPos()
		{
			float deltaZ = handOriginLocalPos.z;
			return BaseCursorManager.Instance.GetPerspectiveWorldPosition(deltaZ);
		}

		/// <summary>
		/// The state changes before the OS opens the camera app. The close callback returns the
		/// phone to Watching before it forwards the result.
		/// </summary>
		public void OpenCamera(CameraApp.OnCloseCallback onClose = null, bool closeable = true)
		{
			phoneState.ChangeState(PhoneState.Camera);
			phoneOS.OpenCamera((result) =>
			{
				phoneState.ChangeState(PhoneState.Watching);
				onClose?.Invoke(result);
			}, closeable);
		}

		/// <summary>
		/// The phone is raised to show the photos app and folds again once a photo is chosen.
		/// </summary>
		public void OpenPhotoSelectApp(PhotosApp.OnSelectCallback onSelect)
		{
			Debug.Log("Open photo select app");
			phoneState.ChangeState(PhoneState.Watching);
			phoneOS.OpenPhotos((result) =>
			{
				phoneState.ChangeState(PhoneState.Folding);
				onSelect?.Invoke(result);
			});
		}

		public void OpenPauseMenu()
		{
			phoneState.ChangeState(PhoneState.Watching);
			phoneOS.OpenPauseMenu();
		}
		public void SendPhoto(Action onSent = null, bool closeable = true)
		{
			phoneOS.messageApp.SendPhoto(onSent, closeable);
		}

		public void Vibrate(float level = 1)
		{
			AudioManager.Play(FMODConstants.Events.Phone.Message.Vibrate, transform);

			float duration = 0.4f;
			if (phoneState.IsNow(PhoneState.Folding))
			{
				// While folded, the phone is lifted by half the hover offset (-0.27 with the
				// defaults) for 0.4 seconds. It then returns to fold height only if it is still
				// folded.
				localPosDamper.SetTarget(new(0, foldLocalPosY + foldHoverOffsetY / 2, 0), 0.1f);
				Timer.Register(duration, () =>
				{
					if (!phoneState.IsNow(PhoneState.Folding)) return;
					localPosDamper.target = new(0, foldLocalPosY, 0);
				});
			}
			// The shake acts on x and z only, scaled by level.
			transform.DOShakePosition(duration, new Vector3(0.005f, 0, 0.005f) * level, 20, 90, false, true);
		}

		public void ChangePhoneState(PhoneState phoneState)
		{
			// this. is needed because the parameter shadows the state machine field.
			this.phoneState.ChangeState(phoneState);
		}

		public void RevealPhone(object by = null)
		{
			phoneBlocker.Unset(by);
		}
		public void HidePhone(object by = null)
		{
			phoneBlocker.Set(by);
		}

		public void SetExclusive(bool toExclusive)
		{
			// The change fires the onChange handler in Awake. The view's back blocker is toggled
			// under this controller's key.
			isExclusiveWatching.Change(toExclusive);

			MonoSingleton<ViewsManager>.Instance.backBlocker.Toggle(this, toExclusive);
		}

		private void SetupHandPosition()
		{
			handOriginLocalPos = handTrans.localPosition;

			handOriginLocalPos += handOffset;
			handTrans.localPosition = handOriginLocalPos;
		}

		
		private void UpdateHandTrans()
		{
			var camTrans = CamerasManager.MainCam.transform;
			
			var forward = camTrans.forward;
			// deltaZ is the depth, measured along the camera's view, at which the cursor is
			// projected into the world.
			var deltaZ = Math3D.SignedDistancePlanePoint(-forward, handTrans.position, camTrans.position);
			// The look point is pulled back toward the camera by mouseHoverDistance and shifted
			// right by phoneRightTilt.
			var lookTarget = BaseCursorManager.Instance.GetPerspectiveWorldPosition(deltaZ) - forward * mouseHoverDistance;
			lookTarget += Vector3.right * phoneRightTilt;

			var lookRotation = GetLookQuaternion(lookTarget);

			// With rotatingScale 0.3, the hand turns 30 percent of the way from its resting
			// rotation toward facing the look point.
			handTrans.rotation = Quaternion.Lerp(handTrans.parent.rotation * handOriginLocalRotation, lookRotation, rotatingScale);
		}

		#region Interaction

		private bool CheckIsHoveringPhoneBody()
		{
			return NainaiCursorManager.I.CheckIsHovering(gameObject);
		}

		private bool CheckIsHoveringPhoneButtons()
		{
			// The result is true if the cursor is over any of the phone's world buttons.
			return MonoSingleton<PhoneWorldClickManager>.Instance.worldButtons.Some(button => 
				NainaiCursorManager.I.CheckIsHovering(button.gameObject));
		}

		#endregion

		private Quaternion GetLookQuaternion(Vector3 position, bool isBack = false)
		{
			// The direction runs from the target to the phone, so the phone's forward points away
			// from the cursor point. isBack reverses it, and the camera's up keeps the roll
			// aligned with the view.
			var dir = transform.position - position;
			if (isBack)
				dir *= -1;

			var up = CamerasManager.MainCam.transform.up;

			return Quaternion.LookRotation(dir, up);
		}
	}
}
