/// <summary>
/// Decodes one alphanumeric segment from a bit stream. It reads a character count whose bit width
/// comes from SelectCode(2, version), then decodes pairs of characters from 11-bit values and any
/// last odd character from 6 bits, appending them to result. When fnc1InEffect is set, it rewrites
/// '%' in the new text. It always returns 0.
/// </summary>
internal class CharacterExpander : BaseHandler
{
    internal override int Process(BitStreamReader reader, ref int position, ref System.Text.StringBuilder result, int mode, int version, ref bool fnc1InEffect, ref System.Collections.ArrayList segments)
    {
        int count = reader.ReadBits(StreamCodec.SelectCode(2, version));
        // The starting length limits the FNC1 pass to text added by this call.
        int start = result.Length;
        while (count > 1)
        {
            // Each 11-bit value holds two characters as first*45+second, so 45*45 - 1 is the
            // highest value that decodes.
            int pair = reader.ReadBits(11);
            if (pair >= 45 * 45)
            {
                throw new System.FormatException();
            }
            // Example: pair 1000 gives table indexes 1000/45 = 22 and 1000%45 = 10.
            result.Append(DigitTable.AlphanumericChars[pair / 45]);
            result.Append(DigitTable.AlphanumericChars[pair % 45]);
            count -= 2;
        }
        if (count == 1)
        {
            // An odd count leaves one character, stored in 6 bits.
            result.Append(DigitTable.AlphanumericChars[reader.ReadBits(6)]);
        }
        if (fnc1InEffect)
        {
            for (int e = start; e < result.Length; e++)
            {
                if (result[e] != '%')
                {
                    continue;
                }
                if (e < result.Length - 1 && result[e + 1] == '%')
                {
                    // "%%" keeps one '%'; the loop then steps past it, so it is not read again.
                    result.Remove(e + 1, 1);
                }
                else
                {
                    // A lone '%' becomes the group separator character 0x1D.
                    result[e] = '\u001D';
                }
            }
        }
        return 0;
    }
}
