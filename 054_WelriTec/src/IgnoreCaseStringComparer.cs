/*
 * Compares strings ordinally while ignoring case, through one shared non-generic IComparer
 * instance. It compares characters pair by pair. When both characters are ASCII, a–z are folded to
 * upper case by subtracting 32. Other differing pairs are compared after invariant upper-casing
 * and, if they still differ, after invariant lower-casing. The first pair that still differs
 * decides the result by the difference of the character codes. If no pair differs, the shorter
 * string sorts first.
 */
using System.Globalization;
using System.Collections;
using System;

class IgnoreCaseStringComparer : IComparer
{
    public static readonly IComparer Instance = new IgnoreCaseStringComparer();

    private IgnoreCaseStringComparer()
    {
    }

    public int Compare(object x, object y)
    {
        // Equal references, including two nulls, compare as equal, and null sorts before any
        // string.
        if (x == y)
        {
            return 0;
        }
        else if (y == null)
        {
            return 1;
        }
        else if (x == null)
        {
            return -1;
        }

        // Any non-null argument that is not a string throws InvalidCastException here.
        string first = (string)x;
        string second = (string)y;
        int firstLength = first.Length;
        int secondLength = second.Length;
        int i = 0;
        int j = 0;

        while (i < firstLength && j < secondLength)
        {
            int left = first[i];
            int right = second[j];

            // This is true only when both characters are below 0x80. For example, 'a' (97) and 'B'
            // (66) become 65 and 66, so the result is -1.
            if (((left | right) & ~0x7F) == 0)
            {
                if (left >= 97 && left <= 122)
                {
                    left -= 32;
                }

                if (right >= 97 && right <= 122)
                {
                    right -= 32;
                }

                if (left != right)
                {
                    return left - right;
                }
            }
            else if (left != right)
            {
                left = ToUpperInvariant((char)left);
                right = ToUpperInvariant((char)right);

                if (left != right)
                {
                    left = ToLowerInvariant((char)left);
                    right = ToLowerInvariant((char)right);

                    if (left != right)
                    {
                        return left - right;
                    }
                }
            }

            ++i;
            ++j;
        }

        // For example, "ab" against "ABC" matches on two characters and returns 2 - 3 = -1.
        return firstLength - secondLength;
    }

    private char ToUpperInvariant(char value)
    {
        return char.ToUpper(value, CultureInfo.InvariantCulture);
    }

    private char ToLowerInvariant(char value)
    {
        return char.ToLower(value, CultureInfo.InvariantCulture);
    }
}
