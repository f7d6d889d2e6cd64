/// <summary>
/// Reads a count-prefixed list of entries created by the subclass through CreateEntry. A format
/// value of 0xFFF0 marks entries stored as 16-bit pairs. Save writes the count twice and EntrySize
/// as the format, followed by each entry in order.
/// </summary>
internal abstract class EntryTable : BinaryRecord {
    private System.Collections.ArrayList entries = new System.Collections.ArrayList();

    protected override void Load(System.IO.BinaryReader reader) {
        ushort count;
        ushort format;

        count = reader.ReadUInt16();
        // This field is read and discarded; Save fills it with the entry count.
        reader.ReadUInt16();
        format = reader.ReadUInt16();

        // Any format other than 0xFFF0 means the entries are read straight from the input.
        if (format != 0xFFF0) {
            for (int i = 0; i < count; i++) {
                BinaryRecord entry = this.CreateEntry();
                entry.ᜉ(reader);
                this.Entries.Add((object)entry);
            }
            return;
        }

        // Each 16-bit pair is widened to two 32-bit values in memory, and the entries are then
        // read from that copy; for example, count 2 gives 8 input bytes and 16 buffered bytes.
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream()) {
            using (System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(stream)) {
                for (int i = 0; i < count; i++) {
                    binaryWriter.Write((uint)reader.ReadUInt16());
                    binaryWriter.Write((uint)reader.ReadUInt16());
                }
                // Rewinds to the start so the entries read from the buffered data, not from its
                // end.
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(stream)) {
                    for (int i = 0; i < count; i++) {
                        BinaryRecord entry = this.CreateEntry();
                        entry.ᜉ(binaryReader);
                        this.Entries.Add((object)entry);
                    }
                }
            }
        }
    }

    protected override void Save(System.IO.BinaryWriter writer) {
        writer.Write((ushort)Entries.Count);
        writer.Write((ushort)Entries.Count);
        writer.Write(EntrySize());
        foreach (BinaryRecord entry in this.Entries)
            entry.ᜉ(writer);
    }

    public System.Collections.ArrayList Entries {
        get { return entries; }
        set { entries = value; }
    }

    protected abstract BinaryRecord CreateEntry();
    protected abstract ushort EntrySize();
}
/// <summary>
/// An EntryTable whose entries are ChildRecord2 instances and whose saved format value is 2.
/// </summary>
internal class PaEntryTable : EntryTable {
    protected override BinaryRecord CreateEntry() {
        return new ChildRecord2();
    }

    protected override ushort EntrySize() {
        return (ushort)2;
    }
}
