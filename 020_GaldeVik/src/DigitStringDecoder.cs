/*
 * Reads a digit count, then decodes digits from the bit stream three at a time, then any last pair
 * or single digit. It appends each digit to the shared result and returns 0, or returns -1 as soon
 * as a group's value is out of range.
 */
using System.Collections;
using System.Text;

/// <summary>
/// Decodes a numeric segment: groups of three digits in 10 bits,
/// a remaining pair in 7 bits and a single digit in 4 bits.
/// </summary>
internal class DigitStringDecoder : BaseHandler {
    internal override int Process(BitStreamReader stream, ref int index, ref StringBuilder result, int mode, int version, ref bool flag, ref ArrayList segments) {
        // The width of the count field depends on the version through StreamCodec.SelectCode.
        int count = stream.ReadBits(StreamCodec.SelectCode(1, version));
        while (count >= 3) {
            int triple = stream.ReadBits(10);
            // Ten bits can hold up to 1023, but only 0..999 name three digits; for example 527
            // appends 5, 2, 7.
            if (triple >= 1000) {
                return -1;
            }
            result.Append(DigitTable.Digits[triple / 100]);
            result.Append(DigitTable.Digits[triple / 10 % 10]);
            result.Append(DigitTable.Digits[triple % 10]);
            count -= 3;
        }

        if (count == 2) {
            int pair = stream.ReadBits(7);
            // Seven bits can hold up to 127, so values of 100 and above are rejected.
            if (pair >= 100) {
                return -1;
            }
            result.Append(DigitTable.Digits[pair / 10]);
            result.Append(DigitTable.Digits[pair % 10]);
        } else if (count == 1) {
            int single = stream.ReadBits(4);
            if (single >= 10) {
                return -1;
            }
            result.Append(DigitTable.Digits[single]);
        }
        return 0;
    }
}
