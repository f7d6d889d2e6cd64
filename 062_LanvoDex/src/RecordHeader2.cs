/// <summary>
/// A fixed-layout header record: the nested RecordTrailer's two 32-bit values come first, then a
/// 16-bit page count, a 32-bit value that Read discards, the 32-bit data offset and another
/// discarded 32-bit value. Write follows the same order and puts zeros in the two discarded slots,
/// so a round trip keeps the 22-byte layout but not those slots' contents. Read and Write must keep
/// matching field order.
/// </summary>
internal class RecordHeader2 : BinaryRecord {
    internal int PageCount;
    private long dataOffset;
    protected override void Read(System.IO.BinaryReader reader) {
        Trailer.ReadFrom(reader);
        PageCount = BinaryUtils.ReadUInt16(reader);
        BinaryUtils.ReadUInt32(reader);
        dataOffset = BinaryUtils.ReadUInt32(reader);
        BinaryUtils.ReadUInt32(reader);
    }
    protected override void Write(System.IO.BinaryWriter writer) {
        Trailer.WriteTo(writer);
        BinaryUtils.WriteUInt16(writer, PageCount);
        BinaryUtils.WriteUInt32(writer, 0L);
        BinaryUtils.WriteUInt32(writer, dataOffset);
        BinaryUtils.WriteUInt32(writer, 0L);
    }
    internal RecordHeader2.RecordTrailer Trailer = new RecordHeader2.RecordTrailer();
    public RecordHeader2() {
    }
    internal class RecordTrailer : BinaryRecord {
        private long first;
        private long second;
        protected override void Read(System.IO.BinaryReader reader) {
            first = BinaryUtils.ReadUInt32(reader);
            second = BinaryUtils.ReadUInt32(reader);
        }
        protected override void Write(System.IO.BinaryWriter writer) {
            BinaryUtils.WriteUInt32(writer, first);
            BinaryUtils.WriteUInt32(writer, second);
        }
        public RecordTrailer() {
        }
    }
}
