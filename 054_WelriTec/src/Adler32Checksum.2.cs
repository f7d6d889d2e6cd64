internal sealed class Adler32Checksum
{
    // largest prime smaller than 65536
    private static int BASE;

    // NMAX is the largest n such that 255n(n+1)/2 + (n+1)(BASE-1) <= 2^32-1
    private static int NMAX;

    /// <summary> 
    /// Update Adler32 value
    /// </summary>
    /// <param name="adler">current Adler32 value</param>
    /// <param name="buf">data buffer to be updated with Adler32</param>
    /// <param name="off">offset of first byte in buf to be updated</param>
    /// <param name="len">number of bytes in buf to be updated</param>
    /// <returns>
    /// The updated Adler32 value
    /// </returns>
    internal static long Update(long adler, byte[] buf, int off, int len)
    {
        long s1 = adler & 0xffff;
        long s2 = (adler >> 16) & 0xffff;

        if (buf == null)
        {
            return 1L;
        }

        while (len > 0)
        {
            int n = (len < NMAX) ? len : NMAX;
            len -= n;
            while (n >= 16)
            {
                s1 += (buf[off++] & 0xff); s2 += s1;
                s1 += (buf[off++] & 0xff); s2 += s1;
                s1 += (buf[off++] & 0xff); s2 += s1;
                s1 += (buf[off++] & 0xff); s2 += s1;
                s1 += (buf[off++] & 0xff); s2 += s1;
                s1 += (buf[off++] & 0xff); s2 += s1;
                s1 += (buf[off++] & 0xff); s2 += s1;
                s1 += (buf[off++] & 0xff); s2 += s1;
                s1 += (buf[off++] & 0xff); s2 += s1;
                s1 += (buf[off++] & 0xff); s2 += s1;
                s1 += (buf[off++] & 0xff); s2 += s1;
                s1 += (buf[off++] & 0xff); s2 += s1;
                s1 += (buf[off++] & 0xff); s2 += s1;
                s1 += (buf[off++] & 0xff); s2 += s1;
                s1 += (buf[off++] & 0xff); s2 += s1;
                s1 += (buf[off++] & 0xff); s2 += s1;
                n -= 16;
            }

            if (n != 0)
            {
                do
                {
                    s1 += (buf[off++] & 0xff); s2 += s1;
                }
                while (--n != 0);
            }

            s1 %= BASE;

            s2 %= BASE;
        }
        return (s2 << 16) | s1;
    }
    static Adler32Checksum()
    {
        BASE = 65521;
        NMAX = 5552;
    }
}
