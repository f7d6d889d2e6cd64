/*
 * Reads and writes a run of Sprm2 records padded to an even byte length. On read, Flags gives the
 * byte length of the run, so it must be set before Read is called. On write, the length comes from
 * the records themselves and Flags is left unchanged.
 */
using System.Collections;
using System.IO;

internal class RecordList2 : SerializableBase
{
    private ArrayList records;
    private ushort flags;

    public ArrayList Records
    {
        get { return records; }
        set { records = value; }
    }

    internal ushort Flags
    {
        get { return flags; }
        set { flags = value; }
    }

    protected override void Read(BinaryReader reader)
    {
        // Records are read until the position reaches the start plus Flags. With Flags 5, reading
        // stops at 5 bytes or more past the start, and then one pad byte is skipped because 5 is
        // odd.
        long end = reader.BaseStream.Position + Flags;
        while (reader.BaseStream.Position < end)
        {
            Sprm2 record = new Sprm2();
            record.ReadFrom(reader);
            records.Add(record);
        }
        if (Flags % 2 != 0)
        {
            reader.ReadByte();
        }
    }

    protected override void Write21(BinaryWriter writer)
    {
        long start = writer.BaseStream.Position;
        foreach (Sprm2 record in records)
        {
            record.Write(writer);
        }
        // An odd written length gets one zero byte, which matches the byte that Read skips when
        // Flags is odd.
        if ((writer.BaseStream.Position - start) % 2L != 0L)
        {
            writer.Write((byte)0);
        }
    }

    public RecordList2()
    {
        records = new ArrayList();
    }
}
