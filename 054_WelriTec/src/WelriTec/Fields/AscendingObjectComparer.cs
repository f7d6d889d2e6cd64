/*
 * Sorts sprἴ items in ascending order of the value each one returns from ᜂ().
 */
using System;
using System.Collections;
namespace WelriTec.Fields
{
	internal class AscendingObjectComparer : IComparer
	{
		public int Compare(object x, object y)
		{
			sprἴ obj = x as sprἴ;
			sprἴ obj2 = y as sprἴ;
			return obj.ᜂ().CompareTo(obj2.ᜂ());
		}
	}
}
