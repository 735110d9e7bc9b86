/*
 * Clicking the paper switches to targetView, passing false to ChangeView.
 */
using UnityEngine;

namespace Cooking.Recipe
{
	public class RecipePaper : WorldViewButton
	{
		public override void HandleClick()
		{
			ViewsManager.Instance.ChangeView(targetView, false);
		}
	}
}
