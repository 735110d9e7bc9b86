/*
 * Gives one asset-level entry point to the phone by forwarding calls to a PhoneController and a
 * PhoneOS that are handed in at runtime. Both must be set through their setters before any member
 * that uses them is called, since each forwarding call dereferences the stored reference. Vibrate
 * also shakes the camera, and the message members read or update the OS head bar counter.
 */
using Cooking.Audio;
using UnityEngine;
using PhoneOS = Cooking.MobileSim.PhoneOS;
using PhoneOSState = Cooking.MobileSim.PhoneOSState;

namespace Cooking.Phone
{
	[CreateAssetMenu(fileName = "PhoneAPI", menuName = "Cooking/PhoneAPI", order = 0)]
	public class PhoneAPI : ScriptableObject
	{
		/// <summary>
		/// Set only through SetPhoneController; ChangePhoneState, RevealPhone, Vibrate, MessageRing
		/// and SetExclusive all depend on it.
		/// </summary>
		private PhoneController phoneController;
		private PhoneOS phoneOS;

		/// <summary>
		/// Both read the current value of the head bar message counter; HasMessage is true when
		/// that value is above zero.
		/// </summary>
		public int MessageCount => phoneOS.headBarHelper.messageCount.Curr;
		public bool HasMessage => phoneOS.headBarHelper.messageCount.Curr > 0;

		public void SetPhoneController(PhoneController phoneController)
		{
			this.phoneController = phoneController;
		}

		public void SetPhoneOS(PhoneOS phoneOS)
		{
			this.phoneOS = phoneOS;
		}

		// Phone
		public void ChangePhoneState(PhoneState phoneState)
		{
			phoneController.ChangePhoneState(phoneState);
		}

		public void RevealPhone(object by = null)
		{
			phoneController.RevealPhone(by);
		}

		public void Vibrate(float level = 1f)
		{
			phoneController.Vibrate(level);
			// Every vibration also shakes the camera with fixed arguments, whatever level is
			// passed.
			Cameras.CamerasManager.Instance.ShakeCamera(0.3f, 0.02f);
		}

		public void MessageRing(bool isReceive)
		{
			// isReceive picks the receive or send event, played at the phone controller's
			// transform.
			AudioManager.Play(isReceive ? FMODConstants.Events.Phone.Message.ReceiveMessage : FMODConstants.Events.Phone.Message.SendMessage, phoneController.transform);
		}

		public bool IsPhoneAwake()
		{
			return phoneOS.IsPhoneState(PhoneOSState.Awake);
		}

		public void SavePhoto(PhotoInfo photoInfo)
		{
			phoneOS.photosApp.SavePhoto(photoInfo);
		}

		public void SetExclusive(bool to) => phoneController.SetExclusive(to);

		public void ResetUnreadMessageCount() => phoneOS.ResetUnreadMessageCount();
		public void NotifyMessageOptionsCount(int count) => phoneOS.NotifyMessageOptionsCount(count);
	}
}
