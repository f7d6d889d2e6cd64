/*
 * Represents blank cells in one row across consecutive columns. The row is kept in firstValue, the
 * first column in secondValue, the inclusive last column in lastColumn, and one 16-bit format
 * index per column in xfIndexes. ReadExtraData derives the index count from the record length and
 * then checks it against the column span. GetCell, CreateBlank and ToRecords expand columns into
 * single blank records. SetCellValue overwrites one column's index, and SplitAt removes a column,
 * leaving pieces on each side. AddToXfIndex adjusts a stored value directly in a raw buffer.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.MulBlank)]
internal partial class MulBlankRecord : ChartCoordinateRecordBase, BiffRecord4
{
    // The format index of each blank cell from the first column on, and the last column.
    private List<ushort> xfIndexes = new List<ushort>();
    private int lastColumn;

    /// <summary>
    /// The first column lives in the base class's secondValue field.
    /// </summary>
    public int GetFirstColumn()
    {
        return this.secondValue;
    }

    public void SetFirstColumn(int value)
    {
        this.secondValue = value;
    }

    public List<ushort> GetIndexes()
    {
        return this.xfIndexes;
    }

    /// <summary>
    /// The list is stored by reference, so later changes by the caller show up in this record.
    /// </summary>
    public void SetIndexes(List<ushort> value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
        }
        this.xfIndexes = value;
    }

    public int GetLastColumn()
    {
        return this.lastColumn;
    }

    public void SetLastColumn(int value)
    {
        this.lastColumn = value;
    }

    public override int MinimumRecordSize
    {
        get { return 6; }
    }

    public MulBlankRecord()
    {
    }

    protected override void ReadExtraData(DataProvider provider, int offset, ExcelVersion version)
    {
        offset -= 2;
        // The payload is made of 2-byte units, so an odd length cannot be valid.
        if (this.m_iLength % 2 != 0)
        {
            throw new RecordFormatException(RecordTableEnumerator.b("", 7));
        }
        // The count is (length - 6) / 2 for 97-2003, with 6 more bytes removed for later versions.
        // For example, a 97-2003 length of 12 gives 3 indexes.
        int count = this.m_iLength - 6;
        if (version != ExcelVersion.Version97to2003)
        {
            count -= 6;
        }
        count /= 2;
        this.xfIndexes = new List<ushort>(count);
        for (int i = 0; i < count; i++)
        {
            this.xfIndexes.Add(provider.ReadUInt16(offset));
            offset += 2;
        }
        // The last column follows the index list and is 16 bits in 97-2003 and 32 bits otherwise.
        if (version != ExcelVersion.Version97to2003)
        {
            this.lastColumn = provider.ReadInt32(offset);
        }
        else
        {
            this.lastColumn = provider.ReadUInt16(offset);
        }
        this.CheckIndexes();
    }

    protected override void WriteExtraData(DataProvider provider, int offset, ExcelVersion version)
    {
        // The record length is refreshed from the current list size before writing.
        this.m_iLength = this.GetStoreSize(version);
        offset -= 2;
        int count = this.xfIndexes.Count;
        for (int i = 0; i < count; i++)
        {
            provider.WriteUInt16(offset, this.xfIndexes[i]);
            offset += 2;
        }
        provider.WriteUInt16(offset, (ushort)this.lastColumn);
    }

    private void CheckIndexes()
    {
        // For example, columns 3 through 5 need exactly 3 indexes.
        if (this.lastColumn - this.secondValue + 1 != this.xfIndexes.Count)
        {
            throw new RecordFormatException(RecordTableEnumerator.b("", 10));
        }
    }

    public ChartBlankRecord GetCell(int column)
    {
        if (column < this.secondValue || column > this.lastColumn)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));
        }
        int index = column - this.secondValue;
        ushort xfIndex = this.xfIndexes[index];
        // The new blank record takes this row, the requested column as Priority and that column's
        // format index.
        ChartBlankRecord blank = (ChartBlankRecord)RecordFactory.CreateRecord(TBIFFRecord.Blank);
        blank.FirstValue = this.firstValue;
        blank.Priority = column;
        blank.ShortValue = xfIndex;
        return blank;
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        // For example, 3 indexes take 12 bytes in 97-2003 and 18 bytes in later versions.
        int size = this.xfIndexes.Count * 2 + 6;
        if (version != ExcelVersion.Version97to2003)
        {
            size += 6;
        }
        return size;
    }

    public static void AddToXfIndex(DataProvider provider, int offset, int length, ExcelVersion version, int delta)
    {
        // This targets the final field of a record at offset whose length excludes a 4-byte
        // lead-in. For example, offset 0 and length 12 in 97-2003 give position 14, holding a
        // 16-bit value. Versions 2007 to 2013 use a 32-bit value 4 bytes back. Any other version
        // throws.
        int position = offset + length + 4;
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                position -= 2;
                provider.WriteInt16(position, (short)(provider.ReadInt16(position) + delta));
                return;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
                position -= 4;
                int value = provider.ReadInt32(position) + delta;
                provider.WriteInt32(position, (short)value);
                return;
            default:
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 13));
        }
    }

    public int GetBlankStoreSize(ExcelVersion version)
    {
        // Single blank record sizes are 10 bytes in 97-2003 and 14 otherwise.
        int size = 10;
        if (version != ExcelVersion.Version97to2003)
        {
            size += 4;
        }
        return size;
    }

    public int GetItemSize()
    {
        return 2;
    }

    public TBIFFRecord GetRecordType()
    {
        return TBIFFRecord.Blank;
    }

    public void SetCellValue(IPrioritized cell)
    {
        int column = cell.Priority;
        int row = ((ChartCoordinateRecordBase)cell).FirstValue;
        ushort xfIndex = ((ChartCoordinateRecordBase)cell).ShortValue;
        // The cell must share this row and fall within the column span. For example, with columns
        // 3 to 5, column 4 updates xfIndexes[1].
        if (this.FirstValue != row || this.secondValue > column || this.lastColumn < column)
        {
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 14));
        }
        this.xfIndexes[column - this.secondValue] = xfIndex;
    }

    public IPrioritized[] SplitAt(int column)
    {
        if (column < this.secondValue || column > this.lastColumn)
        {
            // A column outside the span leaves this record whole, returned alone.
            return new IPrioritized[] { this };
        }
        // The split column itself is dropped. For example, splitting columns 3 to 5 at 3 gives a
        // null left piece and a right piece covering columns 4 and 5.
        IPrioritized left = this.CreateRange(this.secondValue, column - 1);
        IPrioritized right = this.CreateRange(column + 1, this.lastColumn);
        return new IPrioritized[] { left, right };
    }

    private IPrioritized CreateRange(int firstColumn, int lastColumn)
    {
        // An empty span gives null, which happens when the split column sits at either end.
        if (firstColumn > lastColumn)
        {
            return null;
        }
        // A one-column piece becomes a plain blank record instead of a one-entry MulBlank.
        if (firstColumn == lastColumn)
        {
            return this.CreateBlank(firstColumn);
        }
        MulBlankRecord record = (MulBlankRecord)RecordFactory.CreateRecord(TBIFFRecord.MulBlank);
        record.secondValue = firstColumn;
        record.lastColumn = lastColumn;
        record.firstValue = this.firstValue;
        int count = lastColumn - firstColumn + 1;
        List<ushort> list = new List<ushort>(count);
        record.xfIndexes = list;
        // The new record's indexes are copied from the matching slice of this list.
        int index = firstColumn - this.secondValue;
        for (int i = 0; i < count; i++)
        {
            list.Add(this.xfIndexes[index]);
            index++;
        }
        return record;
    }

    private IPrioritized CreateBlank(int column)
    {
        ChartBlankRecord blank = (ChartBlankRecord)RecordFactory.CreateRecord(TBIFFRecord.Blank);
        blank.ShortValue = this.xfIndexes[column - this.secondValue];
        blank.FirstValue = this.FirstValue;
        blank.Priority = column;
        return blank;
    }

    public BiffRecordRaw[] ToRecords(bool flag)
    {
        // ToRecords makes one blank record per column, in ascending column order.
        BiffRecordRaw[] records = new BiffRecordRaw[this.lastColumn - this.secondValue + 1];
        int index = 0;
        for (int column = this.secondValue; column <= this.lastColumn; column++)
        {
            IPrioritized blank = this.CreateBlank(column);
            records[index] = (BiffRecordRaw)blank;
            index++;
        }
        return records;
    }
}
