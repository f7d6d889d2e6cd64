internal partial class CcittFaxTypes : FaxFilterBase
{
	/// <summary>
	/// Holds three shorts read from a flat table in which each entry takes three consecutive slots.
	/// </summary>
	private struct ShortTriplet
	{

		public ShortTriplet(short first, short second, short third)
		{
			First = first;
			Second = second;
			Third = third;
		}

		/// <summary>
		/// Entry index maps to slot index*3, so index 2 reads slots 6, 7 and 8; checked makes an
		/// overflowing offset throw instead of wrapping.
		/// </summary>
		public static CcittFaxTypes.ShortTriplet ReadShortTriplet(short[] table, int index)
		{
			checked
			{
				int num = index * 3;
				return new CcittFaxTypes.ShortTriplet(table[num], table[num + 1], table[num + 2]);
			}
		}

		public short First;

		public short Second;

		public short Third;
	}

	private struct MixedTriplet
	{

		public MixedTriplet(byte firstByte, byte secondByte, int value)
		{
			FirstByte = firstByte;
			SecondByte = secondByte;
			Value = value;
		}

		/// <summary>
		/// Uses the same three-slot layout, but the first two slots are narrowed to bytes inside
		/// checked, so a value outside 0..255 there throws OverflowException.
		/// </summary>
		public static CcittFaxTypes.MixedTriplet ReadMixedTriplet(int[] table, int index)
		{
			checked
			{
				int num = index * 3;
				return new CcittFaxTypes.MixedTriplet((byte)table[num], (byte)table[num + 1], table[num + 2]);
			}
		}

		public byte FirstByte;

		public byte SecondByte;

		public int Value;
	}

	private enum Decoder
	{

		useFax3_1DDecoder = 0x0,

		useFax3_2DDecoder = 0x1,
		useFax4Decoder = 0x2,
		useFax3RLEDecoder = 0x3
	}

	private enum Fax3Encoder
	{

		useFax1DEncoder = 0x0,
		useFax2DEncoder = 0x1,
	}
}
