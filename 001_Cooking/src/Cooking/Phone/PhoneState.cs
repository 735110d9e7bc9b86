/*
 * Lists the six states the phone can be in, from Ground to Camera.
 */
namespace Cooking.Phone
{
	public enum PhoneState
	{
		Ground,
		Watching,
		Folding,
		FoldingHover,
		Hiding,
		Camera
	}
}
