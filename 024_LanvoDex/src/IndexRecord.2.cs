/*
 * Holds an offset, a length, flags and a count together with two nested tables. It serializes them
 * in the order offset, primary table, secondary table, length, flags, count. Read and Write must
 * keep that order identical for a written record to read back.
 */
using System;
using System.IO;
internal partial class IndexRecord : FlagRecordBase
{
    public long Offset()
    {
        return offset;
    }
    public void SetOffset(long value)
    {
        offset = value;
    }
    internal PrimaryTable Primary()
    {
        return primary;
    }
    internal SecondaryTable Secondary()
    {
        return secondary;
    }
    public long Length()
    {
        return length;
    }
    public void SetLength(long value)
    {
        length = value;
    }
    public short Flags()
    {
        return flags;
    }
    public void SetFlags(short value)
    {
        flags = value;
    }
    public short Count()
    {
        return count;
    }
    public void SetCount(short value)
    {
        count = value;
    }
    /// <summary>
    /// Both tables are created here because Read fills them in place through the getters and never
    /// allocates them.
    /// </summary>
    public IndexRecord()
    {
        primary = new PrimaryTable();
        secondary = new SecondaryTable();
    }
    protected override void Read(BinaryReader reader)
    {
        // Offset and Length are read through fcc and Flags and Count through fcb, while Write
        // sends all four through fcb overloads. The byte widths each helper uses on both sides
        // therefore have to agree.
        SetOffset(BinaryHelper.fcc(reader));
        Primary().__n5feceb66ffc86f38d952786c(reader);
        Secondary().__n5feceb66ffc86f38d952786c(reader);
        SetLength(BinaryHelper.fcc(reader));
        SetFlags(BinaryHelper.fcb(reader));
        SetCount(BinaryHelper.fcb(reader));
    }
    protected override void Write(BinaryWriter writer)
    {
        BinaryHelper.fcb(writer, Offset());
        Primary().__n353767b239099863e13ca954(writer);
        Secondary().__n353767b239099863e13ca954(writer);
        BinaryHelper.fcb(writer, Length());
        BinaryHelper.fcb(writer, Flags());
        BinaryHelper.fcb(writer, Count());
    }
}
