/*
 * Sorts sprἴ items in descending order of ᜂ() by comparing y's value against x's.
 */
using System;
using System.Collections.Generic;
namespace WelriTec.Fields
{
	internal class DescendingSortItemComparer : IComparer<sprἴ>
	{
		public int Compare(sprἴ x, sprἴ y)
		{
			sprἴ obj = x;
			sprἴ obj2 = y;
			return obj2.ᜂ().CompareTo(obj.ᜂ());
		}
	}
}
