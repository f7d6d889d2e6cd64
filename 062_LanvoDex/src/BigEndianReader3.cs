/// <summary>
/// Combines big-endian values from short arrays and shifts values within fixed widths: ReadInt32
/// joins four elements, highest first, ReadInt16 joins two, and both shift methods go left when the
/// direction argument is 0 and right otherwise, then mask.
/// </summary>
class Jbig2BitOps {
	public const int FirstKind = 0;

	public const int SecondKind = 1;

	public int ReadInt32(short[] A_0) {
		return (A_0[0] << 24) | (A_0[1] << 16) | (A_0[2] << 8) | A_0[3];
	}

	public int ReadInt16(short[] A_0) {
		return (A_0[0] << 8) | A_0[1];
	}

	public long ShiftUint32(long A_0, int A_1, int A_2) {
		if (A_2 == 0) {
			A_0 <<= A_1;
		} else {
			A_0 >>= A_1;
		}
		return A_0 & uint.MaxValue;
	}

	public int ShiftByte(int A_0, int A_1, int A_2) {
		if (A_2 == 0) {
			A_0 <<= A_1;
		} else {
			A_0 >>= A_1;
		}
		return A_0 & 0xFF;
	}
}
