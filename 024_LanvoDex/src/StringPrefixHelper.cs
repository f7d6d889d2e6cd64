/*
 * Lower-cases value invariantly and returns false if it is longer than target. If the lengths are
 * equal it matches against the whole target; otherwise it compares against target's first length
 * characters.
 */
using System;
using System.Globalization;

internal static class StringPrefixHelper
{
	public static bool MatchesPrefixIgnoreCase(string value, string target, int length)
	{
		string text = value.ToLower(CultureInfo.InvariantCulture);
		if (text.Length > target.Length)
		{
			return false;
		}
		if (text.Length != target.Length)
		{
			return text == target.Substring(0, length);
		}
		return text == target;
	}
}
