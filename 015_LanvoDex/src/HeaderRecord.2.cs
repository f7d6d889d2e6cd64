/// <summary>
/// A fixed-layout record: a Pair of two 32-bit values, a 16-bit code, a 32-bit slot that is
/// skipped, a 32-bit offset and another skipped 32-bit slot. Load and Save keep the same order.
/// </summary>
internal class HeaderRecord : BinaryRecord {
    internal HeaderRecord.Pair pair = new HeaderRecord.Pair();
    internal int code;
    private long offset;

    protected override void Load(System.IO.BinaryReader reader) {
        this.pair.ᜉ(reader);
        this.code = BinaryUtil.ReadUInt16(reader);
        // The skipped slots are discarded here and written back as zero by Save.
        BinaryUtil.ReadUInt32(reader);
        this.offset = BinaryUtil.ReadUInt32(reader);
        BinaryUtil.ReadUInt32(reader);
    }

    protected override void Save(System.IO.BinaryWriter writer) {
        this.pair.ᜉ(writer);
        BinaryUtil.WriteUInt16(writer, (int)this.code);
        BinaryUtil.WriteUInt32(writer, 0L);
        BinaryUtil.WriteUInt32(writer, this.offset);
        BinaryUtil.WriteUInt32(writer, 0L);
    }

    /// <summary>
    /// Two unsigned 32-bit values held as long, written back in the same order they were read.
    /// </summary>
    internal class Pair : BinaryRecord {
        private long first;
        private long second;

        protected override void Load(System.IO.BinaryReader reader) {
            this.first = BinaryUtil.ReadUInt32(reader);
            this.second = BinaryUtil.ReadUInt32(reader);
        }

        protected override void Save(System.IO.BinaryWriter writer) {
            BinaryUtil.WriteUInt32(writer, this.first);
            BinaryUtil.WriteUInt32(writer, this.second);
        }
    }
}
