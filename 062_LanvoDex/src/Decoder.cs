/*
 * Declares private helper types nested in a fax codec class. Two structs each unpack one entry
 * from a flat lookup array, where every entry takes three consecutive slots. Two enums name the
 * available decoder and encoder choices.
 */
using LanvoDex.General;

internal partial class FaxCodecTypes : CodecBase
{
    private struct ShortTriplet
    {
        public short Code;
        public short Length;
        public short Value;

        public ShortTriplet(short code, short length, short value)
        {
            Code = code;
            Length = length;
            Value = value;
        }

        public static FaxCodecTypes.ShortTriplet ReadEntry(short[] table, int index)
        {
            // Entry i starts at slot i*3, so index 2 reads slots 6, 7 and 8. The array length must
            // be at least 3*(index+1), or the read throws IndexOutOfRangeException.
            int offset = index * 3;
            return new FaxCodecTypes.ShortTriplet(table[offset], table[offset + 1], table[offset + 2]);
        }
    }

    private struct ByteIntTriplet
    {
        public byte Mode;
        public byte Count;
        public int Code;

        public ByteIntTriplet(byte mode, byte count, int code)
        {
            Mode = mode;
            Count = count;
            Code = code;
        }

        public static FaxCodecTypes.ByteIntTriplet ReadEntry(int[] table, int index)
        {
            int offset = index * 3;
            // The byte casts keep only the low 8 bits of the first two slots, so a stored 300
            // becomes 44.
            return new FaxCodecTypes.ByteIntTriplet((byte) table[offset], (byte) table[offset + 1], table[offset + 2]);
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
