/// <summary>
/// Orders strings while ignoring case, through a single shared Instance built in the static
/// constructor. Pairs of ASCII characters are compared after a–z are folded to upper case. Pairs
/// that include a character above 127 are compared after CharCaseConverter maps them to upper case
/// and then to lower case. The first pair that still differs decides the result; otherwise the
/// shorter string sorts first.
/// </summary>
internal class CaseInsensitiveComparer : System.Collections.IComparer
{
    public static readonly System.Collections.IComparer Instance;

    private CaseInsensitiveComparer()
    {
    }

    public int Compare(object x, object y)
    {
        // Reference equality returns 0 before any cast, and this includes the case where both
        // arguments are null.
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
        
        // Non-null arguments must be strings; any other type makes these casts throw
        // InvalidCastException.
        var text1 = (string)x;
        var text2 = (string)y;
        var length1 = text1.Length;
        var length2 = text2.Length;
        var index1 = 0;
        var index2 = 0;

        while ((index1 != length1) && (index2 != length2))
        {
            var charWithCase1 = text1[index1];
            var charWithCase2 = text2[index2];

            // The OR exceeds 127 only when at least one of the two characters lies outside ASCII.
            if ((charWithCase1 | charWithCase2) > 127)
            {
                if (charWithCase1 != charWithCase2)
                {
                    var char1 = CharCaseConverter.ToUpperInvariant(charWithCase1);
                    var char2 = CharCaseConverter.ToUpperInvariant(charWithCase2);

                    if (char1 != char2)
                    {
                        var lower1 = CharCaseConverter.ToLowerInvariant(char1);
                        var lower2 = CharCaseConverter.ToLowerInvariant(char2);

                        if (lower1 != lower2)
                        {
                            return lower1 - lower2;
                        }
                    }
                }
            }
            else
            {
                // One unsigned comparison tests for 'a' through 'z', and flipping bit 0x20 makes
                // the letter upper case: "abc" against "ABD" compares 'C' (0x43) with 'D' (0x44)
                // and returns -1.
                if ((uint)(charWithCase1 - 0x61) <= 0x19)
                {
                    charWithCase1 ^= (char)0x20;
                }

                if ((uint)(charWithCase2 - 0x61) <= 0x19)
                {
                    charWithCase2 ^= (char)0x20;
                }

                if (charWithCase1 != charWithCase2)
                {
                    return charWithCase1 - charWithCase2;
                }
            }
            
            index1++;
            index2++;
        }

        // Every compared character matched, so a prefix sorts first: "ab" against "abc" returns 2
        // - 3 = -1.
        return length1 - length2;
    }
    
    static CaseInsensitiveComparer()
    {
        Instance = new CaseInsensitiveComparer();
    }
}
