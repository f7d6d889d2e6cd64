/*
 * Decides whether a code or a character belongs to a primary or an alternate set. Each check first
 * looks for the code in a sorted list by binary search, then tests a character against ranges. The
 * two sets are independent, and the filter also carries a scale value.
 */
using System;

internal class RangeFilter
{
	private HexRange[] ranges;

	private HexRange[] alternateRanges;

	private int[] codes;

	private int[] alternateCodes;

	private float scale;

	internal virtual float Scale
	{
		get
		{
			return scale;
		}
	}

	internal RangeFilter(int[] codes, int[] alternateCodes, HexRange[] ranges, HexRange[] alternateRanges, float scale)
	{
		this.codes = codes;
		this.alternateCodes = alternateCodes;
		this.ranges = ranges;
		this.alternateRanges = alternateRanges;
		this.scale = scale;
		// Array.Sort works in place, so the caller's arrays are reordered; sorting is what makes
		// the later BinarySearch calls valid, and a null list is skipped by them.
		if (codes != null)
		{
			Array.Sort(this.codes);
		}
		if (alternateCodes != null)
		{
			Array.Sort(this.alternateCodes);
		}
	}

	internal virtual bool Matches(int code, string text)
	{
		if (codes != null && Array.BinarySearch(codes, code) >= 0)
		{
			return true;
		}
		// Once the code lookup misses, empty text fails and only the text's first character is
		// tested against the ranges.
		if (text.Length < 1)
		{
			return false;
		}
		char first = text[0];
		for (int i = 0; i < ranges.Length; i++)
		{
			if (ranges[i].Contains(first))
			{
				return true;
			}
		}
		return false;
	}

	internal virtual bool Matches(int code, char character)
	{
		if (codes != null && Array.BinarySearch(codes, code) >= 0)
		{
			return true;
		}
		for (int i = 0; i < ranges.Length; i++)
		{
			if (ranges[i].Contains(character))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Mirrors Matches but reads only the alternate codes and ranges.
	/// </summary>
	internal virtual bool MatchesAlternate(int code, string text)
	{
		if (alternateCodes != null && Array.BinarySearch(alternateCodes, code) >= 0)
		{
			return true;
		}
		if (text.Length < 1)
		{
			return false;
		}
		char first = text[0];
		for (int i = 0; i < alternateRanges.Length; i++)
		{
			if (alternateRanges[i].Contains(first))
			{
				return true;
			}
		}
		return false;
	}

	internal virtual bool MatchesAlternate(int code, char character)
	{
		if (alternateCodes != null && Array.BinarySearch(alternateCodes, code) >= 0)
		{
			return true;
		}
		for (int i = 0; i < alternateRanges.Length; i++)
		{
			if (alternateRanges[i].Contains(character))
			{
				return true;
			}
		}
		return false;
	}
}
