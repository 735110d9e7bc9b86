/*
 * Drives a phone head bar from a plain class, so its owner must call Awake before any Update(dt).
 * Each update refreshes the clock text on a 10 interval. It also reacts once to each change in
 * messageCount and hasOptions, both CachedValues. While messages are pending, the message icon and
 * count blink between full and half alpha on a 0.8 interval. HandleSwitchApp recolours the bar to
 * the active app's background and foreground.
 */
using System;
using Cyletix;
using Cyletix.Prototype;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cooking.MobileSim
{
	[Serializable]
	public class HeadBarHelper
	{
		[SerializeField] protected Image    background;
		[SerializeField] protected Image[]  icons;
		[SerializeField] protected TMP_Text[] texts;

		[SerializeField] protected TMP_Text timeTextComp;
		protected                  IntervalChecker clockUpdateInterval;

		[SerializeField] protected Image    messageIcon;
		[SerializeField] protected TMP_Text messageCountTextComp;
		protected                  bool         isMessageLighting;

		protected IntervalChecker messageFlashInterval;

		public CachedValue <int>  messageCount;
		public CachedValue <bool> hasOptions;

		public void Awake()
		{
			clockUpdateInterval  = new IntervalChecker(10);
			messageFlashInterval = new IntervalChecker(0.8f);

			messageCount = new CachedValue <int>(0);
			hasOptions   = new CachedValue <bool>(false);

			UpdateMessageDisplay();
		}

		public void Update(float dt)
		{
			UpdateClock(dt);
			UpdateMessage(dt);
		}

		private void UpdateClock(float dt)
		{
			if (clockUpdateInterval.Check(dt))
			{
				DateTime time = LevelManager.Instance.GetCurrentTime();
				// Minutes are padded to two digits and hours are not, giving 9:05 or 14:30.
				timeTextComp.text = $"{time.Hour}:{time.Minute:00}";
			}
		}

		private void UpdateMessage(float dt)
		{
			// Message count change
			// Set count and display
			// Setup flash timer
			if (messageCount.HasUnhandledChangeThenHandleIt)
			{
				messageCountTextComp.text = messageCount.Curr.ToString();
				bool hasMessage = messageCount.Curr != 0;
				UpdateMessageDisplay();
				if (hasMessage)
				{
					// Every change to a non-zero count restarts the blink cycle.
					messageFlashInterval.Reset();
				}
			}

			if (hasOptions.HasUnhandledChangeThenHandleIt)
			{
				UpdateMessageDisplay();
			}

			// Blinking runs only while the count is positive, and each tick alternates the alpha
			// between 1 and 0.5.
			if (messageCount.Curr > 0 && messageFlashInterval.Check(dt))
			{
				isMessageLighting = !isMessageLighting;
				// ReSharper disable once Unity.PreferAddressByIdToGraphicsParams
				Color color = messageIcon.color.AlphaTo(isMessageLighting ? 1f : 0.5f);
				messageIcon.color            = color;
				messageCountTextComp.color = color;
			}
		}

		private void UpdateMessageDisplay()
		{
			// The count text shows only for a non-zero count, and the icon shows for messages or
			// options. With options but no messages, the icon is dimmed to half alpha because no
			// blink runs then.
			messageCountTextComp.enabled = this.messageCount.Curr != 0;
			messageIcon.enabled = this.messageCount.Curr != 0 || this.hasOptions.Curr;
			if (this.messageCount.Curr == 0 && this.hasOptions.Curr)
			{
				this.messageIcon.color = this.messageIcon.color.AlphaTo(0.5f);
			}
		}

		public void HandleSwitchApp(BaseApp app)
		{
			this.background.color = app.background;
			foreach (Image i in this.icons) i.color = app.foreground;
			foreach (TMP_Text t in this.texts) t.color = app.foreground;
		}

		public void AddMessageCount(int count = 1)
		{
			// Adds to the current count; the next Update picks up the change.
			this.messageCount.Change(this.messageCount.Curr + count);
		}

		public void ResetMessageCount()
		{
			this.messageCount.Change(0);
		}
	}
}
