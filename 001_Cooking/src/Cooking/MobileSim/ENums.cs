namespace Cooking.MobileSim
{
	/// <summary>
	/// Sleep while the screen is off, Locked while it is on but folded, Awake while unlocked.
	/// </summary>
	public enum PhoneOSState
	{
		Sleep,
		Locked,
		Awake
	}

	public enum CameraAppState
	{
		Idle,
		Camera,
		View
	}

	public enum OptionType
	{
		Dialogue,
		Emoji
	}
}
