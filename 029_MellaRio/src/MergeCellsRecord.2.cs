/*
 * Reads and writes a list of merged cell ranges stored as a 2-byte count followed by 8 bytes per
 * range: first row, last row, first column and last column, each a UInt16. ParseStructure reads
 * the count, checks the record length against it and then fills the array, and InfillInternalData
 * writes the same layout back in the same order. The count field and the array are kept in step by
 * ParseStructure, the Ranges setter and CopyRanges, and the write loop relies on the count
 * matching the array length. CellRange2 holds one inclusive range.
 */
using System;
using System.Drawing;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// MERGECELLS Record.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.MergeCells)]
internal class MergeCellsRecord : BiffRecordRaw, IRecordStorage
{
	public const int DEF_RECORD_ID = 0x0403;
    const int REF_COUNT_SIZE = 2;
	const int REF_SIZE = 8;

	#region Private members
	[FieldLayout(0, 2)]
	UInt16 m_cCFRecWithMergeRanges;
	/// <summary>
	/// Its length is expected to equal m_cCFRecWithMergeRanges, because GetStoreSize8 sizes the
	/// record from the array while the write loop runs on the count.
	/// </summary>
	CellRange2[] m_lstMergedRange;
	#endregion

	#region Properties
	[CLSCompliant(false)]
    public UInt16 RangeCount
	{
		get { return m_cCFRecWithMergeRanges; }
	}

	/// <summary>
	/// Gets or sets the array of ranges.
	/// </summary>
    /// <remarks>Value to set cannot be null.</remarks>
	public CellRange2[] Ranges
	{
		get { return m_lstMergedRange; }
        set
        {
            m_lstMergedRange = value;
            // The length is narrowed to 16 bits, so in an unchecked context an array of 65536
            // ranges would store a count of 0.
            m_cCFRecWithMergeRanges = (UInt16)m_lstMergedRange.Length;
        }
	}
	#endregion

	#region Constructors

    public MergeCellsRecord()
    {
    }

    public MergeCellsRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public MergeCellsRecord(int iReserve)
        : base(iReserve)
    {
    }

	#endregion

	#region MergeCells Members

    /// <summary>
    /// Gets the size of the record header.
    /// </summary>
	public override int GetHeaderSize
	{
        get
        {
            return REF_COUNT_SIZE;
        }
	}

	public override void ParseStructure(DataProvider provider, int iOffset, int iSize, ExcelVersion version)
	{
		m_cCFRecWithMergeRanges = provider.ReadUInt16(iOffset);
		iOffset += REF_COUNT_SIZE;

		m_lstMergedRange = new CellRange2[m_cCFRecWithMergeRanges];
		// The check runs after the count is read and before any range is read, so a record whose
		// length does not match the count fails before reading past its data.
		RecognizeDataType();

        for (int i = 0; i < m_cCFRecWithMergeRanges; i++)
        {
            // The four UInt16 values are read in the same order as the constructor's parameters:
            // first row, last row, first column, last column.
            m_lstMergedRange[i] = new CellRange2(
                provider.ReadUInt16(iOffset),
                provider.ReadUInt16(iOffset + 2),
                provider.ReadUInt16(iOffset + 4),
                provider.ReadUInt16(iOffset + 6));
            iOffset += REF_SIZE;
        }
	}

	public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
	{
		provider.WriteUInt16(iOffset, m_cCFRecWithMergeRanges);
		m_iLength = GetStoreSize(version);
		iOffset += REF_COUNT_SIZE;

        for( int i = 0; i < m_cCFRecWithMergeRanges; i++)
        {
            // Each bound is cast to UInt16, so a negative value or a value above 65535 wraps
            // instead of failing.
            provider.WriteUInt16(iOffset, (UInt16)m_lstMergedRange[i].FirstRow );
            provider.WriteUInt16(iOffset + 2, (UInt16)m_lstMergedRange[i].LastRow);
            provider.WriteUInt16(iOffset + 4, (UInt16)m_lstMergedRange[i].FirstColumn);
            provider.WriteUInt16(iOffset + 6, (UInt16)m_lstMergedRange[i].LastColumn);
            iOffset += REF_SIZE;
        }
	}

	/// <summary>
	/// Checks that datasize constitues sensible number.
	/// </summary>
	private void RecognizeDataType()
	{
		// The record length must equal 2 plus 8 per range. For example, a count of 3 requires
		// m_iLength to be 26.
		if (m_iLength != m_cCFRecWithMergeRanges * REF_SIZE + REF_COUNT_SIZE ||
			(m_iLength - REF_COUNT_SIZE) % REF_SIZE != 0)
		{
			throw new RecordFormatException(RecordTableEnumerator.b("", 0));
		}
	}

    /// <summary>
    /// Gets the length of this record.
    /// </summary>
    /// <param name="iExcelVersion">Excel version.</param>
    /// <returns>Length of this record.</returns>
	public override int GetStoreSize8(ExcelVersion iExcelVersion)
	{
        // For example, 4 ranges give 2 + 4 * 8 = 34 bytes.
        return REF_COUNT_SIZE + m_lstMergedRange.Length * REF_SIZE;
	}
    #endregion


    /// <summary>
    /// Copies ranges from the specified array.
    /// </summary>
    /// <param name="startIndex">Index of the first range to copy.</param>
    /// <param name="count">Number of ranges to copy.</param>
    /// <param name="ranges">The ranges.</param>
    public void CopyRanges(int startIndex, int count, CellRange2[] ranges)
    {
        if (ranges == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));

        int iSrcLen = ranges.Length;

        if (startIndex < 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 3));

        // For example, with a source of 5 ranges, startIndex 2 and count 3 is accepted, but
        // startIndex 3 and count 3 throws because 6 > 5.
        if (count < 0 || startIndex + count > iSrcLen)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 3));

        // A new array is created only when the size changes. When the size is the same, the
        // existing array is overwritten in place, so an array obtained earlier from Ranges sees
        // the copied values.
        if (m_cCFRecWithMergeRanges != count)
        {
            m_lstMergedRange = new CellRange2[count];
            m_cCFRecWithMergeRanges = (UInt16)count;
        }

        Array.Copy(ranges, startIndex, m_lstMergedRange, 0, count);
    }

    /// <summary>
    /// Merged range of cells.
    /// </summary>
    [CLSCompliant(false)]
    internal class CellRange2 : ICloneable
    {
        private int m_iFirstRow;
        private int m_iLastRow;
        private int m_iFirstColumn;
        private int m_iLastColumn;

        private CellRange2()
        {
        }

        public CellRange2(CellRange2 range)
            : this(range.FirstRow, range.LastRow, range.FirstColumn, range.LastColumn)
        {
        }

        public CellRange2(int firstRow, int lastRow, int firstColumn, int lastColumn)
        {
            m_iFirstRow = firstRow;
            m_iLastRow = lastRow;
            m_iFirstColumn = firstColumn;
            m_iLastColumn = lastColumn;
        }

        public int FirstRow
        {
            get { return m_iFirstRow; }
        }

        public int LastRow
        {
            get { return m_iLastRow; }
            set { m_iLastRow = value; }
        }

        public int FirstColumn
        {
            get { return m_iFirstColumn; }
        }

        public int LastColumn
        {
            get { return m_iLastColumn; }
            set { m_iLastColumn = value; }
        }

        /// <summary>
        /// Gets the number of cells in the range.
        /// </summary>
        public int Area
        {
            // The bounds are inclusive. For example, rows 2 to 4 and columns 1 to 1 give 3 * 1 = 3
            // cells.
            get { return (m_iLastRow - m_iFirstRow + 1) * (m_iLastColumn - m_iFirstColumn + 1); }
        }

        /// <summary>
        /// Moves the range by the specified number of rows and columns.
        /// </summary>
        public void Offset(int rowDelta, int columnDelta)
        {
            m_iLastRow += rowDelta;
            m_iFirstRow += rowDelta;
            m_iFirstColumn += columnDelta;
            m_iLastColumn += columnDelta;
        }

        internal Rectangle ToRectangle()
        {
            // FromLTRB takes the inclusive last column and row as right and bottom, so a
            // single-cell range gives a rectangle with width 0 and height 0.
            return Rectangle.FromLTRB(m_iFirstColumn, m_iFirstRow, m_iLastColumn, m_iLastRow);
        }

        public object Clone()
        {
            // All four fields are ints, so the clone is fully independent of the original.
            return MemberwiseClone();
        }

        public static bool AreEqual(CellRange2 range1, CellRange2 range2)
        {
            if (range1 == null)
                return range2 == null;

            if (range2 == null)
                return false;

            // The cast to object sends the call to the Equals override, which compares all four
            // bounds.
            return range1.Equals((object)range2);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            CellRange2 range = obj as CellRange2;

            // An argument that is not a CellRange2 throws instead of returning false.
            if (range == null)
                throw new ArgumentException(RecordTableEnumerator.b("", 4));

            if (m_iFirstColumn != range.m_iFirstColumn)
                return false;

            if (m_iLastColumn != range.m_iLastColumn)
                return false;

            if (m_iFirstRow != range.m_iFirstRow)
                return false;

            return m_iLastRow == range.m_iLastRow;
        }

        public override int GetHashCode()
        {
            // Equal ranges give equal hashes because the OR combines the same four values. Ranges
            // with the same bounds in different positions also collide.
            return m_iFirstColumn.GetHashCode() | m_iLastColumn.GetHashCode() | m_iLastRow.GetHashCode() | m_iFirstRow.GetHashCode();
        }
    }
}
