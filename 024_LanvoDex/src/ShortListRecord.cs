/*
 * Reads and writes a record made of a length prefix, a type value, that type plus one int16
 * values, and then ItemRecords until the length is used up. GetDataSize counts 3 bytes of header,
 * 2 per short and 20 per item. The writer stores that size minus one, and the reader turns it back
 * into an end position.
 */
using System.IO;

internal partial class ShortListRecord : RecordBase
{
    #region Accessors
    internal short GetRecordType()
    {
        return lrf;
    }

    internal void SetRecordType(short value)
    {
        lrf = value;
    }

    internal System.Collections.ArrayList GetShortValues()
    {
        return lrg;
    }

    internal void SetShortValues(System.Collections.ArrayList value)
    {
        lrg = value;
    }

    internal System.Collections.ArrayList GetRecords()
    {
        return lrh;
    }

    internal void SetRecords(System.Collections.ArrayList value)
    {
        lrh = value;
    }

    /// <summary>
    /// For example, two shorts and one item give 3 + 4 + 20 = 27, written as 26.
    /// </summary>
    private int GetDataSize()
    {
        return 3 + GetShortValues().Count * 2 + GetRecords().Count * 20;
    }
    #endregion

    #region Reader
    protected override void ReadContent(BinaryReader reader)
    {
        // Clearing first makes a repeated read replace the lists rather than append to them.
        GetShortValues().Clear();
        GetRecords().Clear();
        int length = BinaryCodec.fkj(reader);
        long end = reader.BaseStream.Position + length - 1L;
        SetRecordType(BinaryCodec.fkh(reader));
        // The loop bound is inclusive, so a type of 1 reads two shorts.
        for (int count = 0; count <= GetRecordType(); count++)
        {
            GetShortValues().Add(reader.ReadInt16());
        }
        // Items are read while the stream is before end; an item that reads past end still ends
        // the loop.
        while (end > reader.BaseStream.Position)
        {
            ItemRecord item = new ItemRecord();
            item.__n5feceb66ffc86f38d952786c(reader);
            GetRecords().Add(item);
        }
    }
    #endregion

    #region Writer
    protected override void WriteContent(BinaryWriter writer)
    {
        BinaryCodec.fkh(writer, GetDataSize() - 1);
        BinaryCodec.fkh(writer, GetRecordType());
        foreach (short value in GetShortValues())
        {
            writer.Write(value);
        }
        foreach (ItemRecord item in GetRecords())
        {
            item.__n353767b239099863e13ca954(writer);
        }
    }
    #endregion

    public ShortListRecord()
    {
        lrg = new System.Collections.ArrayList();
        lrh = new System.Collections.ArrayList();
    }
}
