/// <summary>
/// Reads and writes a record kept as two index-aligned lists, long ids in Items and DataSection
/// entries in Records, by overriding the base read and write hooks; FindSection maps an id to the
/// section at the same index.
/// </summary>
internal class ObjectRecord : ObjectRecordBase
{
    public ObjectRecord(long id) : base(id)
    {
        hmb(26L);
    }

    public ObjectRecord()
    {
        hmb(26L);
    }

    internal System.Collections.ArrayList Items
    {
        get { return hlw; }
    }

    internal System.Collections.ArrayList Records
    {
        get { return hly; }
    }

    protected override object ReadObject(System.IO.BinaryReader reader)
    {
        return BinaryHelper.hno(reader);
    }

    protected override object ReadSection(System.IO.BinaryReader reader)
    {
        long start = reader.BaseStream.Position;
        DataSection section = new DataSection();
        section.__n5feceb66ffc86f38d952786c(reader);
        // Seeks to start plus hma() rather than to where the section's own read stopped, so
        // entries sit at a fixed stride.
        reader.BaseStream.Position = start + hma();
        return section;
    }

    protected override void WriteValue(System.IO.BinaryWriter writer, object value)
    {
        BinaryHelper.hnn(writer, (long)value);
    }

    protected override void WriteSection(System.IO.BinaryWriter writer, object value)
    {
        long start = writer.BaseStream.Position;
        DataSection section = (DataSection)value;
        section.__n353767b239099863e13ca954(writer);
        long length = writer.BaseStream.Position - start;
        // Zero-pads to 22 bytes: a 15-byte section gets 7 zeros, and longer sections stay as
        // written.
        if (length < 22L)
        {
            writer.Write(new byte[22L - length]);
        }
    }

    internal DataSection FindSection(long id)
    {
        int found = -1;
        for (int index = 0; index < hlw.Count; index++)
        {
            // The first match wins, and the result is null when the id is absent.
            if ((long)hlw[index] == id)
            {
                found = index;
                break;
            }
        }
        if (found == -1)
        {
            return null;
        }
        return Records[found] as DataSection;
    }
}
