/*
 * Returns the whole seconds elapsed since the Unix epoch in UTC, truncated to an int.
 */
using System;
using UnityEngine;
namespace Cyletix
{
	public static class TimerHelper
    {
		public static int GetSecondsSinceEpochStart()
        {
			var start = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			return (int)(DateTime.UtcNow - start).TotalSeconds;
		}
    }
}
