/// <summary>
/// Computes an Adler-32 checksum incrementally: the result packs a byte sum in its low 16 bits and
/// a sum of those sums in its high 16 bits, both kept modulo 65521. Passing a previous result back
/// in extends it over more bytes, starting from 1. For a start of 1 and bytes {1, 2}, the low sum
/// runs 1, 2, 4 and the high sum 0, 2, 6, giving 0x00060004.
/// </summary>
internal sealed class Adler32Checksum
{
    private static readonly uint Modulus = 65521u;

    private static readonly int MaxBlockLength = 5552;

    public static uint UpdateChecksum(uint checksum, byte[] buffer, int offset, int count)
    {
        if (buffer == null)
        {
            // A null buffer yields the initial checksum 1 instead of throwing.
            return 1u;
        }
        uint num = checksum & 65535u;
        uint num2 = (checksum >> 16) & 65535u;
        while (count > 0)
        {
            // Blocks of at most 5552 bytes keep both sums within 32 bits until each modulo step.
            int i = (count < MaxBlockLength) ? count : MaxBlockLength;
            count -= i;
            for (; i >= 16; i -= 16)
            {
                num += buffer[offset++];
                num2 += num;
                num += buffer[offset++];
                num2 += num;
                num += buffer[offset++];
                num2 += num;
                num += buffer[offset++];
                num2 += num;
                num += buffer[offset++];
                num2 += num;
                num += buffer[offset++];
                num2 += num;
                num += buffer[offset++];
                num2 += num;
                num += buffer[offset++];
                num2 += num;
                num += buffer[offset++];
                num2 += num;
                num += buffer[offset++];
                num2 += num;
                num += buffer[offset++];
                num2 += num;
                num += buffer[offset++];
                num2 += num;
                num += buffer[offset++];
                num2 += num;
                num += buffer[offset++];
                num2 += num;
                num += buffer[offset++];
                num2 += num;
                num += buffer[offset++];
                num2 += num;
            }
            for (; i > 0; i--)
            {
                num += buffer[offset++];
                num2 += num;
            }
            num %= Modulus;
            num2 %= Modulus;
        }
        return (num2 << 16) | num;
    }
}
