internal partial class FontTableHeader : RecordBase {
    internal ushort GetHeaderVersion() {
        return ajnt;
    }

    internal void SetHeaderVersion(ushort value) {
        ajnt = value;
    }

    /// <summary>
    /// Table count has no setter; only ReadFields assigns it.
    /// </summary>
    internal ushort GetTableCount() {
        return ajnu;
    }

    internal ushort GetEntryCount() {
        return ajnv;
    }

    internal void SetEntryCount(ushort value) {
        ajnv = value;
    }

    internal short GetAscender() {
        return ajnw;
    }

    internal void SetAscender(short value) {
        ajnw = value;
    }

    internal short GetDescender() {
        return ajnx;
    }

    internal void SetDescender(short value) {
        ajnx = value;
    }

    internal short GetLineGap() {
        return ajny;
    }

    internal void SetLineGap(short value) {
        ajny = value;
    }

    /// <summary>
    /// Reads nine 16-bit values, 18 bytes, in the order WriteFields writes them. The third, fifth
    /// and sixth values are read only to advance the stream and are discarded.
    /// </summary>
    protected override void ReadFields(System.IO.BinaryReader reader) {
        SetHeaderVersion(reader.ReadUInt16());
        ajnu = reader.ReadUInt16();
        reader.ReadUInt16();
        SetEntryCount(reader.ReadUInt16());
        reader.ReadUInt16();
        reader.ReadUInt16();
        SetAscender(reader.ReadInt16());
        SetDescender(reader.ReadInt16());
        SetLineGap(reader.ReadInt16());
    }

    protected override void WriteFields(System.IO.BinaryWriter writer) {
        writer.Write(GetHeaderVersion());
        writer.Write(GetTableCount());
        // These three slots are written as the fixed values 1, 15 and 0 rather than what was read,
        // so a read-then-write round trip replaces whatever those positions held. The (short)1
        // still takes two bytes, like the ushort slots around it.
        writer.Write((short)1);
        writer.Write(GetEntryCount());
        writer.Write((ushort)15);
        writer.Write((ushort)0);
        writer.Write(GetAscender());
        writer.Write(GetDescender());
        writer.Write(GetLineGap());
    }
}
