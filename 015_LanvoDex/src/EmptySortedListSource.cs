/*
 * Provides one shared case-insensitive string comparer through Instance, which the static
 * constructor creates. Compare walks both strings position by position. It folds ASCII letters to
 * uppercase and passes non-ASCII pairs through two CharUtil mappings. When one string is a prefix
 * of the other, the shorter one sorts first.
 */
using System.Collections;

internal class EmptySortedListSource : IComparer
{
    public static readonly IComparer Instance;

    EmptySortedListSource()
    {
    }

    public int Compare(object vX, object vY)
    {
        // Reference-equal arguments, including two nulls, are equal. Otherwise null sorts before
        // any string.
        if (vX == vY)
        {
            return 0;
        }

        if (vX == null)
        {
            return -1;
        }

        if (vY == null)
        {
            return 1;
        }

        // Non-string arguments make these casts throw InvalidCastException.
        string vLeft = (string)vX;
        string vRight = (string)vY;
        int vLeftLength = vLeft.Length;
        int vRightLength = vRight.Length;
        int vLeftIndex = 0;
        int vRightIndex = 0;

        while (vLeftIndex < vLeftLength && vRightIndex < vRightLength)
        {
            int vLeftChar = vLeft[vLeftIndex];
            int vRightChar = vRight[vRightIndex];

            // The OR exceeds 127 when either character is outside ASCII, so such pairs take the
            // mapping path.
            if ((vLeftChar | vRightChar) > 127)
            {
                if (vLeftChar != vRightChar)
                {
                    vLeftChar = CharUtil.afcs((char)vLeftChar);
                    vRightChar = CharUtil.afcs((char)vRightChar);

                    if (vLeftChar != vRightChar)
                    {
                        vLeftChar = CharUtil.afct((char)vLeftChar);
                        vRightChar = CharUtil.afct((char)vRightChar);

                        if (vLeftChar != vRightChar)
                        {
                            return vLeftChar - vRightChar;
                        }
                    }
                }
            }
            else
            {
                if (vLeftChar >= 97 && vLeftChar <= 122)
                {
                    // XOR with 32 clears the lowercase bit, so 'a' (97) becomes 'A' (65) and
                    // compares equal to it.
                    vLeftChar ^= 32;
                }

                if (vRightChar >= 97 && vRightChar <= 122)
                {
                    vRightChar ^= 32;
                }

                if (vLeftChar != vRightChar)
                {
                    return vLeftChar - vRightChar;
                }
            }

            vLeftIndex++;
            vRightIndex++;
        }

        return vLeftLength - vRightLength;
    }

    static EmptySortedListSource()
    {
        Instance = new EmptySortedListSource();
    }
}
