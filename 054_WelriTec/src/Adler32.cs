/// <summary>
/// Computes a running Adler-32 checksum over a slice of a byte array. The incoming value is split
/// into two 16-bit sums. Bytes are added in blocks no longer than maxBlockLength, and both sums are
/// reduced by modulus after each block. The pair is then packed back into one value, so a caller
/// can feed successive slices by passing each result into the next call.
/// </summary>
internal sealed class Adler32
{
    // Fields
    private static int modulus;
    /// <summary>
    /// Longest run added before reducing; at 5552 bytes of 255 each, both sums still stay below
    /// 2^32.
    /// </summary>
    private static int maxBlockLength;

    // Methods
    static Adler32()
    {
        // 65521, the largest prime below 65536; both sums are kept modulo it.
        modulus = 0xfff1;
        maxBlockLength = 0x15b0;
    }

    internal static long UpdateAdler32(long adler, byte[] buffer, int offset, int length)
    {
        long low;
        long high;
        int blockLength;
        // A null buffer yields 1, the starting checksum, whatever adler was passed in.
        if (buffer == null)
        {
            return 1L;
        }
        low = adler & 0xffffL;
        high = (adler >> 0x10) & 0xffffL;
        while (length > 0)
        {
            blockLength = (length < maxBlockLength) ? length : maxBlockLength;
            length -= blockLength;
            // Sixteen bytes per pass, unrolled; the loop below takes the 0 to 15 bytes left over.
            while (blockLength >= 0x10)
            {
                low += buffer[offset++] & 0xff;
                high += low;
                low += buffer[offset++] & 0xff;
                high += low;
                low += buffer[offset++] & 0xff;
                high += low;
                low += buffer[offset++] & 0xff;
                high += low;
                low += buffer[offset++] & 0xff;
                high += low;
                low += buffer[offset++] & 0xff;
                high += low;
                low += buffer[offset++] & 0xff;
                high += low;
                low += buffer[offset++] & 0xff;
                high += low;
                low += buffer[offset++] & 0xff;
                high += low;
                low += buffer[offset++] & 0xff;
                high += low;
                low += buffer[offset++] & 0xff;
                high += low;
                low += buffer[offset++] & 0xff;
                high += low;
                low += buffer[offset++] & 0xff;
                high += low;
                low += buffer[offset++] & 0xff;
                high += low;
                low += buffer[offset++] & 0xff;
                high += low;
                low += buffer[offset++] & 0xff;
                high += low;
                blockLength -= 0x10;
            }
            while (blockLength > 0)
            {
                low += buffer[offset++] & 0xff;
                high += low;
                blockLength--;
            }
            low %= modulus;
            high %= modulus;
        }
        // Example: starting from 1 and adding the single byte 97, low becomes 98 and high 98,
        // giving (98 << 16) | 98. A zero length skips the loop and returns the masked input.
        return ((high << 0x10) | low);
    }
}
