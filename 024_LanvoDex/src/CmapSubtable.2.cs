/*
 * Reads and writes a length-prefixed record made of a version, version + 1 short offsets and a run
 * of FontEntry items. Read clears both lists, then reads entries until the declared length is used
 * up. Write emits Size - 1 as the length and then the same fields in the same order.
 */
using System.Collections;
using System.IO;

internal partial class CmapSubtable : SerializableBase
{
    internal short Version
    {
        get { return version; }
        set { version = value; }
    }

    internal ArrayList Offsets
    {
        get { return offsets; }
        set { offsets = value; }
    }

    internal ArrayList Entries
    {
        get { return entries; }
        set { entries = value; }
    }

    private int Size
    {
        // Counts 3 bytes, plus 2 per offset, plus 20 (0x14) per entry: 2 offsets and 1 entry give
        // 27.
        get { return 3 + (Offsets.Count * 2) + (Entries.Count * 0x14); }
    }

    // Methods
    public CmapSubtable()
    {
        offsets = new ArrayList();
        entries = new ArrayList();
    }

    protected override void Read(BinaryReader reader)
    {
        Offsets.Clear();
        Entries.Clear();
        int length = BinaryValueCodec.fbv(reader);
        // The last byte of the record; entries are read while the position is still before it.
        // Position 10 and length 27 give 36.
        long end = (reader.BaseStream.Position + length) - 1L;
        Version = BinaryValueCodec.fbt(reader);
        // The bound is inclusive, so version 1 reads two offsets and a negative version reads
        // none.
        for (int index = 0; index <= Version; index++)
        {
            Offsets.Add(reader.ReadInt16());
        }

        while (end > reader.BaseStream.Position)
        {
            FontEntry entry = new FontEntry();
            entry.__n5feceb66ffc86f38d952786c(reader);
            Entries.Add(entry);
        }
    }

    protected override void Write(BinaryWriter writer)
    {
        // Written as Size - 1, matching the - 1 that Read applies when it works out the end.
        BinaryValueCodec.fbt(writer, Size - 1);
        BinaryValueCodec.fbt(writer, Version);
        foreach (short offset in Offsets)
        {
            writer.Write(offset);
        }

        foreach (FontEntry entry in Entries)
        {
            entry.__n0e6523810856a138a75dec70(writer);
        }
    }
}
