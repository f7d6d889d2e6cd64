	/// <summary>
	/// Computes an Adler-32 checksum incrementally: A_0 carries the previous value, whose low 16
	/// bits sum the bytes and high 16 bits sum those running sums, both reduced modulo 65521 after
	/// each block of at most 5552 bytes.
	/// </summary>
	internal sealed class Adler32Checksum
	{
		internal static long Update(long A_0, byte[] A_1, int A_2, int A_3)
		{
			// A null buffer returns 1, the Adler-32 starting value, and ignores A_0.
			if (A_1 == null)
			{
				return 1L;
			}
			long low = A_0 & 65535L;
			long high = A_0 >> 16 & 65535L;
			while (A_3 > 0)
			{
				int count = (A_3 < Adler32Checksum.maxBlockSize) ? A_3 : Adler32Checksum.maxBlockSize;
				A_3 -= count;
				while (count >= 16)
				{
					for (int i = 0; i < 16; i++)
					{
						low += A_1[A_2++] & 255;
						high += low;
					}
					count -= 16;
				}
				while (count != 0)
				{
					low += A_1[A_2++] & 255;
					high += low;
					count--;
				}
				low %= Adler32Checksum.modulus;
				high %= Adler32Checksum.modulus;
			}
			return high << 16 | low;
		}

		static Adler32Checksum()
		{
			Adler32Checksum.modulus = 65521;
			Adler32Checksum.maxBlockSize = 5552;
		}

		private static int modulus;

		private static int maxBlockSize;
	}
