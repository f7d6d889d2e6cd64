/// <summary>
/// Computes an Adler-32 checksum incrementally. Update splits the checksum it is given into its low
/// and high 16-bit sums, adds each byte of the range to the low sum and each new low sum to the
/// high sum, then packs the two sums back together. The static constructor sets the prime modulus
/// 65521 and the 5552-byte block limit that Adler-32 uses, and the type initializer runs it before
/// Update is first called.
/// </summary>
internal sealed class Adler322 {
    private static int modulus;
    private static int maxBlock;

    internal static long Update(long adler, byte[] buffer, int index, int length) {
        if (buffer == null) {
            // A null buffer yields 1, the Adler-32 starting value, whatever checksum was passed
            // in.
            return 1L;
        }
        long low = adler & 65535L;
        long high = adler >> 16 & 65535L;
        while (length > 0) {
            // Bytes are summed in blocks of at most maxBlock before both sums are reduced modulo
            // modulus, so the remainder runs once per block rather than once per byte.
            int block = length < maxBlock ? length : maxBlock;
            length -= block;
            while (block >= 16) {
                low += buffer[index++] & 255;
                high += low;
                low += buffer[index++] & 255;
                high += low;
                low += buffer[index++] & 255;
                high += low;
                low += buffer[index++] & 255;
                high += low;
                low += buffer[index++] & 255;
                high += low;
                low += buffer[index++] & 255;
                high += low;
                low += buffer[index++] & 255;
                high += low;
                low += buffer[index++] & 255;
                high += low;
                low += buffer[index++] & 255;
                high += low;
                low += buffer[index++] & 255;
                high += low;
                low += buffer[index++] & 255;
                high += low;
                low += buffer[index++] & 255;
                high += low;
                low += buffer[index++] & 255;
                high += low;
                low += buffer[index++] & 255;
                high += low;
                low += buffer[index++] & 255;
                high += low;
                low += buffer[index++] & 255;
                high += low;
                block -= 16;
            }
            if (block != 0) {
                do {
                    low += buffer[index++] & 255;
                    high += low;
                } while (--block != 0);
            }
            low %= modulus;
            high %= modulus;
        }
        // Example: starting from 1 with bytes 1 and 2, low becomes 2 then 4 and high becomes 2
        // then 6, giving 6 << 16 | 4 = 393220.
        return high << 16 | low;
    }

    static Adler322() {
        modulus = 65521;
        maxBlock = 5552;
    }
}
