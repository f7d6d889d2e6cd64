/*
 * Converts between Unicode code points and UTF-16 strings. FromCodePoint splits values from
 * 0x10000 to 0x10FFFF into a high and a low surrogate, and ToCodePoint joins such a pair back.
 * CodePointAt reads one code point at a string position. The array and range methods loop over
 * FromCodePoint, so their exceptions come from it.
 */
using System;
using System.Collections.Generic;
using System.Text;


internal class UnicodeHelper
{
    private const int HighSurrogateStart = 0xD800;
    private const int HighSurrogateEnd = 0xDBFF;
    private const int LowSurrogateStart = 0xDC00;
    private const int LowSurrogateEnd = 0xDFFF;
    private const int SupplementaryStart = 0x10000;
    private const int MaxCodePoint = 0x10FFFF;
    public static string FromCodePoint(int codePoint)
    {
    	  char high, low;
        char[] pair;
        if (IsSupplementary(codePoint))
        {
        	// For 0x1F600, subtracting 0x10000 gives 0xF600. Dividing by 0x400 gives 0x3D, so the
        	// high surrogate is 0xD83D, and the remainder 0x200 makes the low one 0xDE00.
        	high=(char)((codePoint-SupplementaryStart)/0x400+HighSurrogateStart);
        	low=(char)((codePoint-SupplementaryStart)%0x400+LowSurrogateStart);
           pair = new char[2];
            pair[0] = high;
            pair[1] = low;
            return new string(pair);
        }
        else if (!IsValidCodePoint(codePoint))
        {
            // Reached for negatives, lone surrogate values 0xD800 to 0xDFFF, and values above
            // 0x10FFFF.
            throw new ArgumentOutOfRangeException(nameof(codePoint));
        }
        return new string((char)codePoint, 1);
    }
    public static int ToCodePoint(char high, char low)
    {
        // Both checks must pass, and the exception names low even when high is out of range.
        if (!(IsHighSurrogate(high)&&IsLowSurrogate(low)))
        {
            throw new ArgumentOutOfRangeException(nameof(low));
        }
        // Inverse of FromCodePoint: the pair 0xD83D, 0xDE00 gives 0x3D * 0x400 + 0x200 + 0x10000 =
        // 0x1F600.
        return ((high - HighSurrogateStart) * 0x400 + (low - LowSurrogateStart) + SupplementaryStart);
    }
    public static int CodePointAt(string text, int index)
    {
        if (text == null)
        {
            throw new ArgumentNullException(nameof(text));
        }
        if (index < 0 || index >= text.Length)
        {
            throw new ArgumentOutOfRangeException(nameof(index));
        }
        if (!IsSurrogate(text[index]))
        {
            return text[index];
        }
        // Here the char is either a low surrogate or a high one without a low partner, and both
        // cases throw.
        if (!IsSurrogatePairAt(text, index))
        {
            throw new ArgumentException(nameof(text));
        }
        return ToCodePoint(text[index], text[index + 1]);
    }
    public static bool IsSurrogatePairAt(string text, int index)
    {
        if (text == null)
        {
            throw new ArgumentNullException(nameof(text));
        }
        if (index < 0 || index >= text.Length)
        {
            throw new ArgumentOutOfRangeException(nameof(index));
        }
        // A high surrogate in the last position has no partner, and this check keeps text[index +
        // 1] in bounds.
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
        // Valid means 0 to 0xD7FF or 0xE000 to 0x10FFFF, which leaves out the surrogate block.
        if (codePoint < HighSurrogateStart)
        {
            return true;
        }
        if (codePoint <= LowSurrogateEnd)
        {
            return false;
        }
        return (codePoint <= MaxCodePoint);
    }
    public static bool IsSupplementary(int codePoint)
    {
        if (codePoint < SupplementaryStart)
        {
            return false;
        }
        return (codePoint <= MaxCodePoint);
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
        if (value >= HighSurrogateStart&&value <= HighSurrogateEnd)
        {
            return true;
        }
        return false;
    }
    public static bool IsLowSurrogate(char value)
    {
        if (value >= LowSurrogateStart&&value <= LowSurrogateEnd)
        {
            return true;
        }
        return false;
    }
    public static string FromCodePoints(int[] codePoints)
    {
        StringBuilder builder;
        int[] items;
        int index;
        int codePoint;
        // Null or empty input returns an empty string instead of throwing.
        if (codePoints == null)
        {
            return "";
        }
        if (codePoints.Length < 1)
        {
            return "";
        }
        builder = new StringBuilder();
        items = codePoints;
        for (index = 0; index < items.Length; index++)
        {
            codePoint = items[index];
            builder.Append(FromCodePoint(codePoint));
        }
        return builder.ToString();
    }
    public static int[] ToCodePoints(string text)
    {
        List<int> codePoints;
        if (string.IsNullOrEmpty(text))
        {
            // Otherwise the result holds what CodePointEnumerator yields, in order.
            return new int[0];
        }
        codePoints = new List<int>();
        foreach (int codePoint in new CodePointEnumerator(text))
        {
            codePoints.Add(codePoint);
        }
        return codePoints.ToArray();
    }
    public static string FromCodePointRange(int[] codePoints, int start, int end)
    {
        StringBuilder builder;
        int index;
        if (codePoints == null)
        {
            return "";
        }
        if (codePoints.Length < 1)
        {
            return "";
        }
        // The end is exclusive: start must lie in 0 to Length - 1 and end in start to Length, so
        // start == end gives "". A null or empty array returns before these checks run.
        if (start < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(start));
        }
        if (start >= codePoints.Length)
        {
            throw new ArgumentOutOfRangeException(nameof(start));
        }
        if (end < start)
        {
            throw new ArgumentOutOfRangeException(nameof(end));
        }
        if (end > codePoints.Length)
        {
            throw new ArgumentOutOfRangeException(nameof(start));
        }
        builder = new StringBuilder();
        // For {0x41, 0x1F600, 0x42} with start 1 and end 3, this yields 0xD83D, 0xDE00 and then
        // "B".
        for (index = start; index < end; index++)
        {
            builder.Append(FromCodePoint(codePoints[index]));
        }
        return builder.ToString();
    }
}
