/*
 * Decides whether a glyph belongs to a set, either by its numeric code or by the character it
 * stands for. The constructor sorts both code arrays so the match methods can binary-search them.
 * When the code is not found, the character, or the first character of a string, is tested against
 * each HexRange in turn. The alternate methods repeat this against a second, separate set of codes
 * and ranges. The factor is only stored and exposed.
 */
using System;
using System.Drawing.Drawing2D;

class GlyphMatcher
{
	private HexRange[] ranges;

	private HexRange[] alternateRanges;

	private int[] codes;

	private int[] alternateCodes;

	private float factor;

	internal virtual float Factor
	{
		get
		{
			return this.factor;
		}
	}

	internal GlyphMatcher(int[] codes, int[] alternateCodes, HexRange[] ranges, HexRange[] alternateRanges, float factor)
	{
		this.codes = codes;
		this.alternateCodes = alternateCodes;
		this.ranges = ranges;
		this.alternateRanges = alternateRanges;
		this.factor = factor;
		if (codes != null)
		{
			// The sort is in place, so the caller's array is reordered too; BinarySearch depends
			// on this order.
			Array.Sort<int>(this.codes);
		}
		if (alternateCodes != null)
		{
			Array.Sort<int>(this.alternateCodes);
		}
	}

	internal virtual bool Matches(int code, string text)
	{
		if (this.codes != null)
		{
			int found = Array.BinarySearch<int>(this.codes, code);
			if (found >= 0)
			{
				return true;
			}
		}
		// Empty text skips the range check and reports no match. The range arrays are not
		// null-checked here, so they must be supplied.
		if (text.Length >= 1)
		{
			char first = text[0];
			int i = 0;
			while (i < this.ranges.Length)
			{
				if (this.ranges[i].Contains((int)first))
				{
					return true;
				}
				i++;
			}
		}
		return false;
	}

	internal virtual bool Matches(int code, char character)
	{
		if (this.codes != null)
		{
			int found = Array.BinarySearch<int>(this.codes, code);
			if (found >= 0)
			{
				return true;
			}
		}
		int i = 0;
		while (i < this.ranges.Length)
		{
			if (this.ranges[i].Contains((int)character))
			{
				return true;
			}
			i++;
		}
		return false;
	}

	internal virtual bool MatchesAlternate(int code, string text)
	{
		if (this.alternateCodes != null)
		{
			int found = Array.BinarySearch<int>(this.alternateCodes, code);
			if (found >= 0)
			{
				return true;
			}
		}
		if (text.Length >= 1)
		{
			char first = text[0];
			int i = 0;
			while (i < this.alternateRanges.Length)
			{
				if (this.alternateRanges[i].Contains((int)first))
				{
					return true;
				}
				i++;
			}
		}
		return false;
	}

	internal virtual bool MatchesAlternate(int code, char character)
	{
		if (this.alternateCodes != null)
		{
			int found = Array.BinarySearch<int>(this.alternateCodes, code);
			if (found >= 0)
			{
				return true;
			}
		}
		int i = 0;
		while (i < this.alternateRanges.Length)
		{
			if (this.alternateRanges[i].Contains((int)character))
			{
				return true;
			}
			i++;
		}
		return false;
	}
}
