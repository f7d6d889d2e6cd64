/// <summary>
/// Reverses the bits of a 16-bit value: ReverseNibbles swaps nibble order and bit-reverses each
/// nibble through a 16-entry table, so 0x0001 gives 0x8000. A_0 must lie in 0..65535.
/// CodeLengthOrder holds a fixed 19-entry permutation of 0..18.
/// </summary>
internal class NibbleReverser
{
	private static readonly byte[] reversedNibbles;

	public static readonly int[] CodeLengthOrder;

	public static short ReverseNibbles(int A_0)
	{
		return (short)((reversedNibbles[A_0 & 0xF] << 12) | (reversedNibbles[(A_0 >> 4) & 0xF] << 8) | (reversedNibbles[(A_0 >> 8) & 0xF] << 4) | reversedNibbles[A_0 >> 12]);
	}

	static NibbleReverser()
	{
		reversedNibbles = new byte[16]
		{
			0,
			8,
			4,
			12,
			2,
			10,
			6,
			14,
			1,
			9,
			5,
			13,
			3,
			11,
			7,
			15
		};
		CodeLengthOrder = new int[19]
		{
			16,
			17,
			18,
			0,
			8,
			7,
			9,
			6,
			10,
			5,
			11,
			4,
			12,
			3,
			13,
			2,
			14,
			1,
			15
		};
	}
}
