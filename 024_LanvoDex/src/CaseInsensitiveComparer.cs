/*
 * Orders two strings without regard to letter case, for use wherever a non-generic IComparer is
 * taken. Compare walks both strings one character at a time. Plain ASCII pairs are folded to upper
 * case inline. A pair with any code above 0x7f goes through the helper's upper-case mapping, then
 * its lower-case mapping. The first pair that still differs decides the result, or, if one string
 * runs out first, the length difference does. One shared instance is created in the static
 * constructor.
 */
using System;
using System.Collections.Generic;

class CaseInsensitiveComparer : System.Collections.IComparer
{
    public static readonly System.Collections.IComparer Instance;

    /// <summary>
    /// Initializes a new instance of the <see cref="CaseInsensitiveComparer"/> class.
    /// </summary>
    private CaseInsensitiveComparer()
    {
    }

    public int Compare(object x, object y)
    {
        // The same reference, both null included, is equal; after this check a null on either side
        // sorts before any string.
        if (x == y)
        {
            return 0;
        }

        if (x == null)
        {
            return -1;
        }

        if (y == null)
        {
            return 1;
        }

        string first = (string)x;
        string second = (string)y;
        int firstLength = first.Length;
        int secondLength = second.Length;
        int firstIndex = 0;
        int secondIndex = 0;
        while (true)
        {
            if (firstIndex >= firstLength)
            {
                break;
            }
            else if (secondIndex >= secondLength)
            {
                break;
            }

            int firstChar = first[firstIndex];
            int secondChar = second[secondIndex];
            // OR-ing the two codes exceeds 0x7f when either character is outside ASCII, so a mixed
            // pair such as 'a' against 'é' also takes the helper path.
            if ((firstChar | secondChar) > 0x7f)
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
                            return firstChar - secondChar;
                        }
                    }
                }
            }
            else
            {
                // Lower-case ASCII letters lose bit 0x20 and become upper case: 'a' (97) turns
                // into 'A' (65), so 'a' equals 'A', while '_' (95) sorts after both.
                if (firstChar >= 97 && firstChar <= 122)
                {
                    firstChar ^= 0x20;
                }
                if (secondChar >= 97 && secondChar <= 122)
                {
                    secondChar ^= 0x20;
                }
                if (firstChar != secondChar)
                {
                    return firstChar - secondChar;
                }
            }

            firstIndex++;
            secondIndex++;
        }
        // Reached only on a shared prefix: "abc" against "ABCD" returns 3 - 4 = -1.
        return firstLength - secondLength;
    }

    static CaseInsensitiveComparer()
    {
        Instance = new CaseInsensitiveComparer();
    }
}
