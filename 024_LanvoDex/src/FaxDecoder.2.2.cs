partial class FaxDecoder : CcittDecoderBase {
    private enum Fax3Encoder {
        useFax1DEncoder,
        useFax2DEncoder
    }

    private enum Decoder {
        useFax3_1DDecoder,
        useFax3_2DDecoder,
        useFax4Decoder,
        useFax3RLEDecoder
    }

    private struct ShortTriple {
        public short FirstShort;
        public short SecondShort;
        public short ThirdShort;

        public ShortTriple(short x, short y, short z) {
            FirstShort = x; SecondShort = y; ThirdShort = z;
        }

        /// <summary>
        /// Treats abp as a flat table of three shorts per record, so record i starts at index i *
        /// 3; for example, i = 2 reads indices 6, 7 and 8.
        /// </summary>
        public static ShortTriple ReadShortTriple(short[] abp, int i) {
            return new ShortTriple(abp[i * 3 + 0], abp[i * 3 + 1], abp[i * 3 + 2]);
        }
    }

    private struct CodeWord {
        public byte FirstByte;
        public byte SecondByte;
        public int ThirdValue;

        public CodeWord(byte x, byte y, int z) {
            FirstByte = x; SecondByte = y; ThirdValue = z;
        }

        /// <summary>
        /// Uses the same three-per-record layout as ReadShortTriple, but the first two ints are
        /// cast to byte, which keeps only their low 8 bits, while the third is kept whole.
        /// </summary>
        public static CodeWord ReadMixedTriple(int[] abp, int i) {
            return new CodeWord((byte)abp[i * 3 + 0], (byte)abp[i * 3 + 1], abp[i * 3 + 2]);
        }
    }
}
