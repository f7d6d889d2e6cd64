/// <summary>
/// Computes a running Adler-32 checksum, continued by passing back the previous result; a null
/// buffer yields 1, the starting value.
/// </summary>
internal sealed class Adler32 {
    private static int Base = 65521;
    private static int MaxBlock = 5552;

    internal static long Update(long checksum, byte[] buffer, int offset, int count) {
        if (buffer == null) {
            return 1L;
        }

        long low = checksum & 65535L;
        long high = checksum >> 16 & 65535L;
        while (count > 0) {
            int block = count < MaxBlock ? count : MaxBlock;
            count -= block;
            while (block >= 16) {
                for (int i = 0; i < 16; i++) {
                    low += buffer[offset++] & 255;
                    high += low;
                }
                block -= 16;
            }
            while (block != 0) {
                low += buffer[offset++] & 255;
                high += low;
                block--;
            }
            // Sums are reduced once per block of at most 5552 bytes; e.g. from 1, byte 97 gives
            // low 98, high 98, result 0x00620062.
            low %= Base;
            high %= Base;
        }
        return high << 16 | low;
    }
}
