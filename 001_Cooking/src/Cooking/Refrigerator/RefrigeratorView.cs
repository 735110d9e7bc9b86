/*
 * A view that blocks seasoning box, food placer and food moving interaction while it is active,
 * and enables the refrigerator controller only once the phone has been used. All three blockers
 * are keyed by this view, so they follow its own activation.
 */
using UnityEngine;

namespace Cooking.Refrigerator
{
	public class RefrigeratorView : BaseView
	{
		[SerializeField]
		protected RefrigeratorController refrigeratorController;

		[SerializeField]
		protected Transform[] foodPlacers;

		[SerializeField]
		protected RefrigeratorHandHelper[] hands;

		protected void Awake()
		{
			// Awake turns all three blockers on; OnSetActive later sets them to match the view's
			// state.
			InteractionManager.Instance.seasoningBoxBlocker.Toggle(this, true);
			InteractionManager.Instance.foodPlacerBlocker.Toggle(this, true);
			InteractionManager.Instance.foodMovingBlocker.Toggle(this, true);
		}

		protected override void OnSetActive(bool toActive)
		{
			base.OnSetActive(toActive);

			InteractionManager.Instance.seasoningBoxBlocker.Toggle(this, toActive);
			InteractionManager.Instance.foodPlacerBlocker.Toggle(this, toActive);
			InteractionManager.Instance.foodMovingBlocker.Toggle(this, toActive);
			
			UpdateRefrigeratorControllerState();
		}

		public void UpdateRefrigeratorControllerState()
		{
			// The controller runs only when the current save slot's hasUsedPhone flag and
			// isActivated are both true, e.g. an active view before the phone is used leaves it
			// off.
			refrigeratorController.SetActive(GameManager.DataManager.GetCurrentSlot().hasUsedPhone && isActivated);
		}
	}
}
