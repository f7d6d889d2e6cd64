/*
 * Compares strings by character without regard to case through the non-generic IComparer
 * interface, exposed as one shared Instance built by the static constructor. ASCII letters are
 * folded cheaply by bit flipping, other characters fall back to invariant-culture case mapping,
 * and length decides when one string is a prefix of the other.
 */
using System;

internal class IgnoreCaseStringComparer : System.Collections.IComparer
{
    public static readonly System.Collections.IComparer Instance;

    private IgnoreCaseStringComparer()
    {
    }

    /// <summary>
    /// The same reference, including two nulls, is equal, and null sorts first; an argument that is
    /// not a string throws InvalidCastException at the casts.
    /// </summary>
    public int Compare(object x, object y)
    {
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

        string stringX = (string)x;
        string stringY = (string)y;
        int xLength = stringX.Length;
        int yLength = stringY.Length;
        int lengthMin = 0;
        int i = 0;

        while (lengthMin < xLength && i < yLength)
        {
            char charX = stringX[lengthMin];
            char charY = stringY[i];
            // The OR of both chars is at most 0x7F only when both are ASCII.
            int xor = charX | charY;

            if (xor <= 0x7f)
            {
                if (charX >= 'a' && charX <= 'z')
                {
                    // Clearing bit 0x20 uppercases a-z; for example, 'a' (0x61) becomes 'A'
                    // (0x41).
                    charX ^= ' ';
                }

                if (charY >= 'a' && charY <= 'z')
                {
                    charY ^= ' ';
                }
            }
            else if (charX != charY)
            {
                // A differing non-ASCII pair is compared in uppercase first, then in lowercase if
                // the uppercase forms still differ, so the returned difference is between the
                // lowercase forms.
                charX = ToUpperInvariant(charX);
                charY = ToUpperInvariant(charY);

                if (charX != charY)
                {
                    charX = ToLowerInvariant(charX);
                    charY = ToLowerInvariant(charY);
                }
            }

            if (charX != charY)
            {
                return charX - charY;
            }

            lengthMin++;
            i++;
        }

        // All shared positions matched, so the shorter string sorts first; for example, "ab"
        // against "ABC" gives -1.
        return xLength - yLength;
    }

    private char ToUpperInvariant(char value1)
    {
        return char.ToUpper(value1, System.Globalization.CultureInfo.InvariantCulture);
    }

    private char ToLowerInvariant(char value1)
    {
        return char.ToLower(value1, System.Globalization.CultureInfo.InvariantCulture);
    }

    static IgnoreCaseStringComparer()
    {
        Instance = new IgnoreCaseStringComparer();
    }
}
