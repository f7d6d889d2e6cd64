/// <summary>
/// Updates a running Adler-32 checksum with count bytes of buffer starting at index. The low 16
/// bits hold the byte sum and the high 16 bits hold the sum of those sums, and both are kept modulo
/// 65521. Bytes are taken in chunks of at most 5552, with one reduction per chunk.
/// </summary>
internal sealed class Adler32Checksum
{
    internal long UpdateChecksum(long adler, byte[] buffer, int index, int count)
    {
        long low;
        long high;
        int length;

        low = adler & 0xffff;
        high = (adler >> 16) & 0xffff;
        // A null buffer returns 1, the Adler-32 starting value, and the adler argument is
        // discarded.
        if (buffer == null)
        {
            return 1L;
        }
        // With count zero or less no bytes are read, and adler comes back with only its low 32
        // bits.
        while (count > 0)
        {
            length = count < MaxChunk ? count : MaxChunk;
            count -= length;
            // Each pass takes sixteen bytes, and for each one adds the byte to low and then low to
            // high.
            while (length >= 16)
            {
                low += (buffer[index++] & 0xff);
                high += low;
                low += (buffer[index++] & 0xff);
                high += low;
                low += (buffer[index++] & 0xff);
                high += low;
                low += (buffer[index++] & 0xff);
                high += low;
                low += (buffer[index++] & 0xff);
                high += low;
                low += (buffer[index++] & 0xff);
                high += low;
                low += (buffer[index++] & 0xff);
                high += low;
                low += (buffer[index++] & 0xff);
                high += low;
                low += (buffer[index++] & 0xff);
                high += low;
                low += (buffer[index++] & 0xff);
                high += low;
                low += (buffer[index++] & 0xff);
                high += low;
                low += (buffer[index++] & 0xff);
                high += low;
                low += (buffer[index++] & 0xff);
                high += low;
                low += (buffer[index++] & 0xff);
                high += low;
                low += (buffer[index++] & 0xff);
                high += low;
                low += (buffer[index++] & 0xff);
                high += low;
                length -= 16;
            }
            while (length > 0)
            {
                low += (buffer[index++] & 0xff);
                high += low;
                length--;
            }
            low %= Base;
            high %= Base;
        }
        // Example: adler 1 and the single byte 97 give low 98 and high 98, returning 0x00620062.
        return ((high << 16) | low);
    }

    private const int Base = 65521;
    private const int MaxChunk = 5552;
}
