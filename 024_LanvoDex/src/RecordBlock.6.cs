/*
 * Reads and writes a fixed-size block that holds two lists of entries and a short count. The
 * entries are packed from the block start, and the count sits 511 bytes from that start. The
 * secondary list has one more entry than the primary list, and Write checks this before writing.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;

internal partial class RecordBlock : ClipBase
{
    public RecordBlock()
    {
        this.tot = new ArrayList();
        this.tou = new ArrayList();
    }

    [SpecialName]
    internal ArrayList PrimaryRecords()
    {
        return this.tot;
    }

    [SpecialName]
    internal ArrayList SecondaryRecords()
    {
        return this.tou;
    }

    [SpecialName]
    internal short RecordCount()
    {
        return this.tov;
    }

    [SpecialName]
    internal void SetRecordCount(short value)
    {
        this.tov = value;
    }

    protected override void Read(BinaryReader reader)
    {
        // The count is needed before any entry can be read, so the reader seeks ahead to fetch it
        // and then steps back to the entry area.
        reader.BaseStream.Position += 0x1ffL;
        this.SetRecordCount(BinaryHelper.hmd(reader));
        reader.BaseStream.Position -= 0x200L;
        // The <= test reads count + 1 secondary entries: a count of 2 gives 3 secondary and 2
        // primary entries.
        for (short i = 0; i <= this.RecordCount(); i++)
        {
            this.SecondaryRecords().Add(BinaryHelper.hme(reader));
        }
        for (short i = 0; i < this.RecordCount(); i++)
        {
            this.PrimaryRecords().Add(BinaryHelper.hmd(reader));
        }
    }

    protected override void Write(BinaryWriter writer)
    {
        int num10 = 0;
        if (this.SecondaryRecords().Count - 1 != this.PrimaryRecords().Count)
        {
            throw new Exception(PdfNamedAction.b(string.Empty, num10));
        }
        if (this.PrimaryRecords().Count != this.RecordCount())
        {
            throw new Exception(PdfNamedAction.b(string.Empty, num10));
        }
        long start = writer.BaseStream.Position;
        // foreach unboxes each item, so the lists must hold boxed long and short values exactly or
        // an InvalidCastException is thrown.
        foreach (long record in this.SecondaryRecords())
        {
            BinaryHelper.hmd(writer, record);
        }
        foreach (short record in this.PrimaryRecords())
        {
            BinaryHelper.hmd(writer, record);
        }
        short position = (short) (writer.BaseStream.Position - start);
        if (position >= 0x1ff)
        {
            throw new Exception(PdfNamedAction.b(string.Empty, num10));
        }
        // Zero-fills up to offset 511 so the count lands where Read seeks for it.
        writer.Write(new byte[0x1ff - position]);
        BinaryHelper.hmd(writer, this.RecordCount());
    }
}
