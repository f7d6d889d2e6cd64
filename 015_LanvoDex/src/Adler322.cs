/*
 * Computes an Adler-32 style checksum. Update continues a running checksum across chunks, and
 * Compute starts one from the seed 1. The low sum adds the bytes, the high sum adds each running
 * low, and both are packed as high<<16|low.
 */
using System;

internal class Adler322
{
    private const int Shift = 16;
    private const int Modulus = 65521;
    private const int BlockSize = 3800;
    public static void Update(ref long checksum, byte[] buffer, int offset, int count)
    {
        int n;

        uint sum = (uint)checksum;
        uint low = sum & 65535;
        uint high = sum >> 16;

        while (count > 0)
        {
            // Reducing modulo 65521 only once per 3800 bytes keeps the worst-case high sum near
            // 2.1e9, below the uint limit.
            n = System.Math.Min(count, 3800);
            count -= n;
            while (0 <= --n)
            {
                low += ((uint)buffer[offset++]) & 255;
                high += low;
            }
            low %= 65521;
            high %= 65521;
        }
        sum = (high << 16) | low;
        checksum = sum;
    }

    public static long Compute(byte[] buffer, int offset, int count)
    {
        // The seed 1 starts with low=1 and high=0.
        long checksum = 1L;
        Update(ref checksum, buffer, offset, count);
        return checksum;
    }
}
