/*
 * Base for phone apps: setting IsActivated shows or hides root, then runs the OnSetActivated hook
 * and then the onSetActivated event.
 */
using UnityEngine;

namespace Cooking.MobileSim
{
	public abstract class BaseApp: MonoBehaviour
	{
		[SerializeField] protected GameObject root;

		public Color background = Color.black;
		public Color foreground = Color.white;

		private bool isActivated;

		public System.Action <bool> onSetActivated;

		public bool IsActivated
		{
			get => this.isActivated;
			set
			{
				this.isActivated = value;
				root.SetActive(value);
				OnSetActivated(value);
				onSetActivated?.Invoke(value);
			}
		}

		/// <summary>
		/// Matches root to the stored flag at start, which is false by default.
		/// </summary>
		protected virtual void Awake()
		{
			root.SetActive(isActivated);
		}
		protected virtual void OnSetActivated(bool toActive) { }
	}
}
