internal partial class FaxCodecTypes : spr972
{
	private struct ShortTriple
	{
		public short First;

		public short Second;

		public short Third;

		public ShortTriple(short first, short second, short third)
		{
			First = first;
			Second = second;
			Third = third;
		}

		/// <summary>
		/// Reads the index-th group of three consecutive shorts from a flat table, so index 2 reads
		/// table[6], table[7] and table[8].
		/// </summary>
		public static ShortTriple ReadShortTriple(short[] table, int index)
		{
			int offset = index * 3;
			return new ShortTriple(table[offset], table[offset + 1], table[offset + 2]);
		}
	}

	private struct MixedTriple
	{
		public byte FirstByte;

		public byte SecondByte;

		public int Value;

		public MixedTriple(byte firstByte, byte secondByte, int value)
		{
			FirstByte = firstByte;
			SecondByte = secondByte;
			Value = value;
		}

		/// <summary>
		/// Uses the same three-per-group layout on an int table; the casts keep only the low byte
		/// of the first two values, so 300 becomes 44, while the third stays whole.
		/// </summary>
		public static MixedTriple ReadMixedTriple(int[] table, int index)
		{
			int offset = index * 3;
			return new MixedTriple((byte)table[offset], (byte)table[offset + 1], table[offset + 2]);
		}
	}

	private enum Decoder
	{
		useFax3_1DDecoder,
		useFax3_2DDecoder,
		useFax4Decoder,
		useFax3RLEDecoder
	}

	private enum Fax3Encoder
	{
		useFax1DEncoder,
		useFax2DEncoder
	}
}
