/*
 * Generic comparer that sorts sprἴ items in ascending order of their ᜃ() values.
 */
using System;
using System.Collections.Generic;
namespace WelriTec.Fields
{
	internal class AscendingSortItemKeyComparer : IComparer<sprἴ>
	{
		public int Compare(sprἴ x, sprἴ y)
		{
			sprἴ obj = x;
			sprἴ obj2 = y;
			return obj.ᜃ().CompareTo(obj2.ᜃ());
		}
	}
}
