/*
 * Holds one row's run of blank cells from a first to a last column, with one format index per
 * column. ReadIndexes derives the index count from the record length, then reads the last column
 * and checks that the count matches the column span. WriteIndexes stores the indexes back. The
 * split and expand helpers create Blank or smaller MulBlank records through RecordFactory and copy
 * indexes by the position col minus the first column. Every path relies on the list count being
 * the last column minus the first column plus one.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.MulBlank)]
internal class MulBlankRecord : BiffCellRecordBase, CellRecord8
{
    #region Fields
    /// <summary>
    /// There is one format index per column, in column order; element 0 belongs to the first
    /// column.
    /// </summary>
    private List<ushort> m_arrXFormsIndex;
    /// <summary>
    /// Inclusive last column of the run.
    /// </summary>
    private int m_iLastCol;
    #endregion

    #region Properties
    public int FirstColumn
    {
        get { return m_iColumn; }
        set { m_iColumn = value; }
    }

    public List<ushort> XfIndexes
    {
        get { return m_arrXFormsIndex; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("XFormsIndex");
            m_arrXFormsIndex = value;
        }
    }

    public int LastIndex
    {
        get { return m_iLastCol; }
        set { m_iLastCol = value; }
    }

    public override int GetFixedSize
    {
        get { return 6; }
    }

    public int MinimumRecordSize
    {
        get { return 2; }
    }

    public TBIFFRecord GetRecordType
    {
        get { return TBIFFRecord.Blank; }
    }
    #endregion

    #region Constructors
    public MulBlankRecord()
    { }
    #endregion

    #region Methods
    protected override void ReadIndexes(DataProvider provider, int offset, ExcelVersion version)
    {
        // Reading starts two bytes before the given offset.
        offset -= 2;

        if (m_iLength % 2 != 0)
            throw new RecordFormatException();

        // For example, a 97-2003 length of 12 gives (12 - 6) / 2 = 3 indexes, and a newer-version
        // length of 24 gives (24 - 12) / 2 = 6.
        int blankCount = m_iLength - 6;
        if (version != ExcelVersion.Version97to2003)
            blankCount -= 6;

        blankCount /= 2;
        m_arrXFormsIndex = new List<UInt16>(blankCount);
        for (int i = 0; i < blankCount; i++)
        {
            m_arrXFormsIndex.Add(provider.ReadUInt16(offset));
            offset += 2;
        }

        // The last column follows the index list and is 32-bit for newer versions but 16-bit for
        // 97-2003.
        if (version != ExcelVersion.Version97to2003)
            m_iLastCol = provider.ReadInt32(offset);
        else
            m_iLastCol = provider.ReadUInt16(offset);

        ValidateXfCount();
    }

    protected override void WriteIndexes(DataProvider provider, int offset, ExcelVersion version)
    {
        // The stored length is recomputed before writing so that it matches the current index
        // count.
        m_iLength = GetStoreSize(version);

        offset -= 2;
        int count = m_arrXFormsIndex.Count;
        for (int i = 0; i < count; i++)
        {
            provider.WriteUInt16(offset, m_arrXFormsIndex[i]);
            offset += 2;
        }
        provider.WriteUInt16(offset, (ushort)m_iLastCol);
    }

    private void ValidateXfCount()
    {
        // With a first column of 2 and a last column of 4, exactly 3 indexes are required; any
        // other count makes the record malformed.
        if (m_iLastCol - m_iColumn + 1 != m_arrXFormsIndex.Count)
            throw new RecordFormatException();
    }
    #endregion

    #region Extended methods

    /// <summary>
    /// Gets the specific column in a record
    /// </summary>
    public CellRecord3 CreateCellAt(int col)
    {
        if (col < m_iColumn || col > m_iLastCol)
            throw new ArgumentOutOfRangeException();

        // For example, a first column of 3 and col 5 give list position 2.
        int index = col - m_iColumn;
        ushort xfIndex = m_arrXFormsIndex[index];
        CellRecord3 row = (CellRecord3)RecordFactory.CreateRecord(TBIFFRecord.Blank);
        row.RowIndex = m_iRow;
        row.Column = col;
        row.XFormsIndex = xfIndex;
        return row;
    }

    public override int GetDataSize(ExcelVersion version)
    {
        // This mirrors the arithmetic in ReadIndexes: 3 indexes give 12 bytes in 97-2003 and 18
        // bytes otherwise.
        int result = m_arrXFormsIndex.Count * 2 + 6;
        if (version != ExcelVersion.Version97to2003)
            result += 6;
        return result;
    }

    public static void ShiftReference(DataProvider provider, int iOffset, int iColumnCount, ExcelVersion version, int offsetIXFE)
    {
        // This adds offsetIXFE to the format index stored in a raw buffer without building a
        // record. For 97-2003, iOffset 0 and iColumnCount 6 give 0 + 6 + 4 - 2 = 8, and a 16-bit
        // value there is updated; newer versions read a 32-bit value 4 bytes earlier. Other
        // versions throw.
        int ixfeOffset = iOffset + iColumnCount + 4;
        int newIXFE;
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                ixfeOffset -= 2;
                newIXFE = provider.ReadInt16(ixfeOffset) + offsetIXFE;
                provider.WriteInt16(ixfeOffset, (short)newIXFE);
                break;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
                ixfeOffset -= 4;
                newIXFE = provider.ReadInt32(ixfeOffset) + offsetIXFE;
                provider.WriteInt32(ixfeOffset, (short)newIXFE);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public int GetSizeInBytes(ExcelVersion version)
    {
        // Returns 10 bytes for 97-2003 and 14 bytes otherwise.
        int ixfe = 10;
        if (version != ExcelVersion.Version97to2003)
            ixfe += 4;
        return ixfe;
    }

    #endregion

    #region Public Methods

    public void SetItem(BiffRecord2 record)
    {
        int column = record.Column;
        int row = record.RowIndex;
        ushort xfIndex = record.XFormsIndex;

        // The record must be in this row and inside the column span; its format index replaces the
        // one stored for that column.
        if (RowIndex != row || m_iColumn > column || m_iLastCol < column)
            throw new ArgumentOutOfRangeException();

        m_arrXFormsIndex[column - m_iColumn] = xfIndex;
    }

    public BiffRecord2[] SplitRange(int columnIndex)
    {
        // If the column lies outside the run, the record is returned unchanged as a single-element
        // array.
        if (columnIndex < m_iColumn || columnIndex > m_iLastCol)
            return new BiffRecord2[1] { this };

        // The split column itself is dropped. For a run 2..6 split at 2, left is null and right is
        // a MulBlank for 3..6; either side becomes a single Blank when only one column remains.
        BiffRecord2 left = CreateRange(m_iColumn, columnIndex - 1);
        BiffRecord2 right = CreateRange(columnIndex + 1, m_iLastCol);

        BiffRecord2[] blanks = new BiffRecord2[2];
        blanks[0] = left;
        blanks[1] = right;
        return blanks;
    }

    /// <summary>
    /// Gets array of BiffRecordRaw.
    /// </summary>
    public BiffRecordRaw[] ToRawRecords(bool single)
    {
        // Expands the run into one Blank record per column, each keeping its own format index.
        BiffRecordRaw[] arrBlanks = new BiffRecordRaw[m_iLastCol - m_iColumn + 1];
        int index = 0;
        for (int col = m_iColumn; col <= m_iLastCol; col++)
        {
            arrBlanks[index] = (BiffRecordRaw)CreateSingleBlank(col);
            index++;
        }
        return arrBlanks;
    }
    #endregion

    #region Private Methods

    private BiffRecord2 CreateRange(int iStartCol, int iEndCol)
    {
        // Returns null for an empty range and a plain Blank for a one-column range; only two or
        // more columns give a new MulBlank.
        if (iStartCol > iEndCol)
            return null;

        if (iStartCol == iEndCol)
            return CreateSingleBlank(iStartCol);

        MulBlankRecord blanks = (MulBlankRecord)RecordFactory.CreateRecord(TBIFFRecord.MulBlank);
        blanks.m_iColumn = iStartCol;
        blanks.m_iLastCol = iEndCol;
        blanks.m_iRow = m_iRow;

        int blankCount = iEndCol - iStartCol + 1;
        List<UInt16> arrBlanks = new List<UInt16>(blankCount);
        blanks.m_arrXFormsIndex = arrBlanks;

        // Copying starts at the sub-range's position in this list, so for a run starting at 2, a
        // range 4..5 copies elements 2 and 3.
        int indexFXF = iStartCol - m_iColumn;
        for (int tOffset = 0; tOffset < blankCount; tOffset++)
        {
            arrBlanks.Add(m_arrXFormsIndex[indexFXF]);
            indexFXF++;
        }

        return blanks;
    }

    private BiffRecord2 CreateSingleBlank(int col)
    {
        CellRecord3 blank = (CellRecord3)RecordFactory.CreateRecord(TBIFFRecord.Blank);
        blank.XFormsIndex = m_arrXFormsIndex[col - m_iColumn];
        blank.RowIndex = RowIndex;
        blank.Column = col;
        return blank;
    }

    #endregion
}
