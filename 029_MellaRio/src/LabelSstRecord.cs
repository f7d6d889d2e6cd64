/*
 * Stores a 32-bit index after the base cell fields; ReadExtraData and WriteExtraData move it at
 * the offset the base class supplies. The minimum and maximum sizes are both 10, so the record
 * length is fixed. The static ReadIndex and WriteIndex read or patch the index straight in a
 * buffer without building an object. They place it 10 bytes past the given offset, or 14 for any
 * version other than 97-2003.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using System;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.LabelSST)]
internal partial class LabelSstRecord : ChartCoordinateRecordBase, ICloneable
{
    public int GetSstIndex()
    {
        return this.sstIndex;
    }

    public void SetSstIndex(int value)
    {
        this.sstIndex = value;
    }

    public override int MinimumRecordSize => GetRecordSize();
    public int GetRecordSize()
    {
        return 10;
    }

    // The record's fixed data size (the name ShortValue is the xf-index property of the cell record base).
    public int GetDataSize()
    {
        return 10;
    }

    public override int MaximumRecordSize => GetMaximumRecordSize();
    public int GetMaximumRecordSize()
    {
        return 10;
    }

    public LabelSstRecord()
    {
    }

    protected override void ReadExtraData(DataProvider provider, int offset, ExcelVersion version)
    {
        this.sstIndex = provider.ReadInt32(offset);
    }

    protected override void WriteExtraData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteInt32(offset, this.sstIndex);
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        // The 97-2003 format takes 10 bytes and every later version takes 14.
        int result = 10;
        if (version != ExcelVersion.Version97to2003)
        {
            result += 4;
        }
        return result;
    }

    public static void WriteIndex(DataProvider provider, int offset, int value, ExcelVersion version)
    {
        if (provider == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        // For example, offset 100 in a 2007 file puts the index at 114, and in a 97-2003 file at
        // 110.
        offset += 10;
        if (version != ExcelVersion.Version97to2003)
        {
            offset += 4;
        }
        provider.WriteInt32(offset, value);
    }

    public static int ReadIndex(DataProvider provider, int offset, ExcelVersion version)
    {
        if (provider == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }
        offset += 10;
        if (version != ExcelVersion.Version97to2003)
        {
            offset += 4;
        }
        return provider.ReadInt32(offset);
    }
}
