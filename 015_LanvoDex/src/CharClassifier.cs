internal partial class CharClassifier
{
    /// <summary>
    /// Standard Unicode Hangul constants: BlockCount is VowelCount * TrailingCount (21 * 28 = 588)
    /// and SyllableCount is LeadingCount * BlockCount (19 * 588 = 11172).
    /// </summary>
    private const int SyllableBase = 44032;
    private const int LeadingBase = 4352;
    private const int VowelBase = 4449;
    private const int TrailingBase = 4519;
    private const int LeadingCount = 19;
    private const int VowelCount = 21;
    private const int TrailingCount = 28;
    private const int BlockCount = 588;
    private const int SyllableCount = 11172;

    /// <summary>
    /// Two-level table: a character's high byte picks a page through CombiningClassPageMap, and its
    /// low byte picks the slot in that page.
    /// </summary>
    private static readonly uint[][] CombiningClassPages;

    /// <summary>
    /// An entry that reads as -1 after the int cast marks a page with no stored classes.
    /// </summary>
    private static readonly uint[] CombiningClassPageMap;

    private static readonly uint[][] CompositionIndexPages;

    private static readonly uint[] CompositionPageMap;

    /// <summary>
    /// Each entry is a pair of {partner character, composed character}, indexed by composition
    /// index minus SingleFirstStart.
    /// </summary>
    private static readonly ushort[][] SingleFirsts;

    private static readonly ushort[][] SingleSeconds;

    /// <summary>
    /// Rows are indexed by a first character's composition index, and columns by a second
    /// character's index minus SecondStart.
    /// </summary>
    private static readonly ushort[][] CompositionPairs;

    private static readonly ushort SingleFirstStart;

    private static readonly ushort SingleSecondStart;

    private static readonly ushort SecondStart;

    private static readonly string[] Decompositions;

    /// <summary>
    /// Flat pairs of {code unit, index into Decompositions}, searched by code unit, so the pairs
    /// must be in ascending code order.
    /// </summary>
    private static readonly int[] DecompositionIndex;

    // Constructor.
    public CharClassifier()
    {
    }

    // Methods.
    private static int FindDecompositionIndex(char ch)
    {
        int num, chr;
        int lchr, rchr;

        lchr = 0;
        // The upper bound is the pair count, not the array length, because each entry takes two
        // slots.
        rchr = DecompositionIndex.Length / 2;

        for (;;)
        {
            // Search for the middle unicode value index.
            num = (lchr + rchr) / 2;

            // Convert the index into a array index.
            chr = (char)DecompositionIndex[num * 2];

            // Equality is tested before the stop check, so the last remaining candidate is still
            // compared. With 4 pairs and a key above them all, num goes 2, then 3, compares pair
            // 3, and then returns -1.
            if (ch == chr)
            {
                return DecompositionIndex[num * 2 + 1];
            }

            if (num == lchr)
            {
                return -1;
            }

            if (ch > chr)
            {
                // Restrict the search to the right.
                lchr = num;
            }
            else
            {
                // Restrict the search to the left.
                rchr = num;
            }
        }
    }

    /// <summary>
    /// A character without an entry decomposes to itself, so the result is never empty.
    /// </summary>
    internal static string GetDecomposition(char ch)
    {
	    string _s;
        int _i;
        _i = FindDecompositionIndex(ch);
        
        if (_i == -1)
        {
            _s = ch.ToString();
        }
	    else
        {
         	_s = Decompositions[_i];
        }
	
        return _s;
    }

    internal static int GetCombiningClass(char ch)
    {
        int page;
        int offset;
        int pageIndex;

        // For example, U+0301 gives page 3 and offset 1.
        page = (int)ch >> 8;
        offset = (int)ch & 0xFF;
        pageIndex = (int)CombiningClassPageMap[page];
	
        if (pageIndex > -1)
        {
            return (int)CombiningClassPages[pageIndex][offset];
        }
        else
        {
            // Unmapped pages have class 0.
            return (int)0;
        }
    }

    private static int GetCompositionIndex(char ch)
    {
        int j;
        j = -1; // Set as unicode not found.

        // The map may cover fewer than 256 pages, so high bytes beyond it have no index.
        if ((int)ch >> 8 < CompositionPageMap.Length)
        {
            if ((j = (int)CompositionPageMap[(int)ch >> 8]) != -1)
            {
                return (int)CompositionIndexPages[j][(int)ch & 0xFF]; 
            }
        }

        return -1;
    }

    internal static int ComposePair(char first, char second)
    {
        int num;
        int j, k;
        ushort[] row;
        char chr;

        num = -1; // Set as none.
        j = GetCompositionIndex(first);
        k = GetCompositionIndex(second);

        // Lookups run in a fixed order: a first character with a single partner, then a second
        // character with a single partner, and finally the pair table.
        if (j >= SingleFirstStart)
        {
            if (j < SingleSecondStart)
            {
                if (second == SingleFirsts[j - SingleFirstStart][0])
                {
                    num = SingleFirsts[j - SingleFirstStart][1];
                }
            }
        }

        if (num == -1)
        {
            if (k >= SingleSecondStart)
            {
                if (first == SingleSeconds[k - SingleSecondStart][0])
                {
                    num = SingleSeconds[k - SingleSecondStart][1];
                }
            }
        }

        if (num == -1)
        {
            if (j >= 0)
            {
                if (j < SecondStart)
                {
                    if (k >= SecondStart)
                    {
                        if (k < SingleFirstStart)
                        {
                            row = CompositionPairs[j];
                            // Rows can be shorter than the column range. A missing column or a
                            // zero cell means that the pair does not compose, and the result stays
                            // -1.
                            if (k - SecondStart < row.Length)
                            {
                                chr = (char)row[k - SecondStart];
                                num = chr == 0 ? -1 : chr;
                            }
                        }
                    }
                }
            }
        }
	
        return num;
    }

    internal static int ComposeHangul(char first, char second)
    {
        int lIndex, vIndex, sIndex, tIndex;

        // Leading plus vowel: 4353 and 4450 give lIndex 1 and vIndex 1, so the result is 44032 +
        // (1 * 21 + 1) * 28 = 44648.
        if ((lIndex = first - LeadingBase) >= 0)
        {
            if (lIndex < LeadingCount)
            {
                if ((vIndex = second - VowelBase) >= 0)
                {
                    if (vIndex < VowelCount)
                    {
                        return SyllableBase 
                        + ((lIndex * VowelCount + vIndex) 
                        * TrailingCount);
                    }
                }
            }
        }

        if ((sIndex = first - SyllableBase) >= 0)
        {
            if (sIndex < SyllableCount)
            {
                // Only a syllable with no trailing consonant yet (sIndex a multiple of 28) can
                // take one. tIndex must be above 0 because TrailingBase itself is no consonant.
                // For example, 44032 and 4520 give 44033.
                if (sIndex % TrailingCount == 0)
                {
                    if ((tIndex = second - TrailingBase) > 0)
                    {
                        if (tIndex < TrailingCount)
                        {
                            return first + tIndex;
                        }
                    }
                }
            }
        }

        return -1;
    }

    internal static string DecomposeHangul(char ch)
    {
        System.Text.StringBuilder builder;
        int _lhv;
        int lindex, vindex, tindex;

        builder = new System.Text.StringBuilder();

        if ((lindex = ch - SyllableBase) >= 0)
        {
            if (lindex < SyllableCount)
            {
                // For example, 44033 gives lindex 1, which yields leading 4352, vowel 4449 + (1 %
                // 588) / 28 = 4449 and trailing 4519 + 1 = 4520.
                _lhv = LeadingBase + (lindex / BlockCount);
                vindex = VowelBase + (lindex % BlockCount / TrailingCount);
                tindex = TrailingBase + (lindex % TrailingCount);
                builder.Append((char)_lhv);
                builder.Append((char)vindex);

                // A trailing value equal to TrailingBase means that the syllable has no trailing
                // consonant, so only two characters are emitted.
                if (tindex != 4519)
                {
                    builder.Append((char)tindex);
                }
               
                return builder.ToString();
            }
        }

        return ch.ToString();
    }

    internal static bool IsHangulSyllable(char ch)
    {
        // 55215 is SyllableBase + SyllableCount - 1, the last precomposed syllable.
        return (ch >= 44032) && (ch <= 55215);
    }
}
