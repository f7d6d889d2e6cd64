/*
 * Converts between Unicode code points and UTF-16 strings using static methods that share only
 * constants. FromCodePoint splits a value above the Basic Multilingual Plane into a high and low
 * surrogate, and ToCodePoint joins such a pair back. CodePointAt uses IsSurrogatePairAt to read a
 * whole pair at an index. FromCodePoints and FromCodePointRange call FromCodePoint for each
 * element. ToCodePoints collects what CodePointEnumerator yields.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal class CodePointUtility
{
	private const int HighSurrogateStart = 55296;

	private const int HighSurrogateEnd = 56319;

	private const int LowSurrogateStart = 56320;

	private const int LowSurrogateEnd = 57343;

	private const int SupplementaryStart = 65536;

	private const int MaxCodePoint = 1114111;

	public static string FromCodePoint(int codePoint)
	{
		if (!IsValidScalarValue(codePoint))
		{
			throw new ArgumentOutOfRangeException("");
		}
		if (!IsSupplementary(codePoint))
		{
			return new string((char)codePoint, 1);
		}
		// Example: 128512 minus 65536 is 62976; 62976 / 1024 is 61, giving a high surrogate of
		// 55357; 62976 % 1024 is 512, giving a low surrogate of 56832.
		char high = (char)((codePoint - SupplementaryStart) / 1024 + HighSurrogateStart);
		char low = (char)((codePoint - SupplementaryStart) % 1024 + LowSurrogateStart);
		char[] chars = new char[2] { high, low };
		return new string(chars);
	}

	public static int ToCodePoint(char high, char low)
	{
		if (!IsHighSurrogate(high))
		{
			throw new ArgumentOutOfRangeException("");
		}
		if (!IsLowSurrogate(low))
		{
			throw new ArgumentOutOfRangeException("");
		}
		// This is the inverse of the split in FromCodePoint: (55357 - 55296) * 1024 + (56832 -
		// 56320) + 65536 gives back 128512.
		return (high - HighSurrogateStart) * 1024 + (low - LowSurrogateStart) + SupplementaryStart;
	}

	public static int CodePointAt(string text, int index)
	{
		if (text == null)
		{
			throw new ArgumentNullException("");
		}
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException("");
		}
		if (index >= text.Length)
		{
			throw new ArgumentOutOfRangeException("");
		}
		if (!IsSurrogate(text[index]))
		{
			return text[index];
		}
		// A lone surrogate throws here. So does a low surrogate at index, because a pair must
		// start with the high half.
		if (!IsSurrogatePairAt(text, index))
		{
			throw new ArgumentException("");
		}
		return ToCodePoint(text[index], text[index + 1]);
	}

	public static bool IsSurrogatePairAt(string text, int index)
	{
		if (text == null)
		{
			throw new ArgumentNullException("");
		}
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException("");
		}
		if (index >= text.Length)
		{
			throw new ArgumentOutOfRangeException("");
		}
		// The last character cannot start a pair, so this returns false rather than reading
		// text[index + 1] past the end.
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

	public static bool IsValidScalarValue(int value)
	{
		// Valid values are 0 to 55295 and 57344 to 1114111. A negative value fails this test and
		// then returns false at the next one.
		if (value >= 0 && value < HighSurrogateStart)
		{
			return true;
		}
		if (value <= LowSurrogateEnd)
		{
			return false;
		}
		return value <= MaxCodePoint;
	}

	public static bool IsSupplementary(int value)
	{
		if (value >= SupplementaryStart)
		{
			return value <= MaxCodePoint;
		}
		return false;
	}

	public static bool IsSurrogate(char value)
	{
		if (IsHighSurrogate(value))
		{
			return true;
		}
		return IsLowSurrogate(value);
	}

	public static bool IsHighSurrogate(char value)
	{
		return value >= HighSurrogateStart && value <= HighSurrogateEnd;
	}

	public static bool IsLowSurrogate(char value)
	{
		return value >= LowSurrogateStart && value <= LowSurrogateEnd;
	}

	public static string FromCodePoints(int[] codePoints)
	{
		// Null and empty input both give an empty string. Any invalid element makes FromCodePoint
		// throw, and the text built so far is dropped.
		if (codePoints == null)
		{
			return "";
		}
		if (codePoints.Length < 1)
		{
			return "";
		}
		StringBuilder stringBuilder = new StringBuilder();
		int[] array = codePoints;
		for (int i = 0; i < array.Length; i++)
		{
			int codePoint = array[i];
			stringBuilder.Append(FromCodePoint(codePoint));
		}
		return stringBuilder.ToString();
	}

	public static int[] ToCodePoints(string text)
	{
		// Null and empty text both give an empty array rather than throwing.
		if (string.IsNullOrEmpty(text))
		{
			return new int[0];
		}
		List<int> list = new List<int>();
		foreach (int item in new CodePointEnumerator(text))
		{
			list.Add(item);
		}
		return list.ToArray();
	}

	public static string FromCodePointRange(int[] codePoints, int start, int end)
	{
		// A null or empty array returns an empty string before the range checks, so a bad start is
		// not reported then.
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
			throw new ArgumentOutOfRangeException("");
		}
		if (start >= codePoints.Length)
		{
			throw new ArgumentOutOfRangeException("");
		}
		if (end < start)
		{
			throw new ArgumentOutOfRangeException("");
		}
		if (end > codePoints.Length)
		{
			throw new ArgumentOutOfRangeException("");
		}
		StringBuilder stringBuilder = new StringBuilder();
		// end is exclusive and start equal to end yields an empty string. For example, start 1 and
		// end 3 converts elements 1 and 2.
		for (int num = start; num < end; num++)
		{
			stringBuilder.Append(FromCodePoint(codePoints[num]));
		}
		return stringBuilder.ToString();
	}
}
