/*
 * Builds two sets of range lists from flat pairs of numbers and checks or adjusts a value against
 * them. The first set holds RangeEntry items and the second holds ToleranceRange items. Both
 * methods scan the first set and then the second, so the earliest matching range decides the
 * result.
 */
using System;

internal class PathGeometry2 : IRangeMapper
{
	private TokenRuleCollection[] firstContours;

	private TokenRuleCollection[] secondContours;

	public TokenRuleCollection[] FirstContours()
	{
		return firstContours;
	}

	public TokenRuleCollection[] SecondContours()
	{
		return secondContours;
	}

	public PathGeometry2(double[][] firstRanges, double[][] secondRanges)
	{
		firstContours = new TokenRuleCollection[firstRanges.Length];
		secondContours = new TokenRuleCollection[secondRanges.Length];
		for (int i = 0; i < firstRanges.Length; i++)
		{
			firstContours[i] = new TokenRuleCollection();
			// Each inner array is read as (low, high) pairs. An odd length makes j + 1 run past
			// the end and throw.
			for (int j = 0; j < firstRanges[i].Length; j += 2)
			{
				firstContours[i].Add(new RangeEntry(firstRanges[i][j], firstRanges[i][j + 1]));
			}
		}
		for (int k = 0; k < secondRanges.Length; k++)
		{
			secondContours[k] = new TokenRuleCollection();
			for (int l = 0; l < secondRanges[k].Length; l += 2)
			{
				secondContours[k].Add(new ToleranceRange(secondRanges[k][l], secondRanges[k][l + 1]));
			}
		}
	}

	/// <summary>
	/// Returns on the first hit, so ranges that overlap give the same answer as a single one.
	/// </summary>
	public bool IsInRange(double value)
	{
		TokenRuleCollection[] array = firstContours;
		foreach (TokenRuleCollection collection in array)
		{
			foreach (RangeEntry entry in collection)
			{
				if (entry.Contains(value))
				{
					return true;
				}
			}
		}
		TokenRuleCollection[] array2 = secondContours;
		foreach (TokenRuleCollection collection2 in array2)
		{
			foreach (RangeEntry entry2 in collection2)
			{
				if (entry2.Contains(value))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// If a value falls in ranges from both sets, the first set's Clamp is used and the second
	/// set's range is never consulted.
	/// </summary>
	public double Map(double value)
	{
		TokenRuleCollection[] array = firstContours;
		foreach (TokenRuleCollection collection in array)
		{
			foreach (RangeEntry entry in collection)
			{
				if (entry.Contains(value))
				{
					return entry.Clamp(value);
				}
			}
		}
		TokenRuleCollection[] array2 = secondContours;
		foreach (TokenRuleCollection collection2 in array2)
		{
			foreach (RangeEntry entry2 in collection2)
			{
				if (entry2.Contains(value))
				{
					return entry2.Clamp(value);
				}
			}
		}
		// A value outside every range passes through unchanged. For example, 5 with only the range
		// (0, 1) returns 5.
		return value;
	}
}
