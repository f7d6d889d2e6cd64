/*
 * Static string helpers covering range and case-insensitive equality, prefix tests, culture-aware
 * ordering, and checked insertion and removal. EqualsFolded and StartsWithFolded share
 * CompareFolded, which folds ASCII letters with a bit flip and sends non-ASCII characters through
 * sprḯ's upper and lower case mapping. RangeEquals and EqualsIgnoreCase rely on string.Compare,
 * which uses the current culture. InsertAt and RemoveRange check every argument themselves before
 * calling the framework method.
 */
using System;
using System.Globalization;
using LanvoDex.Actions;

internal class StringHelper
{
    private StringHelper()
    {
    }

    /// <summary>
    /// The string.Compare overload used here compares length characters with the current culture.
    /// Indices outside either string throw ArgumentOutOfRangeException.
    /// </summary>
    public static bool RangeEquals(string first, int firstIndex, string second, int secondIndex, int length)
    {
        return string.Compare(first, firstIndex, second, secondIndex, length) == 0;
    }

    public static bool EqualsIgnoreCase(string first, string second)
    {
        // Culture-sensitive comparison that ignores case. Two nulls count as equal, while a null
        // and a non-null string never do.
        return string.Compare(first, second, true) == 0;
    }

    public static bool EqualsFolded(string first, string second)
    {
        // int.MaxValue never shortens a string, so whole strings are compared and their lengths
        // must match.
        return CompareFolded(first, second, int.MaxValue);
    }

    public static bool StartsWithFolded(string value, string prefix)
    {
        // Both strings are capped at the prefix length. For example, "Content-Type" and "content"
        // are each capped to 7 characters and match once folded. A value shorter than the prefix
        // fails on length. A null prefix throws here before CompareFolded runs.
        return CompareFolded(value, prefix, prefix.Length);
    }

    private static bool CompareFolded(string first, string second, int maxLength)
    {
        // The same reference, including two nulls, is equal without scanning.
        if (object.ReferenceEquals(first, second))
        {
            return true;
        }
        if (first == null || second == null)
        {
            return false;
        }
        // Capping both lengths at maxLength is what turns the equality test into a prefix test.
        int firstLength = Math.Min(first.Length, maxLength);
        int secondLength = Math.Min(second.Length, maxLength);
        if (firstLength != secondLength)
        {
            return false;
        }
        int firstIndex = 0;
        int secondIndex = 0;
        // The two indices always move together, so the loop runs exactly firstLength times.
        while (firstIndex < firstLength && secondIndex < secondLength)
        {
            int firstChar = first[firstIndex];
            int secondChar = second[secondIndex];
            // The OR of both codes exceeds 127 only when at least one character is outside ASCII.
            if ((firstChar | secondChar) > 127)
            {
                if (firstChar != secondChar)
                {
                    // Characters are compared after sprḯ.ToUpperInvariant. If they still differ,
                    // the upper-case results are compared again after sprḯ.ToLowerInvariant.
                    firstChar = sprḯ.ToUpperInvariant((char)firstChar);
                    secondChar = sprḯ.ToUpperInvariant((char)secondChar);
                    if (firstChar != secondChar)
                    {
                        firstChar = sprḯ.ToLowerInvariant((char)firstChar);
                        secondChar = sprḯ.ToLowerInvariant((char)secondChar);
                        if (firstChar != secondChar)
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                // Only a to z (97 to 122) is folded, by clearing bit 32. For example, 'q' (113)
                // becomes 81, which is 'Q'. Other ASCII characters such as '@' and '`' are
                // compared unchanged.
                if (firstChar >= 97 && firstChar <= 122)
                {
                    firstChar ^= 32;
                }
                if (secondChar >= 97 && secondChar <= 122)
                {
                    secondChar ^= 32;
                }
                if (firstChar != secondChar)
                {
                    return false;
                }
            }
            firstIndex++;
            secondIndex++;
        }
        return true;
    }

    /// <summary>
    /// StringSort treats hyphens and apostrophes as ordinary symbols instead of the reduced weight
    /// they get under the default word sort. The result depends on the current culture.
    /// </summary>
    public static int CompareCulture(string first, string second)
    {
        CompareInfo compareInfo = CultureInfo.CurrentCulture.CompareInfo;
        return compareInfo.Compare(first, second, CompareOptions.StringSort);
    }

    /// <summary>
    /// Valid indices run from 0 to value.Length inclusive, and an index equal to the length
    /// appends. Null arguments throw NullReferenceException rather than ArgumentNullException.
    /// </summary>
    public static string InsertAt(string value, string insertion, int index)
    {
        if (value == null)
        {
            throw new NullReferenceException(PdfNamedAction.b("", 3));
        }
        if (insertion == null)
        {
            throw new NullReferenceException(PdfNamedAction.b("", 3));
        }
        if (index < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 3));
        }
        if (index > value.Length)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 3));
        }
        return value.Insert(index, insertion);
    }

    /// <summary>
    /// startIndex must lie in 0..value.Length, count must not be negative, and the range must end
    /// within the string. For example, "abcdef" with 2 and 3 gives "abf", while 4 and 3 throws
    /// because 7 exceeds 6.
    /// </summary>
    public static string RemoveRange(string value, int startIndex, int count)
    {
        if (value == null)
        {
            throw new NullReferenceException(PdfNamedAction.b("", 18));
        }
        if (startIndex < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
        }
        if (startIndex > value.Length)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
        }
        if (startIndex + count > value.Length)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
        }
        return value.Remove(startIndex, count);
    }
}
