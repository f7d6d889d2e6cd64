using System;
using System.Text;

internal class CodePointConverter
{
    /**
     * <p>The lowest high surrogate value.</p>
     */
    private const int MinHighSurrogate = 55296;         // 0xD800;

    /**
     * <p>The highest high surrogate value.</p>
     */
    private const int MaxHighSurrogate = 56319;         //0xDBFF;

    /**
     * <p>The lowest low surrogate value.</p>
     */
    private const int MinLowSurrogate = 56320;         //  0xDC00;

    /**
     * <p>The highest low surrogate value.</p>
     */
    private const int MaxLowSurrogate = 57343;         //0xDFFF;

    /**
     * <p>The minimum value for Supplementary code points.</p>
     */
    private const int MinSupplementaryCodePoint = 65536;         //0x00010000;

    /**
     * <p>The highest Unicode code point value.</p>
     */
    private const int MaxCodePoint = 1114111;
    /**
     * <p>Converts the specified character (Unicode code point) to a String containing the character.</p>
     * @param codePoint a Unicode character code
     * @return a string of one or two characters containing the specified character
     * @throws ArgumentOutOfRangeException if the argument is not a valid Unicode character code
     */
    public static String ConvertFromUtf32(int codePoint)
    {
        int cp = codePoint;
        char[] chars;
        if (IsSupplementaryCodePoint(cp))
        {
            char hiSurr = (char)(((cp - MinSupplementaryCodePoint) / 1024) + MinHighSurrogate);
            char lowSurr = (char)(((cp - MinSupplementaryCodePoint) % 1024) + MinLowSurrogate);
            chars = new char[] { hiSurr, lowSurr };
            return new String(chars);
        }
        if (IsValidCodePoint(cp))
        {
            chars = new char[] { (char)cp };
            return new String(chars);
        }
        throw new ArgumentOutOfRangeException("cp \'" + cp + "\' is not a valid character.");
    }

    /**
     * <p>Combines a high surrogate and a low surrogate into a code point.</p>
     *
     * @param high the high-surrogate code unit.
     * @param low the low-surrogate code unit.
     * @return the code point formed by the pair.
     * @throws ArgumentOutOfRangeException if the characters do not form a valid pair.
     */
    public static int ConvertToUtf32(char highSurrogate, char lowSurrogate)
    {
        char high = highSurrogate, low = lowSurrogate;
        if (IsHighSurrogate(high) && IsLowSurrogate(low))
        {
            return (high - MinHighSurrogate) * 1024 + (low - MinLowSurrogate) + MinSupplementaryCodePoint;
        }
        throw new ArgumentOutOfRangeException("high=\'" + high + "\' and low=\'" + low + "\' do not form a pair.");
    }

    /**
     * <p>Returns the code point at the specified index position in a {@code String}.
     *
     * @param seq the testing String
     * @param index the testing index
     * @return code point at the index position in the specified {@code String}
     * @throws ArgumentNullException if the specified {@code String} is {@code null}
     * @throws ArgumentOutOfRangeException if the index is negative or not less than the <code>seq</code> size
     * @throws ArgumentException if a surrogate at the index does not start a valid pair
     */
    public static int ReadCodePointAt(String text, int position)
    {
        String seq = text;
        int index = position;
        if (seq == null)
        {
            throw new ArgumentNullException("Parameter seq is null.");
        }
        if (index < 0 || index >= seq.Length)
        {
            throw new ArgumentOutOfRangeException("The specified index (" + index + ") is out of bounds.");
        }

        char highChar = seq[index];
        if (!IsSurrogate(highChar))
        {
            return highChar;
        }
        if (IsSurrogatePairAt(seq, index))
        {
            return ConvertToUtf32(highChar, seq[index + 1]);
        }
        throw new ArgumentException("The string does not contain a pair at the specified index (" + index + "). strng " + seq + " index char is 0x" + highChar + ".");
    }

    /**
     * <p>Tests whether a surrogate pair starts at the specified index.
     *
     * @param seq the testing string
     * @param start the index of the starting code unit
     * @return <tt>true</tt> if a high surrogate at <tt>start</tt> is followed by a low surrogate; <tt>false</tt> otherwise.
     * @throws ArgumentNullException if the specified <tt>seq</tt> is null
     * @throws ArgumentOutOfRangeException if the <tt>start</tt> is not a valid index
     */
    public static bool IsSurrogatePairAt(String text, int position)
    {
        String seq = text;
        int start = position;
        if (seq == null)
        {
            throw new ArgumentNullException("Parameter seq is null.");
        }
        if (start < 0 || start >= seq.Length)
        {
            throw new ArgumentOutOfRangeException("The specified index (" + start + ") is out of bounds.");
        }
        if (start == seq.Length - 1)
        {
            return false;
        }
        if (IsHighSurrogate(seq[start]))
        {
            return IsLowSurrogate(seq[start + 1]);
        }
        return false;
    }

    /**
     * <p>Tests whether the specified value is a valid Unicode code point that is not a surrogate.</p>
     *
     * @param cp the value to be tested
     * @return <tt>true</tt> if <tt>cp</tt> is a valid code point; <tt>false</tt> otherwise.
     */
    public static bool IsValidCodePoint(int codePoint)
    {
        int cp = codePoint;
        if (cp >= 0 && cp < MinHighSurrogate)
        {
            return true;
        }
        if (cp <= MaxLowSurrogate)
        {
            return false;
        }
        return cp <= MaxCodePoint;
    }

    /**
     * <p>Tests whether the specified code point lies in the supplementary range.</p>
     *
     * @param cp the value to be tested
     * @return <tt>true</tt> if <tt>cp</tt> needs a surrogate pair; <tt>false</tt> otherwise.
     */
    public static bool IsSupplementaryCodePoint(int codePoint)
    {
        return codePoint >= MinSupplementaryCodePoint && codePoint <= MaxCodePoint;
    }

    /**
     * <p>Tests whether the specified character is a high-surrogate or a low-surrogate.</p>
     *
     * @param ch the character to be tested
     * @return <tt>true</tt> if <tt>ch</tt> is a surrogate code unit; <tt>false</tt> otherwise.
     */
    public static bool IsSurrogate(char ch)
    {
        char c = ch;
        return IsHighSurrogate(c) || IsLowSurrogate(c);
    }

    /**
     * <p>Tests whether the specified character is a high-surrogate. A high-surrogate is also known as a leading-surrogate.</p>
     *
     * @param ch the character to be tested
     * @return <tt>true</tt> if <tt>ch</tt> is a high-surrogate code unit; <tt>false</tt> otherwise.
     */
    public static bool IsHighSurrogate(char ch)
    {
        char c = ch;
        if (c >= MinHighSurrogate)
        {
            return c <= MaxHighSurrogate;
        }
        return false;
    }

    /**
     * <p>Tests whether the specified character is a low-surrogate. A low-surrogate is also known as a trailing-surrogate.</p>
     *
     * @param ch the character to be tested
     * @return <tt>true</tt> if <tt>ch</tt> is a low-surrogate code unit; <tt>false</tt> otherwise.
     */
    public static bool IsLowSurrogate(char ch)
    {
        char c = ch;
        if (c >= MinLowSurrogate)
        {
            return c <= MaxLowSurrogate;
        }
        return false;
    }

    public static String ConvertFromCodePoints(int[] codePoints)
    {
        int[] arr = codePoints;
        if (arr == null)
        {
            return "";
        }
        if (arr.Length < 1)
        {
            return "";
        }
        StringBuilder sb = new StringBuilder();
        foreach(int i in arr)
        {
            sb.Append(ConvertFromUtf32(i));
        }

        return sb.ToString();
    }

#if LANVODEX_024_UNNAMED_DECLS // ToCodePoints: called by no file; its string check NameUtils and code-point list CodePointList are held nowhere
    public static int[] ToCodePoints(String text)
    {
        String s = text;
        if (!NameUtils.wjn(s))
        {
            return new int[0];
        }
        CodePointList list = new CodePointList();
        foreach (int i in new CharSequence(s))
        {
            list.qju(i);
        }

        return list.qka();
    }
#endif

    public static String ConvertFromCodePoints(int[] codePoints, int startIndex, int endIndex)
    {
        int[] a = codePoints;
        int offset = startIndex, count = endIndex;

        if (a == null)
        {
            return "";
        }
        if (a.Length < 1)
        {
            return "";
        }
        if (offset < 0 || offset >= a.Length)
        {
            throw new ArgumentOutOfRangeException("offset");
        }
        if (count < offset || count > a.Length)
        {
            throw new ArgumentOutOfRangeException("count");
        }
        StringBuilder sb = new StringBuilder();
        for (int i = offset; i < count; i++)
        {
            sb.Append(ConvertFromUtf32(a[i]));
        }
        return sb.ToString();
    }
}
