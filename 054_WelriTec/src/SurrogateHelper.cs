using System;
using System.Text;

internal class SurrogateHelper
{
    /// <summary>
    /// First leading surrogate of a surrogate pair.
    /// </summary>
    private const int HighSurrogateStart = 0xD800;

    /// <summary>
    /// Last leading surrogate of a surrogate pair.
    /// </summary>
    private const int HighSurrogateEnd = 0xDBFF;

    /// <summary>
    /// First trailing surrogate of a surrogate pair.
    /// </summary>
    private const int LowSurrogateStart = 0xDC00;

    /// <summary>
    /// Last trailing surrogate of a surrogate pair.
    /// </summary>
    private const int LowSurrogateEnd = 0xDFFF;

    /// <summary>
    /// The minimum value of a Unicode supplementary code point.
    /// </summary>
    private const int MinSupplementaryCodePoint = 0x010000;

    /// <summary>
    /// The maximum value of a Unicode code point.
    /// </summary>
    private const int MaxCodePoint = 0x10FFFF;

    /// <summary>
    /// Converts a Unicode code point into a string.
    /// </summary>
    /// <param name="codePoint">A Unicode code point.</param>
    /// <returns>A string consisting of the specified Unicode character.</returns>
    public static string ConvertFromCodePoint(int codePoint)
    {
        if (!IsValidCodePoint(codePoint))
        {
            throw new ArgumentOutOfRangeException();
        }

        if (!IsSupplementaryCodePoint(codePoint))
        {
            return new string((char)codePoint, 1);
        }

        char high = (char)(((codePoint - MinSupplementaryCodePoint) / 0x400) + HighSurrogateStart);
        char low = (char)(((codePoint - MinSupplementaryCodePoint) % 0x400) + LowSurrogateStart);
        char[] result = new char[] { high, low };
        return new string(result);
    }

    /// <summary>
    /// Converts a high surrogate and a low surrogate to a Unicode code point.
    /// </summary>
    /// <param name="high">high surrogate.</param>
    /// <param name="low">low surrogate.</param>
    /// <returns>Unicode code point.</returns>
    public static int ConvertToCodePoint(char high, char low)
    {
        if (!IsHighSurrogate(high))
        {
            throw new ArgumentOutOfRangeException();
        }

        if (!IsLowSurrogate(low))
        {
            throw new ArgumentOutOfRangeException();
        }

        return (high - HighSurrogateStart) * 0x400 + (low - LowSurrogateStart) + MinSupplementaryCodePoint;
    }

    /// <summary>
    /// Converts the Unicode character or character pair at a specified position 
    /// in a string into a Unicode code point.
    /// </summary>
    /// <param name="text">A string.</param>
    /// <param name="index">The zero-based index of the character in the string.</param>
    /// <returns>Unicode code point.</returns>
    public static int GetCodePointAt(string text, int index)
    {
        if (text == null)
        {
            throw new ArgumentNullException();
        }

        if (index < 0 || index >= text.Length)
        {
            throw new ArgumentOutOfRangeException();
        }

        if (!IsSurrogateChar(text[index]))
        {
            return text[index];
        }

        if (!IsSurrogatePairAt(text, index))
        {
            throw new ArgumentException();
        }

        return ConvertToCodePoint(text[index], text[index + 1]);
    }

    /// <summary>
    /// Determines whether the specified string and a specified index position 
    /// within the string indicate the index of high and low surrogate pair.
    /// </summary>
    /// <param name="text">A string.</param>
    /// <param name="index">A position within text.</param>
    /// <returns>true if a high surrogate at index is followed by a low surrogate; otherwise, false.</returns>
    public static bool IsSurrogatePairAt(string text, int index)
    {
        if (text == null)
        {
            throw new ArgumentNullException();
        }

        if (index < 0 || index >= text.Length)
        {
            throw new ArgumentOutOfRangeException();
        }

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

    /// <summary>
    /// Determines whether a value is a valid Unicode code point that is not a surrogate.
    /// </summary>
    /// <param name="codePoint">A Unicode value.</param>
    /// <returns>true if the value lies within the Unicode range and outside the surrogate range; otherwise, false.</returns>
    public static bool IsValidCodePoint(int codePoint)
    {
        if (codePoint < 0)
            return false;
        if (codePoint < HighSurrogateStart)
            return true;
        if (codePoint <= LowSurrogateEnd)
            return false;
        return codePoint <= MaxCodePoint;
    }

    /// <summary>
    /// Determines whether a Unicode value is a supplementary character.
    /// </summary>
    /// <param name="codePoint">A Unicode value.</param>
    /// <returns>true if the Unicode value is a supplementary character; 
    /// otherwise, false.</returns>
    public static bool IsSupplementaryCodePoint(int codePoint)
    {
        if (codePoint >= MinSupplementaryCodePoint && codePoint <= MaxCodePoint)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Determines whether a Unicode value is a high surrogate or a low surrogate.
    /// </summary>
    /// <param name="c">A Unicode value.</param>
    /// <returns>true if the Unicode value is a high surrogate or a low surrogate;
    /// otherwise, false.</returns>
    public static bool IsSurrogateChar(char c)
    {
        if (!IsHighSurrogate(c))
        {
            return IsLowSurrogate(c);
        }
        else
            return true;
    }

    /// <summary>
    /// Determines whether a Unicode value is a high surrogate.
    /// </summary>
    /// <param name="c">A Unicode value.</param>
    /// <returns>true if the Unicode value is a high surrogate; otherwise, false.</returns>
    public static bool IsHighSurrogate(char c)
    {
        if (c >= HighSurrogateStart)
        {
            return c <= HighSurrogateEnd;
        }
        else
            return false;
    }

    /// <summary>
    /// Determines whether a Unicode value is a low surrogate.
    /// </summary>
    /// <param name="c">A Unicode value.</param>
    /// <returns>true if the Unicode value is a low surrogate; otherwise, false.</returns>
    public static bool IsLowSurrogate(char c)
    {
        if (c >= LowSurrogateStart)
        {
            return c <= LowSurrogateEnd;
        }
        else
            return false;
    }

    /// <summary>
    /// Converts a specified array of Unicode code points into a string.
    /// </summary>
    /// <param name="codePoints">An array of Unicode code points. A null or empty
    /// array yields an empty string.</param>
    /// <returns>A string that represents the converted value.</returns>
    public static string ConvertCodePointsToString(int[] codePoints)
    {
        if (codePoints != null && codePoints.Length >= 1)
        {
            var sb = new StringBuilder();
            foreach (var n in codePoints)
            {
                sb.Append(ConvertFromCodePoint(n));
            }

            return sb.ToString();
        }
        else
            return "";
    }

    /// <summary>
    /// Converts a string into an array of Unicode code points.
    /// </summary>
    /// <param name="text">A string. </param>
    /// <returns>An array of Unicode code points equivalent to text.</returns>
    public static int[] ToCodePoints(string text)
    {
        if (DataUtilities.HasText(text))
        {
            var result = new System.Collections.Generic.List<int>();
            foreach (int v in new CodePointEnumerator(text))
            {
                result.Add(v);
            }

            return result.ToArray();
        }
        return new int[0];
    }

    /// <summary>
    /// Converts the Unicode code points, beginning at a specified position and continuing 
    /// up to a specified end position, into an equivalent string.
    /// </summary>
    /// <param name="codePoints">An array of Unicode code points.</param>
    /// <param name="start">The starting position of a code point in codePoints.</param>
    /// <param name="end">The position after the last code point to convert.</param>
    /// <returns>A string that consists of the Unicode code points in codePoints
    /// from start up to, but not including, end.</returns>
    public static string SubstringCodePoints(int[] codePoints, int start, int end)
    {
        if (codePoints != null && codePoints.Length >= 1)
        {
            if (start < 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            else if (start >= codePoints.Length)
            {
                throw new ArgumentOutOfRangeException();
            }
            else if (end < start)
            {
                throw new ArgumentOutOfRangeException();
            }
            else if (end > codePoints.Length)
            {
                throw new ArgumentOutOfRangeException();
            }

            var sb = new StringBuilder();
            for (int i = start; i < end; i++)
            {
                sb.Append(ConvertFromCodePoint(codePoints[i]));
            }

            return sb.ToString();
        }
        else
            return "";
    }
}
