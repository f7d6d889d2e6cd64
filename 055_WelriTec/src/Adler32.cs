/// <summary>
/// Computes the Adler-32 checksum incrementally. Update splits the running value into a low sum and
/// a high sum, adds each byte to low and each new low to high, and reduces both modulo 65521 after
/// every block of at most 5552 bytes. It then packs high into the upper 16 bits. A null buffer
/// returns 1, the starting value.
/// </summary>
internal sealed class Adler32
{
private static int Base = 0xfff1;
private static int MaxBlockLength = 0x15b0;

static Adler32()
{
    Base = 0xfff1;
    MaxBlockLength = 0x15b0;
}

internal static long Update(long adler, byte[] buffer, int offset, int count)
{
    long low = 0L;
    long high = 0L;
    if (buffer == null)
    {
        return 1L;
    }
    low = adler & 0xffffL;
    high = (adler >> 0x10) & 0xffffL;
    while (count > 0)
    {
        int blockLength = (count < MaxBlockLength) ? count : MaxBlockLength;
        count -= blockLength;
        int remaining = blockLength;
        while (remaining >= 0x10)
        {
            for (int i = 0; i < 0x10; i++)
            {
                low += buffer[offset++] & 0xff;
                high += low;
            }
            remaining -= 0x10;
        }
        while (remaining-- > 0)
        {
            low += buffer[offset++] & 0xff;
            high += low;
        }
        low %= (long) Base;
        high %= (long) Base;
    }
    return ((high << 0x10) | low);
}
}
