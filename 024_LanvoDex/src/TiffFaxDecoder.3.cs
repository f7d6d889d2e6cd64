internal partial class TiffFaxDecoder : FaxDecoderBase
{
    private struct ShortTriple
    {
        public short FirstValue;

        public short SecondValue;

        public short ThirdValue;

        public ShortTriple(short firstValue, short secondValue, short thirdValue)
        {
            this.FirstValue = firstValue;
            this.SecondValue = secondValue;
            this.ThirdValue = thirdValue;
        }

        /// <summary>
        /// Triples sit flat in the array, so index 2 reads values[6], values[7] and values[8].
        /// </summary>
        public static TiffFaxDecoder.ShortTriple ReadAt(short[] values, int index)
        {
            return new TiffFaxDecoder.ShortTriple(values[index * 3], values[index * 3 + 1], values[index * 3 + 2]);
        }
    }

    private struct CodeEntry
    {
        public byte FirstByte;

        public byte SecondByte;

        public int IntValue;

        public CodeEntry(byte firstByte, byte secondByte, int intValue)
        {
            this.FirstByte = firstByte;
            this.SecondByte = secondByte;
            this.IntValue = intValue;
        }

        /// <summary>
        /// Uses the same flat layout as ShortTriple, but the first two ints are cast to byte, which
        /// keeps only their low 8 bits in the default unchecked context (300 becomes 44).
        /// </summary>
        public static TiffFaxDecoder.CodeEntry ReadAt(int[] values, int index)
        {
            return new TiffFaxDecoder.CodeEntry((byte)values[index * 3], (byte)values[index * 3 + 1], values[index * 3 + 2]);
        }
    }

    /// <summary>
    /// Members take the default values 0 to 3 in the order declared.
    /// </summary>
    private enum Decoder
    {
        useFax3_1DDecoder,
        useFax3_2DDecoder,
        useFax4Decoder,
        useFax3RLEDecoder
    }

    /// <summary>
    /// The two members take the values 0 and 1.
    /// </summary>
    private enum Fax3Encoder
    {
        useFax1DEncoder,
        useFax2DEncoder
    }
}
