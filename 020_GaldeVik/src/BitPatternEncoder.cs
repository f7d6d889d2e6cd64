/*
 * Turns a digit string into one bit array by appending, for each character, a copy of the bit
 * pattern the subclass gives for that digit's value, so the output length is the sum of the
 * pattern lengths.
 */
using System.Collections;

/// <summary>
/// Builds a bar pattern by joining the bit pattern of each digit.
/// </summary>
internal abstract class BitPatternEncoder : PatternEncoderBase {
    protected abstract BitArray GetPattern(int digit);

    public virtual BitArray Encode(string text) {
        BitArray bits = new BitArray(0);
        foreach (char c in text) {
            BitArray pattern = GetDigitPattern(c);
            int offset = bits.Count;
            // Growing Length pads the array with false bits, which the loop below then overwrites
            // with the digit's pattern.
            bits.Length = bits.Count + pattern.Count;
            for (int i = 0; i < pattern.Count; i++) {
                bits[offset + i] = pattern[i];
            }
        }
        return bits;
    }

    public virtual BitArray GetDigitPattern(char digit) {
        // Subtracting 48 maps '0'..'9' to 0..9, and the clone makes the result a separate array
        // from the one GetPattern returned.
        BitArray pattern = (BitArray)GetPattern(digit - 48).Clone();
        return pattern;
    }
}
