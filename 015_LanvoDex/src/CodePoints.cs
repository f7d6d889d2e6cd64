/*
 * Converts between Unicode code points and UTF-16 text by splitting supplementary code points into
 * high and low surrogate chars and joining such pairs back together. The single-value conversions
 * check their input and throw on invalid code points, unpaired surrogates or out-of-range indexes.
 * The array helpers instead return an empty string or array for null or empty input, and build
 * their result by calling FromCodePoint on each element.
 */
using System;
using System.Linq;
using System.Text;

internal class CodePoints
{
	/// <summary>
	/// These are the UTF-16 limits: 55296–56319 is the high-surrogate block, 56320–57343 the low
	/// block, 65536 the first supplementary value and 1114111 the largest code point.
	/// </summary>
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
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 13));
		}
		if (!IsSupplementary(codePoint))
		{
			return new string((char)codePoint, 1);
		}
		// Example: 128512 minus 65536 is 62976; 62976 / 1024 = 61 gives high 55357, and 62976 %
		// 1024 = 512 gives low 56832.
		char high = (char)((codePoint - 65536) / 1024 + 55296);
		char low = (char)((codePoint - 65536) % 1024 + 56320);
		return new string(new char[2] { high, low });
	}

	public static int ToCodePoint(char high, char low)
	{
		if (!IsHighSurrogate(high))
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		if (!IsLowSurrogate(low))
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		// Reverses the split: high 55357 and low 56832 give 61 * 1024 + 512 + 65536 = 128512.
		return (high - 55296) * 1024 + (low - 56320) + 65536;
	}

	public static int CodePointAt(string text, int index)
	{
		if (text == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
		}
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 15));
		}
		if (index >= text.Length)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 15));
		}
		// A char outside both surrogate blocks is its own code point. A lone high surrogate, a
		// high surrogate in the last position, or a low surrogate at index throws
		// ArgumentException.
		if (!IsSurrogate(text[index]))
		{
			return text[index];
		}
		if (!IsSurrogatePairAt(text, index))
		{
			throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 15));
		}
		return ToCodePoint(text[index], text[index + 1]);
	}

	public static bool IsSurrogatePairAt(string text, int index)
	{
		if (text == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		if (index >= text.Length)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		// The last char can't start a pair, and returning here keeps text[index + 1] inside the
		// string.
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
		if (codePoint < 0)
		{
			return false;
		}
		// Values below 55296 are valid, the surrogate range up to 57343 is rejected, and anything
		// above it is valid up to 1114111.
		if (codePoint < 55296)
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

	public static bool IsSurrogate(char value)
	{
		if (!IsHighSurrogate(value))
		{
			return IsLowSurrogate(value);
		}
		return true;
	}

	public static bool IsHighSurrogate(char value)
	{
		if (value >= '\ud800')
		{
			return value <= '\udbff';
		}
		return false;
	}

	public static bool IsLowSurrogate(char value)
	{
		if (value >= '\udc00')
		{
			return value <= '\udfff';
		}
		return false;
	}

	public static string FromCodePoints(int[] codePoints)
	{
		if (codePoints == null)
		{
			return "";
		}
		if (codePoints.Length < 1)
		{
			return "";
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		int[] array = codePoints;
		int num = 0;
		while (true)
		{
			if (num >= array.Length)
			{
				return stringBuilder.ToString();
			}
			int codePoint = array[num];
			stringBuilder.Append(FromCodePoint(codePoint));
			num++;
		}
	}

	public static int[] ToCodePoints(string text)
	{
		// Text that DataUtilities.IsNonEmpty rejects yields an empty array; otherwise each int the
		// TextCodeEnumerator yields is collected in order.
		if (!DataUtilities.IsNonEmpty(text))
		{
			return new int[0];
		}
		IntList list = new IntList();
		foreach (int item in new TextCodeEnumerator(text))
		{
			list.Add(item);
		}
		return list.ToArray();
	}

	public static string FromCodePointRange(int[] codePoints, int start, int end)
	{
		// Null or empty input returns an empty string before the range checks run, so bad indexes
		// on an empty array don't throw. The end index is exclusive, and start equal to end gives
		// an empty string.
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
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		if (start >= codePoints.Length)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		if (end < start)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		if (end > codePoints.Length)
		{
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int i = start; i < end; i++)
		{
			int codePoint = codePoints[i];
			stringBuilder.Append(FromCodePoint(codePoint));
		}
		return stringBuilder.ToString();
	}
}
