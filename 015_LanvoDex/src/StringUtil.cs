/*
 * Collects static string helpers for equality tests, culture-aware ordering and checked insertion
 * or removal. The two case-insensitive equality methods share one core loop that caps the compared
 * length. The whole-string form passes int.MaxValue as the cap, and the prefix form passes the
 * second string's length. The insert and remove helpers check their arguments before calling the
 * framework methods.
 */
using System;
using System.Globalization;

/// <summary>String comparison and editing helpers.</summary>
internal class StringUtil
{
    /// <summary>
    /// The private constructor keeps the class from being instantiated outside itself.
    /// </summary>
    private StringUtil()
    {
    }

    /// <summary>Compares two substrings for equality.</summary>
    public static bool EqualsRange(string first, int firstIndex, string second, int secondIndex, int length)
    {
        // Compares at most length characters from each start index under the current culture.
        return string.Compare(first, firstIndex, second, secondIndex, length) == 0;
    }

    /// <summary>Compares two strings ignoring case.</summary>
    public static bool EqualsIgnoreCase(string first, string second)
    {
        // Uses the current culture's case rules, unlike the ASCII fast path in the core loop
        // below.
        return string.Compare(first, second, true) == 0;
    }

    /// <summary>Compares two whole strings ignoring case.</summary>
    public static bool EqualsIgnoreCaseAll(string first, string second)
    {
        return EqualsIgnoreCaseCore(first, second, int.MaxValue);
    }

    /// <summary>Compares the start of the first string with the second string ignoring case.</summary>
    public static bool EqualsAsciiIgnoreCase(string first, string second)
    {
        // Example: first "Content-Type" and second "CONTENT" both cap at 7, so only "Content" is
        // compared and the result is true. A first string shorter than the second fails the length
        // test.
        return EqualsIgnoreCaseCore(first, second, second.Length);
    }

    private static bool EqualsIgnoreCaseCore(string first, string second, int length)
    {
        // The same reference, including both null, is equal without further checks.
        if (object.ReferenceEquals(first, second))
        {
            return true;
        }

        if (first == null || second == null)
        {
            return false;
        }

        int firstLength = Math.Min(first.Length, length);
        int secondLength = Math.Min(second.Length, length);
        // After capping, unequal lengths mean the strings cannot match, so no characters are
        // compared.
        if (firstLength != secondLength)
        {
            return false;
        }

        int i = 0;
        int j = 0;
        while (i < firstLength && j < secondLength)
        {
            int firstChar = first[i];
            int secondChar = second[j];

            // The OR exceeds 127 when either char lies outside ASCII. Such pairs go through the
            // helper's upper-case mapping and then its lower-case mapping, while pure ASCII pairs
            // take the fast path.
            if ((firstChar | secondChar) > 127)
            {
                if (firstChar != secondChar)
                {
                    firstChar = CharCaseHelper.ToUpperInvariant((char)firstChar);
                    secondChar = CharCaseHelper.ToUpperInvariant((char)secondChar);
                    if (firstChar != secondChar)
                    {
                        firstChar = CharCaseHelper.ToLowerInvariant((char)firstChar);
                        secondChar = CharCaseHelper.ToLowerInvariant((char)secondChar);
                        if (firstChar != secondChar)
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                // ASCII 'a'..'z' (97..122) become upper case by clearing bit 32. For example, 'b'
                // is 98, and 98 ^ 32 = 66, which is 'B'.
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

            i++;
            j++;
        }

        return true;
    }

    /// <summary>Compares two strings using the current culture.</summary>
    public static int CompareCulture(string first, string second)
    {
        CompareInfo compareInfo = CultureInfo.CurrentCulture.CompareInfo;
        // StringSort places hyphens and apostrophes before alphanumeric characters instead of
        // giving them little weight. The result is negative, zero or positive.
        return compareInfo.Compare(first, second, CompareOptions.StringSort);
    }

    /// <summary>Inserts a string at the given position.</summary>
    public static string InsertAt(string text, string value, int index)
    {
        if (text == null)
        {
            throw new NullReferenceException("");
        }

        if (value == null)
        {
            throw new NullReferenceException("");
        }

        // The index may equal text.Length, which appends. For example, InsertAt("abc", "X", 3)
        // gives "abcX".
        if (index < 0 || index > text.Length)
        {
            throw new ArgumentOutOfRangeException("");
        }

        return text.Insert(index, value);
    }

    /// <summary>Removes a range of characters.</summary>
    public static string RemoveRange(string text, int startIndex, int count)
    {
        if (text == null)
        {
            throw new NullReferenceException("");
        }

        if (startIndex < 0 || startIndex > text.Length)
        {
            throw new ArgumentOutOfRangeException("");
        }

        // When startIndex equals text.Length, only a count of 0 passes. For example,
        // RemoveRange("abcdef", 2, 3) removes "cde" and gives "abf".
        if (count < 0 || startIndex + count > text.Length)
        {
            throw new ArgumentOutOfRangeException("");
        }

        return text.Remove(startIndex, count);
    }
}
