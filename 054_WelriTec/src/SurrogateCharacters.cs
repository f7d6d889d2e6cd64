/*
 * Converts between Unicode code points and UTF-16 chars: values from 0x10000 to 0x10FFFF split
 * into a high and a low surrogate, and such pairs join back into one value. Small predicates
 * classify chars and code points, and the string and array helpers build on them. Invalid input
 * raises argument exceptions whose messages come from BookmarkStart.b.
 */
using System;
using System.Text;
using WelriTec;

internal class SurrogateCharacters
{
    private const int MinHighSurrogate = 0xD800;
    private const int MaxHighSurrogate = 0xDBFF;
    private const int MinLowSurrogate = 0xDC00;
    private const int MaxLowSurrogate = 0xDFFF;
    private const int MinSupplementary = 0x10000;
    private const int MaxCodePoint = 0x10FFFF;

    public SurrogateCharacters()
    {
    }

    public static string ConvertFromUtf32(int codePoint)
    {
        // Values below 0, inside 0xD800–0xDFFF, or above 0x10FFFF are rejected before any
        // conversion.
        if (!IsValidCodePoint(codePoint))
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", 18));
        }
        if (!IsSupplementary(codePoint))
        {
            return new string((char) codePoint, 1);
        }
        // Example: 0x1F600 minus 0x10000 is 62976; dividing by 1024 gives 61 with remainder 512,
        // so the pair is 0xD83D, 0xDE00.
        char high = (char) ((codePoint - MinSupplementary) / 1024 + MinHighSurrogate);
        char low = (char) ((codePoint - MinSupplementary) % 1024 + MinLowSurrogate);
        return new string(new char[] { high, low });
    }

    public static int ConvertToUtf32(char high, char low)
    {
        if (!IsHighSurrogate(high))
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", 3));
        }
        if (!IsLowSurrogate(low))
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", 3));
        }
        // Reverses ConvertFromUtf32: for 0xD83D, 0xDE00 it computes 61 * 1024 + 512 + 0x10000,
        // which is 0x1F600.
        return (high - MinHighSurrogate) * 1024 + (low - MinLowSurrogate) + MinSupplementary;
    }

    public static int CodePointAt(string text, int index)
    {
        if (text == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 7));
        }
        if ((index < 0) || (index >= text.Length))
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", 7));
        }
        // A non-surrogate char is its own code point. A lone low surrogate, or a high one without
        // a low one after it, throws ArgumentException below.
        if (!IsSurrogate(text[index]))
        {
            return text[index];
        }
        if (!IsSurrogatePairAt(text, index))
        {
            throw new ArgumentException(BookmarkStart.b("", 7));
        }
        return ConvertToUtf32(text[index], text[index + 1]);
    }

    public static bool IsSurrogatePairAt(string text, int index)
    {
        if (text == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 8));
        }
        if ((index < 0) || (index >= text.Length))
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", 8));
        }
        // The last char cannot start a pair, because no char follows it.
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
        if (codePoint < MinHighSurrogate)
        {
            return true;
        }
        if (codePoint <= MaxLowSurrogate)
        {
            return false;
        }
        // The surrogate range is excluded, so 0xD800 is invalid even though it fits in a char.
        return codePoint <= MaxCodePoint;
    }

    public static bool IsSupplementary(int codePoint)
    {
        return (codePoint >= MinSupplementary) && (codePoint <= MaxCodePoint);
    }

    public static bool IsSurrogate(char c)
    {
        return IsHighSurrogate(c) || IsLowSurrogate(c);
    }

    public static bool IsHighSurrogate(char c)
    {
        return (c >= MinHighSurrogate) && (c <= MaxHighSurrogate);
    }

    public static bool IsLowSurrogate(char c)
    {
        return (c >= MinLowSurrogate) && (c <= MaxLowSurrogate);
    }

    public static string FromCodePoints(int[] codePoints)
    {
        // Null and empty arrays give an empty string; an invalid element throws midway and
        // discards the partial result.
        if ((codePoints == null) || (codePoints.Length < 1))
        {
            return "";
        }
        StringBuilder builder = new StringBuilder();
        foreach (int codePoint in codePoints)
        {
            builder.Append(ConvertFromUtf32(codePoint));
        }
        return builder.ToString();
    }

    public static int[] ToCodePoints(string text)
    {
        if (!Utilities.IsNonEmptyString(text))
        {
            return new int[0];
        }
        IntBuffer buffer = new IntBuffer();
        // Each int produced by enumerating a CharSequenceWrapper over the text is passed to sba;
        // sbb then supplies the returned array.
        foreach (int codePoint in new CharSequenceWrapper(text))
        {
            buffer.sba(codePoint);
        }
        return buffer.sbb();
    }

    public static string FromCodePointRange(int[] codePoints, int start, int end)
    {
        // The empty check runs before the bounds checks, so any start and end are accepted for a
        // null or empty array.
        if ((codePoints == null) || (codePoints.Length < 1))
        {
            return "";
        }
        // start must index an element, so start equal to Length throws even when end equals it
        // too. end is exclusive: start 1 and end 3 on three elements converts elements 1 and 2.
        if ((start < 0) || (start >= codePoints.Length))
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", 11));
        }
        if ((end < start) || (end > codePoints.Length))
        {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", 11));
        }
        StringBuilder builder = new StringBuilder();
        for (int i = start; i < end; i++)
        {
            builder.Append(ConvertFromUtf32(codePoints[i]));
        }
        return builder.ToString();
    }
}
