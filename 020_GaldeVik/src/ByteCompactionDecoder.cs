/*
 * Turns groups of four 6-bit values into characters: 0 to 30 gain 64, 32 to 63 pass unchanged, and
 * 31 stops decoding. Every exit returns 2.
 */
using System.Text;

internal class ByteCompactionDecoder : DecoderBase
{
    public int Decode(BitStreamReader dataBits, ref int dataLength, ref StringBuilder src, int totalDataLength)
    {
        int count = 0;
        int iBytetmp = 0;
        while (dataBits.RemainingBits() > 0)
        {
            if (dataBits.RemainingBits() < 24)
                return 2;

            for (count = 0; count < 4; ++count)
            {
                iBytetmp = dataBits.ReadBits(6);
                if (iBytetmp == 31)
                {
                    if (count != 3)
                    {
                        // Skips the group's remaining values so the reader ends on a 24-bit
                        // boundary.
                        dataBits.ReadBits(6 * (3 - count));
                    }
                    return 2;
                }
                if (iBytetmp >= 0 && iBytetmp <= 30)
                {
                    iBytetmp += 64;
                }
                src.Append((char)iBytetmp);
            }
        }
        return 2;
    }
}
