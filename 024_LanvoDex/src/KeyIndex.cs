/*
 * Classifies an integer code and its character as primary or secondary: each match first
 * binary-searches a code list, then falls back to testing the character against HexCodeRange
 * entries. The constructor sorts the code lists once, and a weight is exposed read-only.
 */
using System;

internal class KeyIndex
{
	private HexCodeRange[] primaryRanges;

	private HexCodeRange[] secondaryRanges;

	private int[] primaryCodes;

	private int[] secondaryCodes;

	private float weight;

	internal virtual float Weight
	{
		get
		{
			return weight;
		}
	}

	internal KeyIndex(int[] primaryCodes, int[] secondaryCodes, HexCodeRange[] primaryRanges, HexCodeRange[] secondaryRanges, float weight)
	{
		this.primaryCodes = primaryCodes;
		this.secondaryCodes = secondaryCodes;
		this.primaryRanges = primaryRanges;
		this.secondaryRanges = secondaryRanges;
		this.weight = weight;
		// Array.Sort works in place, so the caller's arrays are reordered; the BinarySearch calls
		// below need this order.
		if (primaryCodes != null)
		{
			Array.Sort(this.primaryCodes);
		}
		if (secondaryCodes != null)
		{
			Array.Sort(this.secondaryCodes);
		}
	}

	internal virtual bool MatchesPrimary(int code, string text)
	{
		if (primaryCodes != null && Array.BinarySearch(primaryCodes, code) >= 0)
		{
			return true;
		}
		// An empty string can match only through the code list; only its first character is tested
		// against the ranges.
		if (text.Length < 1)
		{
			return false;
		}
		char c = text[0];
		for (int i = 0; i < primaryRanges.Length; i++)
		{
			if (primaryRanges[i].__n5feceb66ffc86f38d952786c(c))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The same test as the string overload, but with the character given directly, so there is no
	/// empty case.
	/// </summary>
	internal virtual bool MatchesPrimary(int code, char c)
	{
		if (primaryCodes != null && Array.BinarySearch(primaryCodes, code) >= 0)
		{
			return true;
		}
		for (int i = 0; i < primaryRanges.Length; i++)
		{
			if (primaryRanges[i].__n5feceb66ffc86f38d952786c(c))
			{
				return true;
			}
		}
		return false;
	}

	internal virtual bool MatchesSecondary(int code, string text)
	{
		if (secondaryCodes != null && Array.BinarySearch(secondaryCodes, code) >= 0)
		{
			return true;
		}
		if (text.Length < 1)
		{
			return false;
		}
		char c = text[0];
		for (int i = 0; i < secondaryRanges.Length; i++)
		{
			if (secondaryRanges[i].__n5feceb66ffc86f38d952786c(c))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The secondary counterpart of the char overload above.
	/// </summary>
	internal virtual bool MatchesSecondary(int code, char c)
	{
		if (secondaryCodes != null && Array.BinarySearch(secondaryCodes, code) >= 0)
		{
			return true;
		}
		for (int i = 0; i < secondaryRanges.Length; i++)
		{
			if (secondaryRanges[i].__n5feceb66ffc86f38d952786c(c))
			{
				return true;
			}
		}
		return false;
	}
}
