/*
 * Converts between UTF-16 strings and arrays of Unicode code points and tests chars and ints
 * against the surrogate and code point ranges. Encoding splits a supplementary code point into a
 * high and a low char, and decoding recombines a pair with the inverse arithmetic.
 * StringToCodePoints delegates its walk to SurrogateAwareEnumerator. Bad arguments throw
 * ArgumentException types, while null or empty arrays give empty strings.
 */
using System;

using System.Text;

using System.Collections.Generic;

using WelriTec;

internal class SurrogateHelper
{
	/// <summary>
	/// High surrogates span 0xD800 to 0xDBFF and low surrogates span 0xDC00 to 0xDFFF.
	/// </summary>
	private const int HighSurrogateStart = 55296;

	private const int HighSurrogateEnd = 56319;

	private const int LowSurrogateStart = 56320;

	private const int LowSurrogateEnd = 57343;

	/// <summary>
	/// First code point outside the Basic Multilingual Plane, 0x10000; 0x10FFFF is the last code
	/// point.
	/// </summary>
	private const int SupplementaryStart = 65536;

	private const int MaxCodePoint = 1114111;

	public static string CodePointToString(int codePoint)
	{
		int tokenValue = 5;
		if (!IsValidCodePoint(codePoint))
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", tokenValue));
		}
		if (!IsSupplementary(codePoint))
		{
			return new string((char)codePoint, 1);
		}
		// For U+1F600 (128512), 128512 - 65536 = 62976, which splits into 61 and a remainder of
		// 512, giving 0xD83D and 0xDE00.
		char high = (char)((codePoint - 65536) / 1024 + 55296);
		char low = (char)((codePoint - 65536) % 1024 + 56320);
		char[] array = new char[2];
		array[0] = high;
		array[1] = low;
		return new string(array);
	}

	public static int ToCodePoint(char high, char low)
	{
		int tokenValue = 9;
		if (!IsHighSurrogate(high))
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", tokenValue));
		}
		if (!IsLowSurrogate(low))
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", tokenValue));
		}
		// Inverse of the split: (0xD83D - 0xD800) * 1024 + (0xDE00 - 0xDC00) + 65536 = 128512.
		return (high - 55296) * 1024 + (low - 56320) + 65536;
	}

	public static int CodePointAt(string text, int index)
	{
		int tokenValue = 17;
		if (text == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", tokenValue));
		}
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", tokenValue));
		}
		if (index >= text.Length)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", tokenValue));
		}
		// A non-surrogate char is its own code point. A low surrogate at index, or a high
		// surrogate without a following low one, throws.
		if (!IsSurrogate(text[index]))
		{
			return text[index];
		}
		if (!IsSurrogatePairAt(text, index))
		{
			throw new ArgumentException(BookmarkStart.b("", tokenValue));
		}
		return ToCodePoint(text[index], text[index + 1]);
	}

	public static bool IsSurrogatePairAt(string text, int index)
	{
		int tokenValue = 16;
		if (text == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", tokenValue));
		}
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", tokenValue));
		}
		if (index >= text.Length)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", tokenValue));
		}
		// The last char can't start a pair, and this check keeps index + 1 inside the string.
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
		// Valid values are 0 to 0xD7FF and 0xE000 to 0x10FFFF, so negatives and surrogate values
		// are rejected. A string with a lone surrogate therefore converts to code points but not
		// back.
		if (codePoint >= 0 && codePoint < 55296)
		{
			return true;
		}
		if (codePoint <= 57343)
		{
			return false;
		}
		return codePoint <= 1114111;
	}

	public static bool IsSupplementary(int codePoint)
	{
		if (codePoint >= 65536)
		{
			return codePoint <= 1114111;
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
		if (c >= '\ud800')
		{
			return c <= '\udbff';
		}
		return false;
	}

	public static bool IsLowSurrogate(char c)
	{
		if (c >= '\udc00')
		{
			return c <= '\udfff';
		}
		return false;
	}

	public static string CodePointsToString(int[] codePoints)
	{
		// Null and empty arrays both give an empty string instead of throwing.
		if (codePoints == null)
		{
			return "";
		}
		if (codePoints.Length < 1)
		{
			return "";
		}
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < codePoints.Length; i++)
		{
			stringBuilder.Append(CodePointToString(codePoints[i]));
		}
		return stringBuilder.ToString();
	}

	public static int[] StringToCodePoints(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return new int[0];
		}
		List<int> list = new List<int>();
		// Each boxed int from the enumerator is unboxed by the foreach cast.
		foreach (int codePoint in new SurrogateAwareEnumerator(text))
		{
			list.Add(codePoint);
		}
		return list.ToArray();
	}

	/// <summary>
	/// End is exclusive and start must be an index inside the array. With length 3, start 1 and end
	/// 1 give "", while start 3 and end 3 throw. A null or empty array returns "" before these
	/// range checks.
	/// </summary>
	public static string CodePointsToString(int[] codePoints, int start, int end)
	{
		int tokenValue = 15;
		if (codePoints == null)
		{
			return "";
		}
		if (codePoints.Length < 1)
		{
			return "";
		}
		if (start < 0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", tokenValue));
		}
		if (start >= codePoints.Length)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", tokenValue));
		}
		if (end < start)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", tokenValue));
		}
		if (end > codePoints.Length)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("", tokenValue));
		}
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = start; i < end; i++)
		{
			stringBuilder.Append(CodePointToString(codePoints[i]));
		}
		return stringBuilder.ToString();
	}
}
