/// <summary>
/// Keeps parallel lists of long keys and Entry records in base-class storage, where the key at each
/// index belongs to the entry at the same index. Each entry sits in a fixed-size slot: writing pads
/// it with zero bytes up to 22, and reading jumps to the slot start plus fmk(). FindEntry looks an
/// entry up by its key.
/// </summary>
internal class OffsetTable : OffsetRecord {
    public OffsetTable(long offset) : base(offset) {
        fml(26L);
    }
    public OffsetTable() {
        fml(26L);
    }
    internal System.Collections.ArrayList Keys {
        get { return fmg; }
    }
    internal System.Collections.ArrayList Entries {
        get { return fmi; }
    }
    protected override object ReadKey(System.IO.BinaryReader reader) {
        return (object)BinaryHelper.fny(reader);
    }
    protected override object ReadEntry(System.IO.BinaryReader reader) {
        long start;
        start = reader.BaseStream.Position;
        Entry entry;
        entry = new Entry();
        entry.__n19581e27de7ced00ff1ce50b(reader);
        // Jumping from the slot start keeps the next read aligned even when Entry consumes fewer
        // bytes than the slot holds.
        reader.BaseStream.Position = start + fmk();
        return entry;
    }
    protected override void WriteKey(System.IO.BinaryWriter writer, object key) {
        BinaryHelper.fnx(writer, ((long)key));
    }
    protected override void WriteEntry(System.IO.BinaryWriter writer, object value) {
        long start;
        start = writer.BaseStream.Position;
        Entry entry = ((Entry)value);
        entry.__n19581e27de7ced00ff1ce50b(writer);
        long written = writer.BaseStream.Position - start;
        // Example: an entry that writes 18 bytes gets 4 zero bytes, and one that writes 22 or more
        // gets none.
        if (22 > written) {
            writer.Write(new byte[22 - written]);
        }
    }
    internal Entry FindEntry(long key) {
        int found;
        found = -1;
        // This is a linear scan, so with duplicate keys the first match wins, and a missing key
        // returns null.
        for (int index = 0; index < fmg.Count; index++) {
            if ((long)fmg[index] == key) {
                found = index;
                break;
            }
        }
        if (found == -1) {
            return null;
        }
        return Entries[found] as Entry;
    }
}
