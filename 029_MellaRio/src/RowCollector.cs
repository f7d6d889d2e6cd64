/*
 * Reorders the characters of text segments from logical to display order using resolved levels.
 * Each reorder call classifies a segment's text and drops its trailing whitespace. It then shapes
 * runs of characters from U+0590 through U+06FF in place, reverses index runs by level, and
 * mirrors characters that sit at odd levels. It emits one single-character segment per display
 * position. The fields m_cls and m_cs hold the current segment's levels and index permutation, so
 * SortSuffixes, PartitionIndices and MirrorBrackets must run only after a reorder call has filled
 * them.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

internal class RowCollector
{
    /// <summary>
    /// Resolved level for each character position, compacted alongside the characters during
    /// shaping; an odd value marks a position that gets reversed and mirrored.
    /// </summary>
    private byte[] m_cls;
    /// <summary>
    /// Index permutation that starts as identity; after SortSuffixes, entry k names the compacted
    /// character shown at display position k.
    /// </summary>
    private int[] m_cs;
    /// <summary>
    /// Maps a character code to its mirrored counterpart; keys and values are boxed ints, so
    /// lookups must cast the char to int first, as MirrorBrackets does.
    /// </summary>
    protected static Hashtable mirrorPairs;

    static RowCollector()
    {
        mirrorPairs = new Hashtable();
        // Each even-indexed entry is a key and the entry after it is its mirror; the array length
        // must stay even or the loop below reads past the end.
        int[] pairs = new int[]
        {
            40, 41, 41, 40, 60, 62, 62, 60, 91, 93, 93, 91, 123, 125, 125, 123, 171, 187, 187, 171,
            8249, 8250, 8250, 8249, 8261, 8262, 8262, 8261, 8317, 8318, 8318, 8317, 8333, 8334, 8334, 8333,
            8712, 8715, 8713, 8716, 8714, 8717, 8715, 8712, 8716, 8713, 8717, 8714,
            8725, 10741, 8764, 8765, 8765, 8764, 8771, 8909, 8786, 8787, 8787, 8786, 8788, 8789, 8789, 8788,
            8804, 8805, 8805, 8804, 8806, 8807, 8807, 8806, 8808, 8809, 8809, 8808, 8810, 8811, 8811, 8810,
            8814, 8815, 8815, 8814, 8816, 8817, 8817, 8816, 8818, 8819, 8819, 8818, 8820, 8821, 8821, 8820,
            8822, 8823, 8823, 8822, 8824, 8825, 8825, 8824, 8826, 8827, 8827, 8826, 8828, 8829, 8829, 8828,
            8830, 8831, 8831, 8830, 8832, 8833, 8833, 8832, 8834, 8835, 8835, 8834, 8836, 8837, 8837, 8836,
            8838, 8839, 8839, 8838, 8840, 8841, 8841, 8840, 8842, 8843, 8843, 8842, 8847, 8848, 8848, 8847,
            8849, 8850, 8850, 8849, 8856, 10680, 8866, 8867, 8867, 8866,
            8870, 10974, 8872, 10980, 8873, 10979, 8875, 10981,
            8880, 8881, 8881, 8880, 8882, 8883, 8883, 8882, 8884, 8885, 8885, 8884, 8886, 8887, 8887, 8886,
            8905, 8906, 8906, 8905, 8907, 8908, 8908, 8907, 8909, 8771, 8912, 8913, 8913, 8912,
            8918, 8919, 8919, 8918, 8920, 8921, 8921, 8920, 8922, 8923, 8923, 8922, 8924, 8925, 8925, 8924,
            8926, 8927, 8927, 8926, 8928, 8929, 8929, 8928, 8930, 8931, 8931, 8930, 8932, 8933, 8933, 8932,
            8934, 8935, 8935, 8934, 8936, 8937, 8937, 8936, 8938, 8939, 8939, 8938, 8940, 8941, 8941, 8940,
            8944, 8945, 8945, 8944, 8946, 8954, 8947, 8955, 8948, 8956, 8950, 8957, 8951, 8958,
            8954, 8946, 8955, 8947, 8956, 8948, 8957, 8950, 8958, 8951,
            8968, 8969, 8969, 8968, 8970, 8971, 8971, 8970, 9001, 9002, 9002, 9001,
            10088, 10089, 10089, 10088, 10090, 10091, 10091, 10090, 10092, 10093, 10093, 10092,
            10094, 10095, 10095, 10094, 10096, 10097, 10097, 10096, 10098, 10099, 10099, 10098,
            10100, 10101, 10101, 10100, 10197, 10198, 10198, 10197, 10205, 10206, 10206, 10205,
            10210, 10211, 10211, 10210, 10212, 10213, 10213, 10212, 10214, 10215, 10215, 10214,
            10216, 10217, 10217, 10216, 10218, 10219, 10219, 10218,
            10627, 10628, 10628, 10627, 10629, 10630, 10630, 10629, 10631, 10632, 10632, 10631,
            10633, 10634, 10634, 10633, 10635, 10636, 10636, 10635, 10637, 10640, 10638, 10639,
            10639, 10638, 10640, 10637, 10641, 10642, 10642, 10641, 10643, 10644, 10644, 10643,
            10645, 10646, 10646, 10645, 10647, 10648, 10648, 10647, 10680, 8856,
            10688, 10689, 10689, 10688, 10692, 10693, 10693, 10692, 10703, 10704, 10704, 10703,
            10705, 10706, 10706, 10705, 10708, 10709, 10709, 10708, 10712, 10713, 10713, 10712,
            10714, 10715, 10715, 10714, 10741, 8725, 10744, 10745, 10745, 10744, 10748, 10749, 10749, 10748,
            10795, 10796, 10796, 10795, 10797, 10798, 10798, 10797, 10804, 10805, 10805, 10804,
            10812, 10813, 10813, 10812, 10852, 10853, 10853, 10852, 10873, 10874, 10874, 10873,
            10877, 10878, 10878, 10877, 10879, 10880, 10880, 10879, 10881, 10882, 10882, 10881,
            10883, 10884, 10884, 10883, 10891, 10892, 10892, 10891, 10897, 10898, 10898, 10897,
            10899, 10900, 10900, 10899, 10901, 10902, 10902, 10901, 10903, 10904, 10904, 10903,
            10905, 10906, 10906, 10905, 10907, 10908, 10908, 10907, 10913, 10914, 10914, 10913,
            10918, 10919, 10919, 10918, 10920, 10921, 10921, 10920, 10922, 10923, 10923, 10922,
            10924, 10925, 10925, 10924, 10927, 10928, 10928, 10927, 10931, 10932, 10932, 10931,
            10939, 10940, 10940, 10939, 10941, 10942, 10942, 10941, 10943, 10944, 10944, 10943,
            10945, 10946, 10946, 10945, 10947, 10948, 10948, 10947, 10949, 10950, 10950, 10949,
            10957, 10958, 10958, 10957, 10959, 10960, 10960, 10959, 10961, 10962, 10962, 10961,
            10963, 10964, 10964, 10963, 10965, 10966, 10966, 10965,
            10974, 8870, 10979, 8873, 10980, 8872, 10981, 8875,
            10988, 10989, 10989, 10988, 10999, 11000, 11000, 10999, 11001, 11002, 11002, 11001,
            12296, 12297, 12297, 12296, 12298, 12299, 12299, 12298, 12300, 12301, 12301, 12300,
            12302, 12303, 12303, 12302, 12304, 12305, 12305, 12304, 12308, 12309, 12309, 12308,
            12310, 12311, 12311, 12310, 12312, 12313, 12313, 12312, 12314, 12315, 12315, 12314,
            65288, 65289, 65289, 65288, 65308, 65310, 65310, 65308, 65339, 65341, 65341, 65339,
            65371, 65373, 65373, 65371, 65375, 65376, 65376, 65375, 65378, 65379, 65379, 65378
        };
        for (int i = 0; i < pairs.Length; i += 2)
        {
            // The indexer overwrites, so a key listed twice would keep its later value.
            mirrorPairs[pairs[i]] = pairs[i + 1];
        }
    }

    /// <summary>
    /// Returns a new list of one-character segments in display order, each carrying the input's
    /// Owner; trailing chars at or below space are dropped, and an empty or all-whitespace text
    /// yields an empty list.
    /// </summary>
    internal ArrayList ReorderSegments(SplitSegment segment)
    {
        ArrayList result = new ArrayList();
        char[] chars = segment.Text.ToCharArray();
        CharClassifier classifier = new CharClassifier(chars, 0, segment.Text.Length, 0);
        // Both arrays are sized to the full text, though only the first length entries are filled
        // and sorted.
        m_cls = new byte[segment.Text.Length];
        m_cs = new int[segment.Text.Length];
        byte[] resolved = classifier.GetLevels();
        // FindLastNonWhitespace returns -1 for an empty or all-whitespace text, giving length 0 so
        // every loop below is skipped.
        int length = FindLastNonWhitespace(chars, 0, chars.Length - 1) + 1;
        for (int k = 0; k < length; k++)
        {
            m_cls[k] = resolved[k];
            m_cs[k] = k;
        }

        // Compacts in place: read scans the input and write marks where the next output char goes;
        // write falls behind read once a shaped run comes back shorter than its input.
        int read = 0;
        int write = 0;
        while (read < length)
        {
            char ch = chars[read];
            if (ch >= '\u0590' && ch <= '\u06FF')
            {
                int runStart = read;
                read++;
                // Extends the run over consecutive characters in the same range so the whole run
                // is shaped in one call.
                while (read < length && chars[read] >= '\u0590' && chars[read] <= '\u06FF')
                {
                    read++;
                }
                int runLength = read - runStart;
                // Shape reads the run at runStart and writes into the same array at write; the
                // returned count is taken as the number of output chars placed there, so a 5-char
                // run returning 4 leaves write one behind read.
                int shaped = FormatChecker.Shape(chars, runStart, runLength, chars, write, runLength, 0);
                // With no earlier shrinkage the levels are already in place, so only write
                // advances.
                if (runStart == write)
                {
                    write += shaped;
                }
                else
                {
                    // Otherwise the run's levels are shifted down to line up with the moved
                    // output; runStart is reused as the source cursor.
                    for (int k = 0; k < shaped; k++)
                    {
                        m_cls[write++] = m_cls[runStart++];
                    }
                }
            }
            else
            {
                // Copies only after an earlier shrink; until then read equals write and the char
                // already sits where it belongs.
                if (read != write)
                {
                    chars[write] = chars[read];
                    m_cls[write] = m_cls[read];
                }
                read++;
                write++;
            }
        }
        // From here on length counts compacted characters; m_cs is still identity over
        // 0..length-1, so no index remapping is needed.
        length = write;

        SortSuffixes(0, length - 1);
        // Reordering permutes only m_cs, so chars and m_cls stay in logical order and each char
        // can still be paired with its own level.
        MirrorBrackets(chars);
        for (int k = 0; k < length; k++)
        {
            SplitSegment piece = new SplitSegment();
            piece.Owner = segment.Owner;
            // m_cs[k] picks the logical index shown at display position k.
            piece.Text = chars[m_cs[k]].ToString();
            result.Add(piece);
        }
        return result;
    }

    /// <summary>
    /// Runs the ReorderSegments steps on each segment, gathers all pieces into one list, reverses
    /// it, and replaces the caller's list contents with it, so the argument is changed in place.
    /// </summary>
    internal void ReverseSegments(ArrayList segments)
    {
        ArrayList result = new ArrayList();
        for (int index = 0; index < segments.Count; index++)
        {
            SplitSegment segment = (SplitSegment)segments[index];
            char[] chars = segment.Text.ToCharArray();
            CharClassifier classifier = new CharClassifier(chars, 0, segment.Text.Length, 0);
            m_cls = new byte[segment.Text.Length];
            m_cs = new int[segment.Text.Length];
            byte[] resolved = classifier.GetLevels();
            int length = FindLastNonWhitespace(chars, 0, chars.Length - 1) + 1;
            for (int k = 0; k < length; k++)
            {
                m_cls[k] = resolved[k];
                m_cs[k] = k;
            }

            int read = 0;
            int write = 0;
            while (read < length)
            {
                char ch = chars[read];
                if (ch >= '\u0590' && ch <= '\u06FF')
                {
                    int runStart = read;
                    read++;
                    while (read < length && chars[read] >= '\u0590' && chars[read] <= '\u06FF')
                    {
                        read++;
                    }
                    int runLength = read - runStart;
                    int shaped = FormatChecker.Shape(chars, runStart, runLength, chars, write, runLength, 0);
                    if (runStart == write)
                    {
                        write += shaped;
                    }
                    else
                    {
                        for (int k = 0; k < shaped; k++)
                        {
                            m_cls[write++] = m_cls[runStart++];
                        }
                    }
                }
                else
                {
                    if (read != write)
                    {
                        chars[write] = chars[read];
                        m_cls[write] = m_cls[read];
                    }
                    read++;
                    write++;
                }
            }
            length = write;

            SortSuffixes(0, length - 1);
            MirrorBrackets(chars);
            for (int k = 0; k < length; k++)
            {
                SplitSegment piece = new SplitSegment();
                piece.Text = chars[m_cs[k]].ToString();
                piece.Owner = segment.Owner;
                result.Add(piece);
            }
        }
        // Reversing the combined list flips both the segment order and the characters within each,
        // e.g. pieces a,b from one segment and c from the next come out c,b,a.
        result.Reverse();
        segments.Clear();
        segments.AddRange(result);
    }

    /// <summary>
    /// Scans backward from end and returns the first index whose char is not whitespace, or start-1
    /// when the whole range is whitespace or end &lt; start.
    /// </summary>
    public int FindLastNonWhitespace(char[] chars, int start, int end)
    {
        int position = end;
        while (position >= start)
        {
            if (!IsWhitespace(chars[position]))
            {
                return position;
            }
            position--;
        }
        return position;
    }

    public static bool IsWhitespace(char ch)
    {
        // Every char up to and including the space counts, so control chars are whitespace but no
        // char above U+0020 is.
        return ch <= ' ';
    }

    /// <summary>
    /// Replaces each char at an odd level that has an entry in mirrorPairs; the loop spans the
    /// whole array, so m_cls must be at least as long as chars, which the reorder methods ensure by
    /// sizing both to the text.
    /// </summary>
    public void MirrorBrackets(char[] chars)
    {
        for (int i = 0; i < chars.Length; i++)
        {
            if ((m_cls[i] & 1) == 1 && mirrorPairs.Contains((int)chars[i]))
            {
                chars[i] = (char)(int)mirrorPairs[(int)chars[i]];
            }
        }
    }

    /// <summary>
    /// Reverses runs of m_cs between start and end inclusive: for each level from the highest down
    /// to the lowest odd level, every maximal run at that level or higher is reversed once.
    /// </summary>
    internal void SortSuffixes(int start, int end)
    {
        if (end < start)
        {
            return;
        }
        byte highest = m_cls[start];
        byte lowest = highest;
        byte andLevels = highest;
        byte orLevels = highest;
        // One pass gathers the max, min, and the AND and OR of all levels for the shortcuts below.
        for (int k = start + 1; k <= end; k++)
        {
            byte level = m_cls[k];
            if (level > highest)
            {
                highest = level;
            }
            else if (level < lowest)
            {
                lowest = level;
            }
            andLevels &= level;
            orLevels |= level;
        }

        // No level has its low bit set, so every level is even and the order stays as it is.
        if ((orLevels & 1) == 0)
        {
            return;
        }
        // Every level is odd, so the whole range is reversed in one call and the level loop is
        // skipped.
        if ((andLevels & 1) == 1)
        {
            PartitionIndices(start, end + 1);
            return;
        }

        // Rounds lowest up to odd; e.g. levels 0,1,1,2,2,1,0 give highest 2 and lowest 1, so
        // positions 3..4 are reversed first, then 1..5.
        lowest |= 1;
        for (; highest >= lowest; highest--)
        {
            int runStart = start;
            while (true)
            {
                while (runStart <= end && m_cls[runStart] < highest)
                {
                    runStart++;
                }
                if (runStart > end)
                {
                    break;
                }
                // runEnd is exclusive, stopping at the first position below highest or at end+1,
                // matching the exclusive end PartitionIndices expects.
                int runEnd = runStart + 1;
                while (runEnd <= end && m_cls[runEnd] >= highest)
                {
                    runEnd++;
                }
                PartitionIndices(runStart, runEnd);
                // Skipping runEnd is harmless because that position is below highest or past end.
                runStart = runEnd + 1;
            }
        }
    }

    /// <summary>
    /// Reverses m_cs from start up to but not including end by swapping inward from both ends; e.g.
    /// start 1, end 6 gives middle 3 and swaps 1 with 5 and 2 with 4, leaving 3 in place.
    /// </summary>
    internal void PartitionIndices(int start, int end)
    {
        int middle = (start + end) / 2;
        // Turns end into an inclusive index for the swaps.
        end--;
        while (start < middle)
        {
            int temp = m_cs[start];
            m_cs[start] = m_cs[end];
            m_cs[end] = temp;
            start++;
            end--;
        }
    }
}
