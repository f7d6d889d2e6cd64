/*
 * Static string utilities for region and case-insensitive comparison, culture-aware ordering, and
 * checked insert and remove wrappers. The private constructor blocks instances. The whole-string
 * and prefix comparisons share one core comparer that caps the compared length, with an ASCII path
 * that folds case by flipping bit 0x20.
 */
using System;
using System.Globalization;
using LanvoDex.Actions;

internal class StringHelpers
{
	private StringHelpers()
	{
	}

	public static bool RegionEquals(string first, int firstIndex, string second, int secondIndex, int length)
	{
		return string.Compare(first, firstIndex, second, secondIndex, length) == 0;
	}

	public static bool EqualsIgnoreCase(string first, string second)
	{
		return string.Compare(first, second, ignoreCase: true) == 0;
	}

	public static bool EqualsAscii(string first, string second)
	{
		// A cap of int.MaxValue compares whole strings, so the lengths must match exactly.
		return EqualsIgnoreCaseCore(first, second, int.MaxValue);
	}

	public static bool StartsWithAscii(string text, string prefix)
	{
		// Capping both sides at prefix.Length checks only the leading characters; a text shorter
		// than the prefix fails the length test, and a null prefix throws here before the core
		// runs.
		return EqualsIgnoreCaseCore(text, prefix, prefix.Length);
	}

	private static bool EqualsIgnoreCaseCore(string first, string second, int maxLength)
	{
		// The same reference, including both being null, counts as equal.
		if (object.ReferenceEquals(first, second))
		{
			return true;
		}
		if (first == null)
		{
			return false;
		}
		if (second == null)
		{
			return false;
		}
		int firstLength = Math.Min(first.Length, maxLength);
		int secondLength = Math.Min(second.Length, maxLength);
		// Example: "Abc" against "ab" with a cap of 2 gives lengths 2 and 2, so only "Ab" and "ab"
		// are compared and the result is true.
		if (firstLength != secondLength)
		{
			return false;
		}
		int firstIndex = 0;
		int secondIndex = 0;
		while (firstIndex < firstLength && secondIndex < secondLength)
		{
			char c = first[firstIndex];
			char c2 = second[secondIndex];
			// The OR exceeds 127 only when at least one character lies outside ASCII; that pair is
			// then compared after upper-case mapping, then after lower-case mapping.
			if ((c | c2) > 127)
			{
				if (c != c2)
				{
					c = CharUtil.ToUpperChar(c);
					c2 = CharUtil.ToUpperChar(c2);
					if (c != c2)
					{
						c = CharUtil.ToLowerChar(c);
						c2 = CharUtil.ToLowerChar(c2);
						if (c != c2)
						{
							return false;
						}
					}
				}
			}
			else
			{
				if (c >= 'a' && c <= 'z')
				{
					// Example: 'a' (0x61) XOR 0x20 gives 'A' (0x41).
					c = (char)(c ^ 0x20);
				}
				if (c2 >= 'a' && c2 <= 'z')
				{
					c2 = (char)(c2 ^ 0x20);
				}
				if (c != c2)
				{
					return false;
				}
			}
			firstIndex++;
			secondIndex++;
		}
		return true;
	}

	public static int CompareCulture(string first, string second)
	{
		// StringSort places hyphens, apostrophes and other non-alphanumeric symbols before
		// alphanumeric characters.
		return CultureInfo.CurrentCulture.CompareInfo.Compare(first, second, CompareOptions.StringSort);
	}

	public static string InsertAt(string text, string value, int index)
	{
		if (text == null)
		{
			throw new NullReferenceException(PdfNamedAction.b("", 18));
		}
		if (value == null)
		{
			throw new NullReferenceException(PdfNamedAction.b("", 18));
		}
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
		}
		// An index equal to text.Length is allowed and appends value at the end.
		if (index > text.Length)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
		}
		return text.Insert(index, value);
	}

	public static string RemoveRange(string text, int startIndex, int count)
	{
		if (text == null)
		{
			throw new NullReferenceException(PdfNamedAction.b("", 2));
		}
		if (startIndex < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 2));
		}
		if (startIndex > text.Length)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 2));
		}
		if (count < 0)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 2));
		}
		// This keeps the removed span inside the string; for a length of 5 and a start of 3, a
		// count of 2 passes and a count of 3 throws.
		if (startIndex + count > text.Length)
		{
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 2));
		}
		return text.Remove(startIndex, count);
	}
}
