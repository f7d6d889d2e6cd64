/// <summary>
/// Reads and writes a table of entries through the TableEntryBase hooks. Scalar entries go through
/// BinaryHelper and record entries through RecordValue. The two entry lists it exposes give the
/// table's byte size.
/// </summary>
internal class EntryTable: TableEntryBase
{
    internal EntryTable(long value) : base(value)
    {
        hqz(8);
    }

    internal EntryTable() : base()
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetTotalSize()
    {
        // 3 four-byte and 2 eight-byte entries give 3*4 + 2*8 = 28 bytes.
        return GetFourByteEntries().Count * 4 + GetEightByteEntries().Count * 8;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.ArrayList GetFourByteEntries()
    {
        return hqu;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Collections.ArrayList GetEightByteEntries()
    {
        return hqw;
    }

    protected override object ReadScalarEntry(System.IO.BinaryReader reader)
    {
        return BinaryHelper.ddc(reader);
    }

    protected override object ReadRecordEntry(System.IO.BinaryReader reader)
    {
        long start = reader.BaseStream.Position;
        RecordValue entry = new RecordValue();
        entry.__n5feceb66ffc86f38d952786c(reader);
        // Jump to start plus hqy(), so each record advances the stream by that fixed amount
        // whatever the record itself consumed.
        reader.BaseStream.Position = start + hqy();
        return entry;
    }

    protected override void WriteScalarEntry(System.IO.BinaryWriter writer, object value)
    {
        BinaryHelper.ddb(writer, (long)value);
    }

    protected override void WriteRecordEntry(System.IO.BinaryWriter writer, object value)
    {
        RecordValue entry = (RecordValue)value;
        entry.__n353767b239099863e13ca954(writer);
    }
}
