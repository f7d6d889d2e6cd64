/*
 * Both lookups scan the flat pairs array two entries at a time and return the partner of the first
 * ordinal match, or an empty string when none matches.
 */
using System;

internal partial class PairLookup
{
	private static string rawData;
	private static string[] firstItems;
	private static string[] secondItems;
	public static char[] Delimiters;
	/// <summary>
	/// Keys sit at even indexes, each followed by its value.
	/// </summary>
	private static string[] pairs;

	public static string FindKeyForValue(string value)
	{
		string result = "";
		int num = pairs.Length;
		int i = 0;
		for (; i < num; i += 2)
		{
			if (pairs[i + 1].Equals(value))
			{
				result = pairs[i];
				i = num;
				break;
			}
		}
		return result;
	}

	public static string FindValueForKey(string key)
	{
		string result = "";
		int num = pairs.Length;
		int i = 0;
		for (; i < num; i += 2)
		{
			if (pairs[i].Equals(key))
			{
				result = pairs[i + 1];
				i = num;
				break;
			}
		}
		return result;
	}
}
