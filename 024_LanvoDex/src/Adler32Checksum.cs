/// <summary>
/// Computes an Adler-32 checksum by folding the bytes of buffer[offset..offset+count) into a
/// running value. The low 16 bits of that value hold the byte sum (s1) and the high 16 bits hold
/// the sum of those sums (s2). Passing an earlier result back in as adler continues the checksum
/// across several calls.
/// </summary>
internal sealed class Adler32Checksum
{
    /// <summary>
    /// Largest prime below 65536; both sums are kept modulo this value.
    /// </summary>
    private const int Base = 65521;
    /// <summary>
    /// Caps how many bytes are summed before the sums are reduced modulo Base, so the reductions
    /// run once per block instead of once per byte.
    /// </summary>
    private const int MaxBlockLength = 5552;

    internal long ComputeChecksum(long adler, byte[] buffer, int offset, int count)
    {
        if (buffer == null)
        {
            // A null buffer yields 1, the Adler-32 starting value, and ignores adler.
            return 1L;
        }

            // Split the running checksum into its two 16-bit halves.
            long s1 = adler & 65535L;
            long s2 = adler >> 16 & 65535L;
            while (count > 0)
            {
            int blockLength = ((count < MaxBlockLength) ? count : MaxBlockLength);
            count -= blockLength;
            while (blockLength >= 16)
                {
                    s1 += (buffer[offset++] & 255);
                    s2 += s1;
                s1 += (buffer[offset++] & 255);
                s2 += s1;
                s1 += (buffer[offset++] & 255);
                s2 += s1;
                s1 += (buffer[offset++] & 255);
                s2 += s1;
                s1 += (buffer[offset++] & 255);
                s2 += s1;
                s1 += (buffer[offset++] & 255);
                s2 += s1;
                s1 += (buffer[offset++] & 255);
                s2 += s1;
                s1 += (buffer[offset++] & 255);
                s2 += s1;
                s1 += (buffer[offset++] & 255);
                s2 += s1;
                s1 += (buffer[offset++] & 255);
                s2 += s1;
                s1 += (buffer[offset++] & 255);
                s2 += s1;
                s1 += (buffer[offset++] & 255);
                s2 += s1;
                s1 += (buffer[offset++] & 255);
                s2 += s1;
                s1 += (buffer[offset++] & 255);
                s2 += s1;
                s1 += (buffer[offset++] & 255);
                s2 += s1;
                s1 += (buffer[offset++] & 255);
                s2 += s1;
                blockLength -= 16;
                }
                    while (blockLength != 0)
                    {
                    s1 += (buffer[offset++] & 255);
                    s2 += s1;
                    blockLength--;
                    }

                    // Reduce both sums only after each block.
                    s1 %= Base;
            s2 %= Base;
        }

        // Recombine the halves. For the single byte 97 starting from adler 1, s1 = 98 and s2 = 98,
        // giving 0x00620062.
        return s2 << 16 | s1;
    }
}
