/*
 * Reads a 65-bar, four-state barcode into digits and offers flood-fill helpers for grouping
 * pixels. The static constructor fills the 2-of-13 and 5-of-13 tables before any member runs, and
 * FindCodeword maps a 13-bit value to its index in those tables. ExpandPattern takes a 65-letter
 * bar string, can turn it end for end, and hands it to DecodeBars. DecodeBars uses BarMap to
 * gather bar states into ten 13-bit characters and turns each into a codeword. It then combines
 * the codewords in mixed radix and splits the number into a 20-digit tracking part and a routing
 * part of 0, 5, 9 or 11 digits, and IsValidCodeLength accepts exactly those totals. FillRegionUp
 * and FillRegionDown recursively collect connected pixels that an EdgeProber classes the same way,
 * marking pixels in a shared visited bit set and giving up on regions of more than 300 points.
 */
using System;
using System.Text;
using System.Drawing;

using GaldeVik.WebUI;

internal class BarCodeTables
{
    /// <summary>
    /// Holds the 78 thirteen-bit values with exactly two bits set. FindCodeword turns a match at
    /// index i into codeword 1287 + i, so codewords span 0 to 1364.
    /// </summary>
    private static int[] TwoOfThirteen;
    /// <summary>
    /// Holds the 1287 thirteen-bit values with exactly five bits set. A match at index i is
    /// codeword i.
    /// </summary>
    private static int[] FiveOfThirteen;
    /// <summary>
    /// Per-bar mapping read by DecodeBars. For bar i, entries i*5+1 and i*5+2 name the character
    /// letter and bit number fed by its descender, and entries i*5+3 and i*5+4 name those fed by
    /// its ascender. Each letter must fall in A to J, since it indexes ten characters, and each bit
    /// text must parse to 0 through 12.
    /// </summary>
    private static string[] BarMap = new string[]
    {
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),

        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),

        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),

        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),

        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),

        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),

        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),

        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),

        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),

        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),

        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),

        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),

        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
        BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12), BarCodeHtmlHelper.DecodeString("", 12),
    };

    /// <summary>
    /// Runs once before the class is first used, so both tables are complete before FindCodeword or
    /// DecodeBars reads them. Each length passed equals its array size, which is the count of
    /// 13-bit values with five or two bits set.
    /// </summary>
    static BarCodeTables()
    {
        TwoOfThirteen = new int[78];
        FiveOfThirteen = new int[1287];
        BuildNOf13Table(FiveOfThirteen, 5, 1287);
        BuildNOf13Table(TwoOfThirteen, 2, 78);
    }

    /// <summary>
    /// Fills table with every 13-bit value that has bitCount set bits. Each value and its
    /// bit-reversed partner are placed side by side from the front, while values that read the same
    /// reversed fill from the back. Returns true only when the two runs meet. For two bits, the six
    /// self-reversing values (bits b and 12 - b, b = 0..5) take slots 72 to 77, and 36 pairs take
    /// slots 0 to 71.
    /// </summary>
    private static bool BuildNOf13Table(int[] table, int bitCount, int length)
    {
        int lower = 0;
        int upper = length - 1;
        // 8192 is 2^13, so every 13-bit pattern is tried once, in ascending order.
        for (int value = 0; value < 8192; value++)
        {
            int count = 0;
            for (int bit = 0; bit < 13; bit++)
            {
                if ((value & 1 << bit) != 0)
                {
                    count++;
                }
            }
            if (count != bitCount)
            {
                continue;
            }
            // Reversing 16 bits and shifting right by 3 reverses just the low 13 bits. Value 3
            // (bits 0 and 1) gives 0xC000, then 6144 (bits 11 and 12).
            int reversed = ReverseBits16(value) >> 3;
            // A pair is stored only when reached at its smaller member. The larger member is
            // skipped here because it was already written beside its partner.
            if (reversed < value)
            {
                continue;
            }
            // Self-reversing values have no partner, so they go to the back, which keeps the front
            // in value/reverse pairs. The first pair is 3 at slot 0 and 6144 at slot 1.
            if (value == reversed)
            {
                table[upper] = value;
                upper--;
            }
            else
            {
                table[lower] = value;
                lower++;
                table[lower] = reversed;
                lower++;
            }
        }
        // Lower is exactly one past upper only when the front and back runs met with no gap and no
        // overlap.
        return lower == upper + 1;
    }

    /// <summary>
    /// Shifts in the value's lowest bit sixteen times, so bit k moves to bit 15 - k and any bits
    /// above 15 are dropped. For example, 1 becomes 32768.
    /// </summary>
    private static int ReverseBits16(int value)
    {
        int result = 0;
        for (int i = 0; i < 16; i++)
        {
            result <<= 1;
            result |= value & 1;
            value >>= 1;
        }
        return result;
    }

    /// <summary>
    /// Turns a 65-letter bar string into the decoded digit string, and returns null for any other
    /// length. If decoding throws, the catch leaves bars holding the letter string (reversed if
    /// asked), so the caller receives that text instead of digits.
    /// </summary>
    internal static string ExpandPattern(string pattern, bool reversed)
    {
        if (pattern.Length != 65)
        {
            return null;
        }
        string bars = pattern;
        // Reverses the bar order and swaps ascender-only (A) with descender-only (D). This matches
        // reading the symbol rotated half a turn. F, T and any other letter are copied unchanged.
        if (reversed)
        {
            StringBuilder builder = new StringBuilder(bars.Length);
            for (int i = bars.Length - 1; i >= 0; i--)
            {
                if (bars[i] == 'D')
                {
                    builder.Append('A');
                }
                else if (bars[i] == 'A')
                {
                    builder.Append('D');
                }
                else
                {
                    builder.Append(bars[i]);
                }
            }
            bars = builder.ToString();
        }
        try
        {
            // DecodeBars throws DecodeException on a bad letter or an unreadable codeword. Any
            // other exception it raises is swallowed by the same catch.
            bars = DecodeBars(bars);
        }
        catch (Exception)
        {
        }
        return bars;
    }

    internal static bool IsValidCodeLength(string code)
    {
        if (code == null)
        {
            return false;
        }
        return code.Length == 20 || code.Length == 25 || code.Length == 29 || code.Length == 31;
    }

    /// <summary>
    /// Scatters the bar states through BarMap into ten 13-bit characters and matches each one
    /// against the N-of-13 tables, directly or bit-inverted. It folds the ten codewords into one
    /// large number and splits that into tracking and routing digits. Every failure throws.
    /// </summary>
    private static string DecodeBars(string bars)
    {
        // Bar i contributes one bit through its ascender and one through its descender. A sets
        // only the ascender, D only the descender, F sets both and T sets neither.
        int[] ascenders = new int[65];
        int[] descenders = new int[65];
        for (int i = 0; i < 65; i++)
        {
            switch (bars[i])
            {
                case 'A':
                    ascenders[i] = 1;
                    descenders[i] = 0;
                    break;
                case 'D':
                    ascenders[i] = 0;
                    descenders[i] = 1;
                    break;
                case 'F':
                    ascenders[i] = 1;
                    descenders[i] = 1;
                    break;
                case 'T':
                    ascenders[i] = 0;
                    descenders[i] = 0;
                    break;
                // Any other letter aborts the decode, and ExpandPattern catches it.
                default:
                    throw new DecodeException();
            }
        }

        // Gives four strings per bar: the descender's target letter and bit, then the ascender's
        // target letter and bit.
        string[][] barMap = new string[65][];
        for (int i = 0; i < barMap.Length; i++)
        {
            barMap[i] = new string[]
            {
                BarMap[i * 5 + 1],
                BarMap[i * 5 + 2],
                BarMap[i * 5 + 3],
                BarMap[i * 5 + 4]
            };
        }

        // characterBars[c][b] records which bar feeds bit b of character c: -(i+1) for bar i's
        // descender and i+1 for its ascender. The +1 lets the sign mark bar 0 too. The map must
        // fill all 130 slots, because a slot left at 0 would index descenders[-1] and throw.
        int[][] characterBars = new int[10][];
        for (int i = 0; i < 10; i++)
        {
            characterBars[i] = new int[13];
        }
        for (int i = 0; i < barMap.Length; i++)
        {
            string[] entry = barMap[i];
            int character = entry[0][0] - 'A';
            int bit = int.Parse(entry[1]);
            characterBars[character][bit] = -(i + 1);
            character = entry[2][0] - 'A';
            bit = int.Parse(entry[3]);
            characterBars[character][bit] = i + 1;
        }

        string[] bitsText = new string[10];
        string[] invertedText = new string[10];
        int[] values = new int[10];
        int[] invertedValues = new int[10];
        int[] codewords = new int[10];
        int[] invertedCodewords = new int[10];
        // Each character's bits are prepended in bit order 0 to 12, so bit 12 ends up leftmost and
        // the base-2 parse gives a value whose bit b is the bar state referenced by
        // characterBars[i][b]. The inverted text flips every bit, since ~x & 1 maps 0 to 1 and 1
        // to 0.
        for (int i = 0; i < 10; i++)
        {
            int[] barRefs = characterBars[i];
            for (int j = 0; j < barRefs.Length; j++)
            {
                int barRef = barRefs[j];
                if (barRef > 0)
                {
                    bitsText[i] = string.Concat(ascenders[barRef - 1], bitsText[i]);
                    invertedText[i] = string.Concat(~ascenders[barRef - 1] & 1, invertedText[i]);
                }
                else
                {
                    bitsText[i] = string.Concat(descenders[-barRef - 1], bitsText[i]);
                    invertedText[i] = string.Concat(~descenders[-barRef - 1] & 1, invertedText[i]);
                }
            }
            values[i] = Convert.ToInt32(bitsText[i], 2);
            invertedValues[i] = Convert.ToInt32(invertedText[i], 2);
            // FindCodeword returns -1 when a pattern is in neither table.
            codewords[i] = FindCodeword(values[i]);
            invertedCodewords[i] = FindCodeword(invertedValues[i]);
        }

        int[] characters = new int[10];
        for (int i = 0; i < codewords.Length; i++)
        {
            int normal = codewords[i];
            int inverted = invertedCodewords[i];
            // Exactly one of the plain and inverted patterns must be a codeword. If neither or
            // both match, the character is rejected.
            if (normal == -1 && inverted == -1)
            {
                throw new DecodeException();
            }
            if (normal > -1 && inverted > -1)
            {
                throw new DecodeException();
            }
            characters[i] = normal <= -1 ? inverted : normal;
        }

        // A first character of 659 or more is reduced by 659, so 700 becomes 41.
        if (characters[0] >= 659)
        {
            characters[0] = characters[0] - 659;
        }
        // An even last character is halved, so 84 becomes 42. Odd values are kept.
        if (characters[9] % 2 == 0)
        {
            characters[9] = characters[9] / 2;
        }

        // Folds the codewords in mixed radix, starting from a decoded constant. The result is
        // value = ((...((start + c0)·1365 + c1)·1365 ... + c7)·1365 + c8)·636 + c9. The base 1365
        // is the 1287 five-bit codewords plus the 78 two-bit ones.
        BigNumber value = BigNumber.Parse(BarCodeHtmlHelper.DecodeString("", 15));
        for (int i = 0; i < 8; i++)
        {
            value = BigNumber.Add(value, BigNumber.FromValue(characters[i]));
            value = BigNumber.Multiply(value, BigNumber.FromValue(1365));
        }
        value = BigNumber.Add(value, BigNumber.FromValue(characters[8]));
        value = BigNumber.Multiply(value, BigNumber.FromValue(636));
        value = BigNumber.Add(value, BigNumber.FromValue(characters[9]));

        // Padding to 19 digits keeps at least one digit in front of the last 18 after the split.
        // Those last 18 digits become the tail of the tracking number.
        string digits = value.ToRadixString(10u);
        digits = digits.PadLeft(19, '0');
        string tracking = digits.Substring(digits.Length - 18, 18);
        digits = digits.Substring(0, digits.Length - 18);
        // The leading part's remainder mod 5 is prepended, then the next remainder mod 10, giving
        // 20 tracking characters. For a leading part of 123: 123 mod 5 = 3, 123 / 5 = 24, 24 mod
        // 10 = 4 and 24 / 10 = 2, so tracking starts "43" and 2 is left for routing.
        value = BigNumber.Parse(digits);
        tracking = string.Concat(BigNumber.Remainder(value, BigNumber.FromValue(5)), tracking);
        value = BigNumber.Divide(value, BigNumber.FromValue(5));
        tracking = string.Concat(BigNumber.Remainder(value, BigNumber.FromValue(10)), tracking);
        value = BigNumber.Divide(value, BigNumber.FromValue(10));

        // The leftover chooses the routing length by range. 0 gives none, up to 100000 gives 5
        // digits, up to 1000100000 gives 9, up to 101000100000 gives 11, and anything larger is
        // rejected.
        string routing = "";
        if (BigNumber.GreaterThan(value, BigNumber.FromValue(101000100000L)))
        {
            throw new DecodeException();
        }
        if (BigNumber.GreaterThan(value, BigNumber.FromValue(1000100000L)))
        {
            // Subtracts 1000100001 in all, so 1000100001 becomes 0 and 101000100000 becomes
            // 99999999999. The result is then left-padded with the decoded fill string to at least
            // 11 characters.
            value = BigNumber.Subtract(BigNumber.Subtract(BigNumber.Subtract(value, BigNumber.FromValue(1000000000)), BigNumber.FromValue(100000)), BigNumber.FromValue(1));
            routing = value.ToString();
            while (routing.Length < 11)
            {
                routing = BarCodeHtmlHelper.DecodeString("", 15) + routing;
            }
        }
        else if (BigNumber.GreaterThan(value, BigNumber.FromValue(100000L)))
        {
            // Subtracts 100001, so 100001 becomes 0 and 1000100000 becomes 999999999. The result
            // is padded to at least 9 characters.
            value = BigNumber.Subtract(BigNumber.Subtract(value, BigNumber.FromValue(100000)), BigNumber.FromValue(1));
            routing = value.ToString();
            while (routing.Length < 9)
            {
                routing = BarCodeHtmlHelper.DecodeString("", 15) + routing;
            }
        }
        else if (BigNumber.GreaterThan(value, BigNumber.FromValue(0)))
        {
            // Subtracts 1, so 1 becomes 0 and 100000 becomes 99999, covering the 5-digit range
            // exactly.
            value = BigNumber.Subtract(value, BigNumber.FromValue(1));
            routing = value.ToString();
            while (routing.Length < 5)
            {
                routing = BarCodeHtmlHelper.DecodeString("", 15) + routing;
            }
        }
        // When the leftover is 0, no branch runs and only the 20 tracking characters are returned.
        return tracking + routing;
    }

    /// <summary>
    /// Tests the point only against the rectangle's width and height and treats its origin as 0,0.
    /// bounds.X and bounds.Y are not used.
    /// </summary>
    private static bool IsInside(Point point, Rectangle bounds)
    {
        return point.X >= 0 && point.Y >= 0 && point.X < bounds.Width && point.Y < bounds.Height;
    }

    /// <summary>
    /// Depth-first fill that grows region from point through the three pixels above it and the two
    /// beside it. It adds each unvisited in-bounds pixel whose IsBelowLimit result equals target.
    /// Once more than 300 points are collected the region is cleared, and every caller frame sees
    /// the empty region and stops, so an oversized region comes back empty.
    /// </summary>
    internal static void FillRegionUp(Point point, PointList region, int threshold, bool target, BinaryImage image, BitSet visited, EdgeProber prober)
    {
        // This check runs before any other work, so it is the call made after the 301st add that
        // clears the region.
        if (region.Count > 300)
        {
            region.Clear();
            return;
        }
        if (!IsInside(point, image.GetBounds()))
        {
            return;
        }
        Point[] neighbours = new Point[]
        {
            new Point(point.X - 1, point.Y - 1),
            new Point(point.X, point.Y - 1),
            new Point(point.X + 1, point.Y - 1),
            new Point(point.X - 1, point.Y),
            new Point(point.X + 1, point.Y)
        };
        foreach (Point neighbour in neighbours)
        {
            if (!IsInside(neighbour, image.GetBounds()))
            {
                continue;
            }
            Rectangle bounds = image.GetBounds();
            // Row-major pixel index, so visited must hold at least width × height bits.
            int index = bounds.Width * neighbour.Y + neighbour.X;
            if (visited.GetBit(index))
            {
                continue;
            }
            // Marked before the threshold test, so a rejected pixel is not probed again in the
            // same search.
            visited.SetBit(index, true);
            if (prober.IsBelowLimit(neighbour.X, neighbour.Y, threshold, image) != target)
            {
                continue;
            }
            region.Add(neighbour);
            FillRegionUp(neighbour, region, threshold, target, image, visited, prober);
            // A point was just added, so Count is 0 here only if a deeper call cleared the region.
            // Returning at once unwinds the abort.
            if (region.Count == 0)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Same fill as FillRegionUp, but only the three pixels in the row below are tried. Every added
    /// point is one row lower than the point that reached it, and the region never grows sideways
    /// within a row.
    /// </summary>
    internal static void FillRegionDown(Point point, PointList region, int threshold, bool target, BinaryImage image, BitSet visited, EdgeProber prober)
    {
        if (region.Count > 300)
        {
            region.Clear();
            return;
        }
        if (!IsInside(point, image.GetBounds()))
        {
            return;
        }
        Point[] neighbours = new Point[]
        {
            new Point(point.X - 1, point.Y + 1),
            new Point(point.X, point.Y + 1),
            new Point(point.X + 1, point.Y + 1)
        };
        foreach (Point neighbour in neighbours)
        {
            if (!IsInside(neighbour, image.GetBounds()))
            {
                continue;
            }
            Rectangle bounds = image.GetBounds();
            int index = bounds.Width * neighbour.Y + neighbour.X;
            if (visited.GetBit(index))
            {
                continue;
            }
            visited.SetBit(index, true);
            if (prober.IsBelowLimit(neighbour.X, neighbour.Y, threshold, image) != target)
            {
                continue;
            }
            region.Add(neighbour);
            FillRegionDown(neighbour, region, threshold, target, image, visited, prober);
            // Count can only be 0 here after a deeper call cleared the oversized region, so the
            // abort propagates upward.
            if (region.Count == 0)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Searches the two-bit table first and returns 1287 + index, then the five-bit table and
    /// returns the index, and otherwise returns -1. The tables share no values, so the order only
    /// sets the numbering. For example, 31 (bits 0 to 4) sits at five-bit slot 0 and gives codeword
    /// 0, while 3 gives 1287.
    /// </summary>
    private static int FindCodeword(int value)
    {
        for (int i = 0; i < TwoOfThirteen.Length; i++)
        {
            if (value == TwoOfThirteen[i])
            {
                return 1287 + i;
            }
        }
        for (int i = 0; i < FiveOfThirteen.Length; i++)
        {
            if (value == FiveOfThirteen[i])
            {
                return i;
            }
        }
        return -1;
    }
}
