/*
 * Static string helpers built on .NET comparison and editing calls; the private constructor
 * prevents instances. ContainsIgnoreCase and StartsWithIgnoreCase both route to MatchIgnoreCase
 * and differ only in how many characters they let it compare.
 */
using System.Collections.Generic;
using System.Globalization;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class StringUtil
{
    private StringUtil()
    {
    }

    /// <summary>
    /// Culture-sensitive comparison of length characters starting at each index, true only when
    /// they compare equal.
    /// </summary>
    public static bool CompareRegion(string strA, int indexA, string strB, int indexB, int length)
    {
        return string.Compare(strA, indexA, strB, indexB, length) == 0;
    }

    public static bool EqualsIgnoreCase(string strA, string strB)
    {
        return string.Compare(strA, strB, true) == 0;
    }

    public static bool ContainsIgnoreCase(string value, string other)
    {
        // int.MaxValue never shortens either string, so this is true only for whole strings of
        // equal length that match ignoring case, e.g. "abc" and "ABC", but not "abcd" and "bc".
        return MatchIgnoreCase(value, other, int.MaxValue);
    }

    public static bool StartsWithIgnoreCase(string value, string prefix)
    {
        // prefix must not be null, because its Length is read first. Example: value "HelloWorld"
        // with prefix "hello" gives lengths min(10,5)=5 and 5, then five matching characters, so
        // true; value "Hi" gives 2 against 5, so false.
        return MatchIgnoreCase(value, prefix, prefix.Length);
    }

    private static bool MatchIgnoreCase(string value, string other, int maxLength)
    {
        // The same reference, including both null, matches at once.
        if (object.ReferenceEquals(value, other))
        {
            return true;
        }

        if (value == null || other == null) return false;

        int num1 = System.Math.Min(value.Length, maxLength);

        int num2 = System.Math.Min(other.Length, maxLength);

        if (num1 != num2)
        {
            return false;
        }

        int num3 = 0;
        int num4 = 0;

        while (num3 < num1)
        {
            int c1 = value[num3];

            int c2 = other[num4];

            if (c1 != c2)
            {
                // The OR of the two values exceeds 127 exactly when either one is outside ASCII.
                // Such pairs are compared through CharUtil's upper-case mapping, then its
                // lower-case mapping if they still differ.
                if ((c1 | c2) > 127)
                {
                    c1 = CharUtil.ToUpper((char)c1);

                    c2 = CharUtil.ToUpper((char)c2);

                    if (c1 != c2)
                    {
                        c1 = CharUtil.ToLower((char)c1);

                        c2 = CharUtil.ToLower((char)c2);

                        if (c1 != c2)
                        {
                        return false;
                        }
                    }
                }
                else
                {
                    // ASCII path: XOR 32 turns a lower-case letter into its upper-case form, e.g.
                    // 'a' 97 becomes 65 'A'; other ASCII characters stay as they are.
                    if (c1 <= 122 && c1 >= 97)
                    {
                        c1 ^= 32;
                    }

                    if (c2 <= 122 && c2 >= 97)
                    {
                        c2 ^= 32;
                    }

                    if (c1 != c2)
                    {
                    return false;
                    }
                }
            }

            num3++;
            num4++;
        }

        return true;
    }

    public static int CompareCurrentCulture(string strA, string strB)
    {
        CompareInfo compareInfo = CultureInfo.CurrentCulture.CompareInfo;
        return compareInfo.Compare(strA, strB, CompareOptions.StringSort);
    }

    public static string InsertAt(string value, string insertion, int index)
    {
        if (value == null)
            throw new System.NullReferenceException(LanvoDex.Actions.PdfNamedAction.b("", 14));

        if (insertion == null)
            throw new System.NullReferenceException(LanvoDex.Actions.PdfNamedAction.b("", 14));

        // index may equal value.Length, which appends: InsertAt("abc", "X", 3) gives "abcX".
        if (index < 0 || index > value.Length)
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 14));

        return value.Insert(index, insertion);
    }

    public static string RemoveRange(string value, int start, int count)
    {
        if (value == null)
            throw new System.NullReferenceException(LanvoDex.Actions.PdfNamedAction.b("", 4));

        if (start < 0 || start > value.Length || count < 0)
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 4));

        // start + count may reach value.Length exactly: RemoveRange("abcdef", 2, 3) removes "cde"
        // and returns "abf".
        if (start + count > value.Length)
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 4));

        return value.Remove(start, count);
    }
}
