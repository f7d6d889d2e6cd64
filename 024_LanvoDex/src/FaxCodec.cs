/*
 * Declares small private value types and option enums for the fax codec. Each struct packs three
 * values taken from a flat array in which every record occupies three consecutive slots. The enums
 * name the decoder and encoder variants that can be chosen.
 */
using System.Text;
using System.Drawing.Imaging;

internal partial class FaxCodec : CodecBase {
    private struct ShortTriple {
        public short X;

        public short Y;

        public short Z;
        public ShortTriple(short x, short y, short z) {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
        /// <summary>
        /// Reads the index-th group of three, so index 2 reads values[6], values[7] and values[8];
        /// the array must hold at least index*3+3 elements.
        /// </summary>
        public static FaxCodec.ShortTriple ReadTriple(short[] values, int index) {
            int start = index * 3;
            return new FaxCodec.ShortTriple(values[start], values[start + 1], values[start + 2]);
        }
    }

    private struct ByteIntRecord {
        public byte Low;

        public byte High;

        public int Offset;
        public ByteIntRecord(byte low, byte high, int offset) {
            this.Low = low;
            this.High = high;
            this.Offset = offset;
        }
        public static FaxCodec.ByteIntRecord ReadRecord(int[] values, int index) {
            int start = index * 3;
            // The byte casts keep only the low 8 bits of the first two ints, so 300 becomes 44;
            // the third int is kept whole.
            return new FaxCodec.ByteIntRecord((byte)values[start], (byte)values[start + 1], values[start + 2]);
        }
    }

    private enum Decoder {
        useFax3_1DDecoder,

        useFax3_2DDecoder,

        useFax4Decoder,

        useFax3RLEDecoder
    }

    private enum Fax3Encoder {
        useFax1DEncoder,

        useFax2DEncoder
    }
}
