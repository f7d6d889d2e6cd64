/*
 * Holds the fax codec's private mode enums and two triple structs, each of which can be read from
 * a flat array that stores its records as consecutive groups of three values.
 */
using System.Text;

internal partial class FaxCodecTypes : BaseCodec
{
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

	private struct ShortTriple
	{
		public ShortTriple( short a_first , short a_second , short a_third )
		{
			FirstValue = a_first;
			SecondValue = a_second;
			ThirdValue = a_third;
		}
		public short FirstValue;
		public short SecondValue;
		public short ThirdValue;

		public static ShortTriple FromArray( short[] a_values , int a_index )
		{
			// Record a_index starts at element a_index * 3, so index 2 reads elements 6, 7 and 8;
			// the array must hold at least offset + 3 entries.
			int offset = a_index * 3;
			return new ShortTriple( a_values[offset] , a_values[offset + 1] , a_values[offset + 2] );
		}
	}

	private struct MixedTriple
	{
		public MixedTriple( byte a_first , byte a_second , int a_offset )
		{
			FirstByte = a_first;
			SecondByte = a_second;
			Offset = a_offset;
		}
		public byte FirstByte;
		public byte SecondByte;
		public int Offset;

		public static MixedTriple FromArray( int[] a_values , int a_index )
		{
			int offset = a_index * 3;
			// Same layout, but the first two ints are narrowed to byte while the third stays an
			// int.
			return new MixedTriple( (byte)a_values[offset] , (byte)a_values[offset + 1] , a_values[offset + 2] );
		}
	}
}
