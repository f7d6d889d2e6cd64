/*
 * Orders strings character by character, ignoring case, by rank. Each listed punctuation code
 * ranks 0 to 31 by its position in the list, digits and letters rank above all of them, and any
 * other character ranks 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

sealed class NameComparer : IComparer
{
	public static readonly IComparer Instance;
	private static readonly Hashtable PunctuationOrder;
	private static readonly int[] PunctuationChars;

	static NameComparer()
	{
		Instance = new NameComparer();
		PunctuationOrder = new Hashtable();
		PunctuationChars = new int[] { 33, 34, 35, 36, 37, 38, 40, 41, 42, 44, 46, 47, 58, 59, 63, 64, 91, 92, 39, 45, 93, 94, 95, 96, 123, 124, 125, 126, 43, 60, 61, 62 };
		int[] chars = PunctuationChars;
		for (int i = 0; i < chars.Length; i++)
		{
			int ch = chars[i];
			// Hashtable.Add throws on a repeated key, so the list must never contain the same code
			// twice.
			PunctuationOrder.Add(ch, PunctuationOrder.Count);
		}
	}

	private NameComparer()
	{
	}

	public int Compare(object x, object y)
	{
		// Equal references give 0, and null sorts first. A non-string argument fails the cast, and
		// when one string is a prefix of the other, the shorter one sorts first.
		if (x == y)
			return 0;
		if (x == null)
			return -1;
		if (y == null)
			return 1;
		string left = (string)x;
		string right = (string)y;
		int leftLength = left.Length;
		int rightLength = right.Length;
		int i = 0;
		int j = 0;
		while (i < leftLength && j < rightLength)
		{
			int leftRank = GetRank(left[i]);
			int rightRank = GetRank(right[j]);
			if (leftRank != rightRank)
				return leftRank - rightRank;
			i++;
			j++;
		}
		return leftLength - rightLength;
	}

	private static int GetRank(char ch)
	{
		if (char.IsLetterOrDigit(ch))
			return char.ToLower(ch) - '0' + PunctuationOrder.Count;
		object rank = PunctuationOrder[(int)ch];
		if (rank == null)
			return 0;
		return (int)rank;
	}
}
