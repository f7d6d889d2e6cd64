internal partial class FaxDecoder : CodecBase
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
    private struct FaxCode
    {
        public short First;
        public short Second;
        public short Third;
        public FaxCode(short A_0, short A_1, short A_2)
        {
            this.First = A_0;
            this.Second = A_1;
            this.Third = A_2;
        }
        /// <summary>
        /// Reads record A_1 from a flat array that stores three shorts per record, so index 2 reads
        /// elements 6, 7 and 8; an index past the last full record throws IndexOutOfRangeException.
        /// </summary>
        public static FaxDecoder.FaxCode
        ReadAt(short[] A_0, int A_1)
        {
            int num = A_1 * 3;
            return new FaxDecoder.FaxCode(A_0[num], A_0[num + 1], A_0[num + 2]);
        }
    }
    private struct CodeEntry
    {
        public byte First;
        public byte Second;
        public int Third;
        public CodeEntry(byte A_0, byte A_1, int A_2)
        {
            this.First = A_0;
            this.Second = A_1;
            this.Third = A_2;
        }
        /// <summary>
        /// Uses the same three-values-per-record layout as FaxCode.ReadAt, but over an int array.
        /// The first two values are narrowed to byte and the third is kept as int.
        /// </summary>
        public static FaxDecoder.CodeEntry
        ReadAt(int[] A_0, int A_1)
        {
            int num = A_1 * 3;
            return new FaxDecoder.CodeEntry((byte)A_0[num], (byte)A_0[num + 1], A_0[num + 2]);
        }
    }
}
