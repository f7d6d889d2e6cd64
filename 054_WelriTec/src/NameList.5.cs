/*
 * Extends a string list with a lookup that lowercases each stored item and compares it ordinally
 * to the name, which must already be lowercase.
 */
using System;
using System.Collections.Generic;

internal class NameList : List<string>
{
    public bool ContainsName(string name, bool normalize)
	{
		string candidate = null;
		foreach (string item in this)
		{
			bool flag = !normalize;
			if (flag)
			{
				candidate = item.ToLower();
			}
			else
			{
				candidate = item.ToLower().Replace("", string.Empty);
			}
			bool flag2 = string.Equals(name, candidate);
			if (flag2)
			{
				return true;
			}
		}
		return false;
	}
}
