/*
 * Orders sprἱ items by comparing what ᜃ() returns for each, using that value's CompareTo.
 */
using System;
using System.Collections.Generic;

internal class KeyOrderComparer : IComparer<sprἱ>
{
	public int Compare(sprἱ first, sprἱ second)
	{
		sprἱ obj = first;
		sprἱ obj2 = second;
		return obj.ᜃ().CompareTo(obj2.ᜃ());
	}
}
