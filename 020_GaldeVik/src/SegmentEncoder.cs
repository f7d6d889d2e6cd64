/*
 * Turns a bit stream into text: each pair of bytes is expanded by sprេ.ᜀ into three values, and
 * each value is mapped to one character appended to output. Reading stops at a first byte of 254,
 * when exactly 8 bits remain, or when the stream runs out, and the method returns 0 on every path.
 */
using System.Text;

internal class SegmentEncoder : DecoderBase
{
    public int EncodeSegment(BitStreamReader reader, ref int position, ref StringBuilder output, int length)
    {
        int[] values = new int[3];
        do
        {
            if (reader.RemainingBits() == 8L)
            {
                return 0;
            }
            int first = reader.ReadBits(8);
            if (first == 254)
            {
                return 0;
            }
            sprេ.ᜀ(first, reader.ReadBits(8), values);
            int index = 0;
            while (index < 3)
            {
                int value = values[index];
                // Values map to carriage return, '*', '>' and space. 4–13 become '0'–'9' (4+44=48)
                // and 14–39 become 'A'–'Z' (14+51=65), while any other value appends nothing.
                switch (value)
                {
                    case 0:
                        output.Append('\r');
                        break;

                    case 1:
                        output.Append('*');
                        break;

                    case 2:
                        output.Append('>');
                        break;

                    case 3:
                        output.Append(' ');
                        break;

                    default:
                        if (value >= 4 && value <= 13)
                        {
                            output.Append((char) (value + 44));
                        }
                        else if (value >= 14 && value <= 39)
                        {
                            output.Append((char) (value + 51));
                        }
                        break;
                }
                index++;
            }
        }
        while (reader.RemainingBits() > 0L);
        return 0;
    }
}
