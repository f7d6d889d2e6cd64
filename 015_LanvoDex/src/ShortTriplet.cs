/// <summary>
/// Three readonly shorts. The int constructor narrows each value by casting, so in an unchecked
/// context 70000 becomes 4464.
/// </summary>
internal struct ShortTriplet
{
	public readonly short second;

	public readonly short first;

	public readonly short third;

	public ShortTriplet(short A_0, short A_1, short A_2)
	{
		first = A_0;
		second = A_1;
		third = A_2;
	}

	public ShortTriplet(int A_0, int A_1, int A_2)
		: this((short)A_0, (short)A_1, (short)A_2)
	{
	}

	public static ShortTriplet ReadAt(short[] A_0, int A_1)
	{
		// Values are read in groups of three, so index 2 reads elements 6, 7 and 8.
		int num = A_1 * 3;
		return new ShortTriplet(A_0[num], A_0[num + 1], A_0[num + 2]);
	}
}
