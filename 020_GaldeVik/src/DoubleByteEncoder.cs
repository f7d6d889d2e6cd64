/*
 * Reads a count whose bit width comes from StreamCodec.SelectCode(8, version), then reads that
 * many 13-bit values and appends each one as two chars holding raw byte values; it always returns
 * 0.
 */
using System.Collections;
using System.Text;

internal class DoubleByteEncoder : BaseHandler
{
    internal override int Process(BitStreamReader reader, ref int position, ref StringBuilder result, int mode, int version, ref bool flag, ref ArrayList segments)
    {
        int count = reader.ReadBits(StreamCodec.SelectCode(8, version));
        char[] chars = new char[2 * count];
        int index = 0;
        while (count > 0)
        {
            int bits = reader.ReadBits(13);
            // E.g. bits 200: (200/192)<<8 | 200%192 = 264, which is below 7936, so adding 33088
            // gives 33352, stored as bytes 130 and 72.
            int value = bits / 192 << 8 | bits % 192;
            if (value >= 7936)
            {
                value += 49472;
            }
            else
            {
                value += 33088;
            }
            chars[index] = (char)(byte)(value >> 8);
            chars[index + 1] = (char)(byte)value;
            index += 2;
            count--;
        }
        result.Append(new string(chars));
        return 0;
    }
}
