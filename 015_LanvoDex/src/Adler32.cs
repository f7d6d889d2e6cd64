/// <summary>
/// Computes an Adler-32 checksum that continues from a previous value, so data can be fed in
/// pieces. The previous checksum is split into two 16-bit sums. Bytes are added block by block,
/// with an unrolled 16-byte loop. Both sums are reduced modulo Base after each block and then
/// recombined.
/// </summary>
sealed class Adler32
{
	internal static long Calculate(long A_0, byte[] A_1, int A_2, int A_3)
	{
		long a = A_0 & 65535L;
		long b = A_0 >> 16 & 65535L;
		if (A_1 == null)
		{
			// Null data returns 1, the Adler-32 starting value, and ignores A_0.
			return 1L;
		}
		while (A_3 > 0)
		{
			int num = (A_3 < MaxBlock) ? A_3 : MaxBlock;
			A_3 -= num;
			while (num >= 16)
			{
				a += (long)(A_1[A_2++] & 255);
				b += a;
				a += (long)(A_1[A_2++] & 255);
				b += a;
				a += (long)(A_1[A_2++] & 255);
				b += a;
				a += (long)(A_1[A_2++] & 255);
				b += a;
				a += (long)(A_1[A_2++] & 255);
				b += a;
				a += (long)(A_1[A_2++] & 255);
				b += a;
				a += (long)(A_1[A_2++] & 255);
				b += a;
				a += (long)(A_1[A_2++] & 255);
				b += a;
				a += (long)(A_1[A_2++] & 255);
				b += a;
				a += (long)(A_1[A_2++] & 255);
				b += a;
				a += (long)(A_1[A_2++] & 255);
				b += a;
				a += (long)(A_1[A_2++] & 255);
				b += a;
				a += (long)(A_1[A_2++] & 255);
				b += a;
				a += (long)(A_1[A_2++] & 255);
				b += a;
				a += (long)(A_1[A_2++] & 255);
				b += a;
				a += (long)(A_1[A_2++] & 255);
				b += a;
				num -= 16;
			}
			while (num != 0)
			{
				a += (long)(A_1[A_2++] & 255);
				b += a;
				num--;
			}
			a %= (long)Base;
			b %= (long)Base;
		}
		// For example, seed 1 and the single byte 97 give a = 98 and b = 98, so the result is
		// 0x00620062.
		return b << 16 | a;
	}
    public Adler32()
    {
    }
    static Adler32()
    {
        Base = 65521;
        MaxBlock = 5552;
    }

    private static readonly int Base;
    private static readonly int MaxBlock;
}
