/*
 * Compares strings case-insensitively, one character at a time, through a single shared instance
 * that fits any non-generic IComparer slot. ASCII pairs are folded by clearing the lowercase bit.
 * Pairs with a non-ASCII character are compared after invariant upper-casing and then
 * lower-casing. Nulls sort first, and if one string is a prefix of the other, length decides.
 */
using System.Globalization;

internal class IgnoreCaseComparer : System.Collections.IComparer {

    public static readonly System.Collections.IComparer Instance =
        new IgnoreCaseComparer();

    private IgnoreCaseComparer() {

    }

    public int Compare(object x, object y) {

        if (x == y) {

            return 0;
        }
        if (x == null) {

            return -1;
        }
        if (y == null) {

            return 1;
        }

        // Non-null arguments must be strings, because any other type throws InvalidCastException
        // here.
        string text1 = (string)x;

        string text2 = (string)y;

        int length1 = text1.Length;

        int length2 = text2.Length;

        int index1 = 0;

        int index2 = 0;

        while (index1 < length1 && index2 < length2) {

            int ch1 = text1[index1];

            int ch2 = text2[index2];

            // The OR of both codes exceeds 127 exactly when at least one character is outside
            // ASCII.
            if ((ch1 | ch2) > 127) {

                if (ch1 != ch2) {

                    ch1 = char.ToUpper(
                        (char)ch1, CultureInfo.InvariantCulture);

                    ch2 = char.ToUpper(
                        (char)ch2, CultureInfo.InvariantCulture);

                    if (ch1 != ch2) {

                        ch1 = char.ToLower(
                            (char)ch1, CultureInfo.InvariantCulture);

                        ch2 = char.ToLower(
                            (char)ch2, CultureInfo.InvariantCulture);

                        if (ch1 != ch2) {

                            return ch1 - ch2;
                        }
                    }
                }
            }
            else {

                if (ch1 >= 97 && ch1 <= 122) {

                    // Flipping bit 32 maps a-z to A-Z. For example, 'b' (98) becomes 'B' (66).
                    ch1 ^= 32;
                }
                if (ch2 >= 97 && ch2 <= 122) {

                    ch2 ^= 32;
                }
                if (ch1 != ch2) {

                    return ch1 - ch2;
                }
            }

            ++index1;

            ++index2;
        }

        // When one string is a prefix of the other, the shorter sorts first: "ab" against "abc"
        // gives -1.
        return length1 - length2;
    }
}
