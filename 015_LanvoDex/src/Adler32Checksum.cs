/// <summary>
/// Computes and extends an Adler-32 checksum. Update takes a prior checksum, adds each byte of the
/// slice A_1[A_2 .. A_2 + A_3) to a byte sum and a running sum of sums, and packs the two back into
/// one value. Bytes are taken in blocks of at most 5552, unrolled 16 at a time, and both sums are
/// reduced modulo 65521 after every block.
/// </summary>
internal sealed class Adler32Checksum
{
    private const int Modulus = 0xfff1;
    private const int MaxBlockLength = 0x15b0;

    /// <summary>
    /// 设置校验信息
    /// </summary>
    internal long Update(long A_0, byte[] A_1, int A_2, int A_3)
    {
        long num;
        long num2;
        int num3;
        if (A_1 == null)
        {
            // A null buffer returns 1, the starting checksum, and the prior value is ignored.
            return 1L;
        }
        // The low 16 bits of A_0 hold the byte sum and bits 16 to 31 the sum of sums; any higher
        // bits are discarded.
        num = A_0 & 0xffffL;
        num2 = (A_0 >> 0x10) & 0xffffL;
        while (A_3 > 0)
        {
            // A count of zero or less skips this loop, so the prior sums come back repacked
            // unchanged.
            num3 = (A_3 < 0x15b0) ? A_3 : 0x15b0;
            A_3 -= num3;
            while (num3 >= 0x10)
            {
                num += A_1[A_2++] & 0xff;
                num2 += num;
                num += A_1[A_2++] & 0xff;
                num2 += num;
                num += A_1[A_2++] & 0xff;
                num2 += num;
                num += A_1[A_2++] & 0xff;
                num2 += num;
                num += A_1[A_2++] & 0xff;
                num2 += num;
                num += A_1[A_2++] & 0xff;
                num2 += num;
                num += A_1[A_2++] & 0xff;
                num2 += num;
                num += A_1[A_2++] & 0xff;
                num2 += num;
                num += A_1[A_2++] & 0xff;
                num2 += num;
                num += A_1[A_2++] & 0xff;
                num2 += num;
                num += A_1[A_2++] & 0xff;
                num2 += num;
                num += A_1[A_2++] & 0xff;
                num2 += num;
                num += A_1[A_2++] & 0xff;
                num2 += num;
                num += A_1[A_2++] & 0xff;
                num2 += num;
                num += A_1[A_2++] & 0xff;
                num2 += num;
                num += A_1[A_2++] & 0xff;
                num2 += num;
                num3 -= 0x10;
            }
            while (num3 != 0)
            {
                num += A_1[A_2++] & 0xff;
                num2 += num;
                num3 -= 1;
            }
            num = num % ((long)0xfff1);
            num2 = num2 % ((long)0xfff1);
        }
        // Example: starting from 1, the single byte 97 gives a byte sum of 98 and a sum of sums of
        // 98, so the result is 0x00620062.
        return ((num2 << 0x10) | num);
    }
}
