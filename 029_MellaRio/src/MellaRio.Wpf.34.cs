/*
 * Parses and writes several binary workbook records through a DataProvider: each class reads its
 * fields in ReadData or ReadRanges and writes them back in WriteData or WriteRanges.
 * MulBlankRecord holds one row's run of blank cells as a list of format indexes covering columns
 * firstIndex to lastIndex. It can expand that run into single BlankCellRecord objects, split it
 * around a column, or overwrite one cell's format. Several sizes and offsets grow when the version
 * is not Version97to2003, so reading, writing and sizing calls must all be given the same
 * ExcelVersion. LabelSstRecord stores one shared string table index, and LabelRangesRecord keeps
 * two lists of 8-byte range addresses together with their counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[RecordType(TBIFFRecord.MulBlank)]
[CLSCompliant(false)]
internal partial class MulBlankRecord : BiffRecordBase, BiffRecord4
{
    #region Constructors
    public MulBlankRecord()
    {
    }
    #endregion

    #region Methods
    protected override void ReadData(DataProvider provider, int offset, ExcelVersion ver)
    {
        // The index list is read starting two bytes before the given offset; WriteData uses the
        // same shift, so reader and writer stay aligned.
        offset -= 2;

        // Each format index is two bytes, so an odd length cannot hold a whole list and is
        // rejected before any read.
        if (m_iLength % 2 != 0)
            throw new TableLoadException("length");

        // byte size  of indixe list 
        int size = m_iLength - 6;

        // Newer versions carry six more fixed bytes. With m_iLength 12, a 97-2003 record has a
        // 6-byte list holding three indexes, while a newer record of the same length has an empty
        // list.
        if (ver != ExcelVersion.Version97to2003)
            size -= 6;

        size /= 2;
        xfIndexes = new System.Collections.Generic.List<ushort>(size);
        for (int i = 0; i < size; i++)
        {
            xfIndexes.Add(provider.ReadUInt16(offset));
            offset += 2;
        }

        // The last column follows the list: two bytes in the 97-2003 layout, four bytes otherwise.
        if (ver == ExcelVersion.Version97to2003)
            lastIndex = provider.ReadUInt16(offset);
        else
            lastIndex = provider.ReadInt32(offset);

        // firstIndex is not read here, so the list count is checked against whatever value
        // firstIndex already holds.
        CheckValues();
    }

    /// <summary>
    /// The stored length is refreshed from GetStoreSize before writing, so it matches the current
    /// list.
    /// </summary>
    protected override void WriteData(DataProvider provider, int offset, ExcelVersion ver)
    {
        //---------- Get length -----------------

        m_iLength = GetStoreSize(ver);

        offset -= 2;

        int count = xfIndexes.Count;

        for (int i = 0; i < count; i++)
        {
            provider.WriteUInt16(offset, xfIndexes[i]);
            offset += 2;
        }

        // The last column is written as two bytes in every version, cast to ushort.
        provider.WriteUInt16(offset, (ushort)lastIndex);
    }

    private void CheckValues()
    {
        // A run from column 2 to 4 needs exactly three indexes; any other count throws
        // TableLoadException and stops loading the record.
        if (lastIndex - firstIndex + 1 != xfIndexes.Count)
            throw new TableLoadException("xfList.Count");
    }

    /// <summary>
    /// Returns blank cell by column
    /// </summary>
    /// <param name="iCol">column of cell in range</param>
    /// <returns>blank cell by column</returns>
    public BlankCellRecord GetCellAt(int iCol)
    {
        // Columns outside firstIndex..lastIndex have no entry in the list, so they are rejected
        // before indexing.
        if (iCol > lastIndex || iCol < firstIndex)
            throw new System.ArgumentOutOfRangeException("iCol", "Requested column is out of range.");

        // With firstIndex 5, column 7 maps to list position 2.
        int xfIndex = iCol - firstIndex;

        ushort mulIntexNum = xfIndexes[xfIndex];

        BlankCellRecord blank = (BlankCellRecord)RecordFactory.CreateRecord(TBIFFRecord.Blank);


        // The new blank's row field is filled from sheetIndex.
        blank.MulblankRowIndex = this.sheetIndex;



        blank.ColumnIndex = iCol;

        blank.XFormatIndex = (ushort)mulIntexNum;

        return blank;
    }


    /// <summary>
    /// Gets array size to store current record
    /// </summary>
    /// <param name="iVersion">excel book version</param>
    /// <returns>array size to store current record</returns>
    public override int GetDataSize(ExcelVersion iVersion)
    {
        // Two bytes per index plus six fixed bytes, with six more in newer versions. Three indexes
        // give 12 bytes in 97-2003 and 18 otherwise, the same m_iLength that ReadData decodes back
        // to three indexes.
        int result = xfIndexes.Count * 2 + 4 + 2;

        if (iVersion != ExcelVersion.Version97to2003)
            result += 6;

        return result;
    }

    /// <summary>
    /// Adds newindex to a value stored in an already serialized buffer, without building a record;
    /// the value ends at iOffset + reccodeBiffLenth + 4.
    /// </summary>
    public static void AdjustOffsets(DataProvider data, int iOffset, int reccodeBiffLenth, ExcelVersion iVersion, int newindex)
    {

        int offset = iOffset + reccodeBiffLenth + 4;
        switch (iVersion)
        {

            // In 97-2003 the value is two bytes: iOffset 100 and reccodeBiffLenth 10 give offset
            // 112, and a stored 7 with newindex 3 becomes 10.
            case ExcelVersion.Version97to2003:
                offset -= 2;
                int iValue = (int)data.ReadInt16(offset) + newindex;
                data.WriteInt16(offset, (short)iValue);
                break;
            // Newer versions keep four bytes at offset minus 4, and the sum is cast to short
            // before it is written.
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                offset -= 4;
                iValue = data.ReadInt32(offset) + newindex;
                data.WriteInt32(offset, (short)iValue);
                break;
            // Any other version value throws.
            default:
                throw new System.ArgumentOutOfRangeException();
        }

    }

    /// <summary>
    /// A fixed 10 bytes, or 14 outside 97-2003; unlike GetDataSize, it does not depend on the list
    /// length.
    /// </summary>
    public int ComputeSize(ExcelVersion iVersion)
    {
        int result = 10;

        if (iVersion != ExcelVersion.Version97to2003)
            result += 4;

        return result;
    }

    /// <summary>
    /// Overwrites one cell's format in place. The row must equal Row and the column must lie inside
    /// the run, otherwise ArgumentOutOfRangeException is thrown.
    /// </summary>
    public void SetCell(BiffRecord3 record)
    {
        int column = record.Column;
        int row = record.Row;
        ushort xfIndex = record.XfIndex;

        if (Row != row || firstIndex > column || lastIndex < column)
            throw new System.ArgumentOutOfRangeException();

        xfIndexes[column - firstIndex] = xfIndex;
    }

    /// <summary>
    /// The split column is dropped from both parts. A run 2..6 split at 4 gives 2..3 and 5..6, and
    /// split at 2 gives null and 3..6. A column outside the run returns this record alone.
    /// </summary>
    public BiffRecord3[] SplitAt(int column)
    {
        if (column >= firstIndex && column <= lastIndex)
        {
            BiffRecord3 left = CreateSubRecord(firstIndex, column - 1);
            BiffRecord3 right = CreateSubRecord(column + 1, lastIndex);
            return new BiffRecord3[] { left, right };
        }

        return new BiffRecord3[] { this };
    }

    private BiffRecord3 CreateSubRecord(int first, int last)
    {
        // An empty span yields null, which SplitAt returns as a missing side.
        if (first > last)
            return null;

        // A single column becomes a BlankCellRecord instead of a one-entry run.
        if (first == last)
            return CreateBlank(first);

        MulBlankRecord record = (MulBlankRecord)RecordFactory.CreateRecord(TBIFFRecord.MulBlank);
        record.firstIndex = first;
        record.lastIndex = last;
        record.sheetIndex = sheetIndex;

        int count = last - first + 1;
        System.Collections.Generic.List<ushort> list = new System.Collections.Generic.List<ushort>(count);
        record.xfIndexes = list;

        // j starts at the sub-run's position in this list: with firstIndex 2 and first 5, copying
        // begins at position 3.
        for (int i = 0, j = first - firstIndex; i < count; i++, j++)
        {
            list.Add(xfIndexes[j]);
        }

        return record;
    }

    /// <summary>
    /// Builds one blank cell for a column in the run, copying its format from the list and its row
    /// from Row.
    /// </summary>
    private BiffRecord3 CreateBlank(int column)
    {
        BlankCellRecord blank = (BlankCellRecord)RecordFactory.CreateRecord(TBIFFRecord.Blank);
        blank.XFormatIndex = xfIndexes[column - firstIndex];
        blank.MulblankRowIndex = Row;
        blank.ColumnIndex = column;
        return blank;
    }

    /// <summary>
    /// Produces one blank per column in column order, so a run 2..4 gives three records.
    /// </summary>
    public BiffRecordRaw[] ToRawRecords(bool option)
    {
        BiffRecordRaw[] result = new BiffRecordRaw[lastIndex - firstIndex + 1];

        for (int column = firstIndex, i = 0; column <= lastIndex; column++, i++)
        {
            result[i] = (BiffRecordRaw)CreateBlank(column);
        }

        return result;
    }
    #endregion

    #region Properties

    /// <summary>
    /// FirstIndex and LastIndex do no validation; changing either without resizing XfIndexes breaks
    /// the count that CheckValues and GetCellAt rely on.
    /// </summary>
    public int FirstIndex
    {
        get { return firstIndex; }
        set { firstIndex = value; }
    }

    public System.Collections.Generic.List<ushort> XfIndexes
    {
        get { return xfIndexes; }
        set
        {
            // Null is rejected because every method here indexes the list; no length check against
            // the column span is made.
            if (value == null)
                throw new ArgumentNullException();

            xfIndexes = value;
        }
    }

    public int LastIndex
    {
        get { return lastIndex; }
        set { lastIndex = value; }
    }

    /// <summary>
    /// Six fixed bytes, the same constant GetDataSize adds.
    /// </summary>
    public override int FixedDataSize
    {
        get { return 6; }
    }

    /// <summary>
    /// Each sub-entry, one format index, takes two bytes.
    /// </summary>
    public int SubRecordSize
    {
        get { return 2; }
    }

    /// <summary>
    /// Gets record id (BIFF type)
    /// </summary>
    public TBIFFRecord RecordType
    {
        get
        {

            // Reports Blank, the record type that this run expands into.
            return TBIFFRecord.Blank;
        }
    }


    #endregion
}

/// <summary>
/// SpgrContainer record.
/// </summary>
[CLSCompliant(false)]
[MsoRecordsAttribute(MsoRecords.msofbtSpgrContainer)]
internal class SpgrContainerRecord : RecordContainer2
{
    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="SpgrContainerRecord"/> class.
    /// </summary>
    /// <param name="parent">The parent.</param>
    public SpgrContainerRecord(EscherRecord parent)
        : base(parent)
    {
        // Only this constructor sets Version to 15; the constructors that take data leave it to
        // the base constructor.
        Version = 15;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SpgrContainerRecord"/> class.
    /// </summary>
    /// <param name="parent">The parent.</param>
    /// <param name="data">The data.</param>
    /// <param name="offset">The offset.</param>
    public SpgrContainerRecord(EscherRecord parent, byte[] data, int offset)
        : base(parent, data, offset)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SpgrContainerRecord"/> class.
    /// </summary>
    /// <param name="parent">The parent.</param>
    /// <param name="data">The data.</param>
    /// <param name="offset">The offset.</param>
    /// <param name="recHeader">The rec header.</param>
    public SpgrContainerRecord(EscherRecord parent, byte[] data, int offset, BiffRecordProvider recHeader)
        : base(parent, data, offset, recHeader)
    {
    }
    #endregion

}

[RecordType(TBIFFRecord.LabelSST)]
[CLSCompliant(false)]
internal partial class LabelSstRecord : BiffRecordBase, ICloneable
{
    #region Properties

    public int SstIndex
    {
        get { return sstIndex; }
        set
        {
            sstIndex = value;
        }
    }

    /// <summary>
    /// Fixed, array and data sizes are all 10 here, while ComputeStoreSize adds four bytes outside
    /// 97-2003.
    /// </summary>
    public override int FixedDataSize
    {
        get
        {
            return 10;
        }
    }

    public override int ArraySize
    {
        get
        {
            return 10;
        }
    }

    public override int DataSize
    {
        get
        {
            return 10;
        }
    }

    #endregion

    #region Constructors
    public LabelSstRecord()
    {
    }
    #endregion

    #region Methods
    protected override void ReadData(DataProvider provider, int offset, ExcelVersion ver)
    {
        // The index is four bytes read directly at the given offset.
        sstIndex = provider.ReadInt32(offset);
    }

    protected override void WriteData(DataProvider provider, int offset, ExcelVersion ver)
    {
        provider.WriteInt32(offset, sstIndex);
    }

    public override int ComputeStoreSize(ExcelVersion iVersion)
    {
        int result = 10;

        if (iVersion != ExcelVersion.Version97to2003)
            result += 4;

        return result;
    }

    /// <summary>
    /// Patches the index in a serialized buffer at 10 bytes past iOffset, or 14 outside 97-2003;
    /// iOffset 200 writes at 210 or 214. Null data throws.
    /// </summary>
    public static void WriteIndex(DataProvider data, int iOffset, int index, ExcelVersion iVersion)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int offset = iOffset + 10;

        if (iVersion != ExcelVersion.Version97to2003)
            offset += 4;

        data.WriteInt32(offset, index);
    }

    /// <summary>
    /// Reads from the same position WriteIndex uses, so the two round-trip for a given version.
    /// </summary>
    public static int ReadIndex(DataProvider data, int iOffset, ExcelVersion iVersion)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        int offset = iOffset + 10;
        int result;

        if (iVersion != ExcelVersion.Version97to2003)
            offset += 4;

        result = data.ReadInt32(offset);
        return result;
    }
    #endregion
}

/// <summary>
/// LabelRanges record.
/// </summary>
[RecordType(TBIFFRecord.LabelRanges)]
[CLSCompliant(false)]
internal partial class LabelRangesRecord : RawDataRecord
{
    #region Properties

    /// <summary>
    /// Gets number of ranges in the first list
    /// </summary>
    public ushort FirstRangeCount
    {
        get { return firstRangeCount; }
    }

    /// <summary>
    /// Gets array of ranges in the first list or null
    /// </summary>
    public TAddr[] FirstRanges
    {
        get { return firstRanges; }
        set
        {
            // Setting the array also resets its count, with null giving 0, so WriteRanges loops
            // over exactly the array's length.
            firstRanges = value;
            firstRangeCount = (value == null) ? (ushort)0 : (ushort)value.Length;
        }
    }

    /// <summary>
    /// Gets number of ranges in the second list
    /// </summary>
    public ushort SecondRangeCount
    {
        get { return secondRangeCount; }
    }

    /// <summary>
    /// Gets array of ranges in the second list or null
    /// </summary>
    public TAddr[] SecondRanges
    {
        get { return secondRanges; }
        set
        {
            secondRanges = value;
            secondRangeCount = (value == null) ? (ushort)0 : (ushort)value.Length;
        }
    }

    public override int RowIndex
    {
        get
        {
            return 4;
        }
    }

    #endregion

    #region Constructors
    public LabelRangesRecord() { }

    public LabelRangesRecord(Stream stream, out int arraySize)
        : base(stream, out arraySize)
    {
    }

    public LabelRangesRecord(int iLength)
        : base(iLength)
    {
    }
    #endregion

    #region Methods
    /// <summary>
    /// The first count comes from ReadFieldValues, ranges start at offset 2 and each takes 8 bytes,
    /// then a 2-byte second count and its ranges follow. One first range and two second ranges end
    /// at 2+8+2+16 = 28, which must equal m_iLength or TableLoadException is thrown.
    /// </summary>
    public override void ReadRanges()
    {
        ReadFieldValues();
        firstRanges = new TAddr[firstRangeCount];
        int offset = 2;

        for (int i = 0; i < firstRangeCount; i++)
        {
            firstRanges[i] = ReadAddress(offset);
            offset += 8;
        }

        secondRangeCount = ReadUInt16(offset);
        secondRanges = new TAddr[secondRangeCount];
        offset += 2;

        for (int i = 0; i < secondRangeCount; i++)
        {
            secondRanges[i] = ReadAddress(offset);
            offset += 8;
        }

        if (offset != m_iLength)
            throw new TableLoadException();
    }

    /// <summary>
    /// Writes both lists in the layout ReadRanges reads, using the counts kept in sync by the
    /// property setters.
    /// </summary>
    public override void WriteRanges(ExcelVersion iVersion)
    {
        ReadFieldValues();
        int offset = 2;

        for (int i = 0; i < firstRangeCount; i++)
        {
            WriteAddress(offset, firstRanges[i]);
            offset += 8;
        }

        WriteUInt16(offset, secondRangeCount);
        offset += 2;

        for (int i = 0; i < secondRangeCount; i++)
        {
            WriteAddress(offset, secondRanges[i]);
            offset += 8;
        }
    }
    #endregion
}
