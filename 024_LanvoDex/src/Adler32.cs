/// <summary>
/// Computes an Adler-32 style checksum from two running sums over the bytes. The low 16 bits hold
/// the byte sum and the high 16 bits hold the sum of those sums, each reduced modulo 65521 after
/// every block of at most 3800 bytes.
/// </summary>
internal class Adler32
{
	private const int ADLER_BASE = 16;
	// largest prime smaller than 65536
	private const int BASE = 65521;
	private const int NMAX = 3800;

	public static void UpdateChecksum(ref long adlerVal, byte[] buf, int index, int len)
	{
		int k;
		long checkSum = adlerVal;
		long s1 = checkSum & 0xFFFF;
		long s2 = (checkSum >> 16) & 0xFFFF;

		while (len > 0)
		{
			k = (len < NMAX ? len : NMAX);
			len -= k;
			while (k-- > 0)
			{
				s1 += buf[index++] & 0xFF;
				s2 += s1;
			}
			s1 %= BASE;
			s2 %= BASE;
		}
		checkSum = ((s2) << 16) | s1;
		adlerVal = checkSum;
	}


	public static long ComputeChecksum(byte[] buf, int index, int len)
	{
		// Seeding with 1 starts s1 at 1 and s2 at 0, so an empty range returns 1.
		long adlerVal = 1L;
		UpdateChecksum(ref adlerVal, buf, index, len);
		return adlerVal;
	}
}
