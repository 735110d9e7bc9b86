/*
 * Plain holder for a group of options and the int callback run on selection.
 */
using System;
using UnityEngine;

namespace Cooking.MobileSim
{
	internal class OptionAction
	{
		public Option[]   options;
		public Action <int> onSelect;
		public bool       hide;
		public string     name;
		public string     type;
	}
}
