/*
 * Case-insensitive comparer for strings passed as objects, shared through the single INSTANCE
 * created by the static constructor. Characters are compared in pairs: ASCII letters are folded by
 * flipping the case bit, and other characters go through CharHelper's upper- then lower-case
 * mapping. The first differing pair decides the result, or else the length difference does.
 */
using System;
using System.Collections.Generic;
using System.Collections;

internal class StringCompare : IComparer
{
    public static readonly IComparer INSTANCE;

    private StringCompare()
    {

    }

    public int Compare(object obj0, object obj1)
    {
        // The same reference, including two nulls, is equal, and null sorts before any string; a
        // non-string argument fails at the casts below.
        if (obj0 == obj1)
        {
            return 0;
        }
        if (obj0 == null)
        {
            return -1;
        }
        if (obj1 == null)
        {
            return 1;
        }
        string str0 = (string)obj0;
        string str1 = (string)obj1;
        int len0 = str0.Length;
        int len1 = str1.Length;
        int index0 = 0;
        int index1 = 0;
        while (index0 < len0 && index1 < len1)
        {
            int char0 = str0[index0];
            int char1 = str1[index1];
            // The OR exceeds 127 exactly when either code is outside ASCII, which sends the pair
            // through CharHelper instead of the bit flip.
            if ((char0 | char1) > 127)
            {
                if (char0 != char1)
                {
                    // Upper-casing is tried first and lower-casing second, so a pair that matches
                    // under either mapping counts as equal.
                    char0 = CharHelper.ToUpper((char)char0);
                    char1 = CharHelper.ToUpper((char)char1);
                    if (char0 != char1)
                    {
                        char0 = CharHelper.ToLower((char)char0);
                        char1 = CharHelper.ToLower((char)char1);
                        if (char0 != char1)
                        {
                            return char0 - char1;
                        }
                    }
                }
            }
            else
            {
                if (char0 >= 'a' && char0 <= 'z')
                {
                    // XOR with 0x20 makes a lower-case ASCII letter upper case, e.g. 'a' (97)
                    // becomes 'A' (65). Non-letters stay unchanged, so 'a' against '_' (95) gives
                    // 65 - 95, a negative result.
                    char0 ^= 0x0020;
                }
                if (char1 >= 'a' && char1 <= 'z')
                {
                    char1 ^= 0x0020;
                }
                if (char0 != char1)
                {
                    return char0 - char1;
                }
            }
            ++index0;
            ++index1;
        }
        // When one string is a case-insensitive prefix of the other, the shorter sorts first, e.g.
        // "ab" against "ABC" gives 2 - 3 = -1.
        return len0 - len1;
    }

    static StringCompare()
    {
        INSTANCE = new StringCompare();
    }
}
