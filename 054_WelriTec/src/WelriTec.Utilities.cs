/*
 * Converts between Unicode code points and UTF-16 strings. FromCodePoint splits values of 65536
 * and above into a high and low surrogate pair, and CombineSurrogates reverses that. CodePointAt
 * and IsSurrogatePairAt read one code point at a string index. The array helpers build strings
 * from code points or collect code points from a string. Invalid code points, indexes or lone
 * surrogates throw argument exceptions, while null or empty arrays and strings yield empty
 * results.
 */
using WelriTec;
using System;
using System.Text;

internal class CodePointConverter
{
	private const int HighSurrogateStart = 55296;

	private const int HighSurrogateEnd = 56319;

	private const int LowSurrogateStart = 56320;

	private const int LowSurrogateEnd = 57343;

	private const int SupplementaryStart = 65536;

	private const int MaxCodePoint = 1114111;

	public static string FromCodePoint(int codePoint)
	{
		if (!IsValidCodePoint(codePoint))
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 1));
		}

		if (!IsSupplementary(codePoint))
		{
			return new string((char)codePoint, 1);
		}

		// For example 128512 minus 65536 is 62976; 62976 / 1024 = 61 gives 55357 (0xD83D), and the
		// remainder 512 gives 56832 (0xDE00).
		char c = (char)((codePoint - SupplementaryStart) / 1024 + 55296);
		char c2 = (char)((codePoint - SupplementaryStart) % 1024 + 56320);
		return new string(new char[2]
		{
			c,
			c2
		});
	}

	public static int CombineSurrogates(char highSurrogate, char lowSurrogate)
	{
		if (!IsHighSurrogate(highSurrogate))
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 1));
		}

		if (!IsLowSurrogate(lowSurrogate))
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 1));
		}

		// Inverse of FromCodePoint: (55357-55296)*1024 + (56832-56320) + 65536 = 128512.
		return (highSurrogate - 55296) * 1024 + (lowSurrogate - 56320) + SupplementaryStart;
	}

	public static int CodePointAt(string text, int index)
	{
		if (text == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 2));
		}

		if (index < 0 || index >= text.Length)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 2));
		}

		// A character outside the surrogate range is its own code point. A lone low surrogate, or
		// a high surrogate without a following low one, throws below.
		if (!IsSurrogate(text[index]))
		{
			return text[index];
		}

		if (!IsSurrogatePairAt(text, index))
		{
			throw new ArgumentException(BookmarkStart.b("", 2));
		}

		return CombineSurrogates(text[index], text[index + 1]);
	}

	public static bool IsSurrogatePairAt(string text, int index)
	{
		if (text == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 8));
		}

		if (index < 0 || index >= text.Length)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 8));
		}

		// The last character has no successor, so it cannot start a pair.
		if (index == text.Length - 1)
		{
			return false;
		}

		if (!IsHighSurrogate(text[index]))
		{
			return false;
		}

		return IsLowSurrogate(text[index + 1]);
	}

	public static bool IsValidCodePoint(int codePoint)
	{
		// Valid values are 0 to 55295 and 57344 to 1114111. Negative values and the surrogate
		// range fall through to the false return.
		if (codePoint >= 0 && codePoint < 55296)
		{
			return true;
		}

		if (codePoint <= LowSurrogateEnd)
		{
			return false;
		}

		return codePoint <= MaxCodePoint;
	}

	public static bool IsSupplementary(int codePoint)
	{
		if (codePoint >= SupplementaryStart)
		{
			return codePoint <= MaxCodePoint;
		}

		return false;
	}

	public static bool IsSurrogate(char c)
	{
		if (!IsHighSurrogate(c))
		{
			return IsLowSurrogate(c);
		}

		return true;
	}

	public static bool IsHighSurrogate(char c)
	{
		if (c >= 55296)
		{
			return c <= 56319;
		}

		return false;
	}

	public static bool IsLowSurrogate(char c)
	{
		if (c >= 56320)
		{
			return c <= LowSurrogateEnd;
		}

		return false;
	}

	public static string FromCodePoints(int[] codePoints)
	{
		// Null or empty input gives an empty string, and any invalid element throws from
		// FromCodePoint.
		if (codePoints == null || codePoints.Length < 1)
		{
			return "";
		}

		StringBuilder builder = new StringBuilder();
		foreach (int codePoint in codePoints)
		{
			builder.Append(FromCodePoint(codePoint));
		}

		return builder.ToString();
	}

	public static int[] ToCodePoints(string text)
	{
		if (!CommonHelper.IsNotNullOrEmpty(text))
		{
			return new int[0];
		}

		System.Collections.Generic.List<int> tree = new System.Collections.Generic.List<int>();
		foreach (int codePoint in new CodePointEnumerator(text))
		{
			tree.Add(codePoint);
		}

		return tree.ToArray();
	}

	public static string FromCodePointRange(int[] codePoints, int start, int end)
	{
		if (codePoints == null || codePoints.Length < 1)
		{
			return "";
		}

		// The end index is exclusive and may equal Length, and start equal to end yields an empty
		// string. A null or empty array returns before these checks, so any indexes are accepted
		// then.
		if (start < 0 || start >= codePoints.Length)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 14));
		}

		if (end < start || end > codePoints.Length)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", 14));
		}

		StringBuilder builder = new StringBuilder();
		for (int i = start; i < end; i++)
		{
			builder.Append(FromCodePoint(codePoints[i]));
		}

		return builder.ToString();
	}
}
