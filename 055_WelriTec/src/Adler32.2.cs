/*
 * Computes an Adler-32 checksum. UpdateChecksum splits the running value into a low 16-bit byte
 * sum and a high 16-bit sum of those sums, adds each byte to both, reduces them mod 65521 and
 * packs them back. ComputeChecksum starts that value at 1.
 */
using System;

internal class Adler32
{
    public static void UpdateChecksum(ref long checksum, byte[] buffer, int offset, int count)
    {
        uint value = (uint)checksum;
        uint low = value & 65535u;
        uint high = value >> 16;
        while (count > 0)
        {
            // Reducing only once per block of at most 3800 bytes keeps the unreduced sums within
            // uint range.
            int blockLength = System.Math.Min(count, 3800);
            count -= blockLength;
            while (--blockLength >= 0)
            {
                low += (uint)(buffer[offset++] & 255);
                high += low;
            }
            low %= 65521u;
            high %= 65521u;
        }
        value = high << 16 | low;
        checksum = (long)((ulong)value);
    }

    public static long ComputeChecksum(byte[] buffer, int offset, int count)
    {
        long result = 1L;
        Adler32.UpdateChecksum(ref result, buffer, offset, count);
        return result;
    }
    private const int Shift = 16;
    private const int Modulus = 65521;
    private const int MaxBlockLength = 3800;
}
