using System;
using System.Linq;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using Spire.License;
using System.IO;

/// <summary>
/// Represents an extended column format (COLINFO) record.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ColumnInfo)]
internal class ColumnInfoRecord : BiffRecordRaw, ICloneableCell, IComparable, IRecordStorage, IOutlineItem
{
	#region Constants
	/// <summary>
	/// Mask used for column level reading
	/// </summary>
	private const ushort MASK_LEVEL = 0x0700;

	/// <summary>
	/// Minimum record size
	/// </summary>
	private const int MinimumRecordSize = 12;
	#endregion

	#region Private Fields
	[FieldLayout( 0, 2 )]
	private ushort m_firstColumnIndex;
	[FieldLayout( 2, 2 )]
	private ushort m_lastColumnIndex;
	[FieldLayout( 4, 2 )]
    private ushort m_columnWidth = 2340;

	[FieldLayout( 6, 2 )]
	private ushort m_formatIndex = 0x000F;

	[FieldLayout( 8, 2 )]
    private ushort m_iOptions;
    [FieldLayout(10, 2)]
    private ushort m_iWsInfo = 0x4;

    [FieldLayout(8, 0, TFieldType.Bit)]
    private bool m_IsHidden;

    [FieldLayout(8, 2, TFieldType.Bit)]
    private bool m_IsCollapsed;
    [FieldLayout(8, 1, TFieldType.Bit)]
    private bool m_IsGroupBorder;

    [FieldLayout(8, 3, TFieldType.Bit)]
    private bool m_IsStandardWidth;

    [FieldLayout(9, 4, TFieldType.Bit)]
    private bool m_IsReserved;
	#endregion

	#region Properties
	/// <summary>
	/// Gets the reserved value stored after the option flags
	/// </summary>
	public ushort GetReserved()
	{
		return m_iWsInfo;
	}

	/// <summary>
	/// Gets the first column affected by this structure
	/// </summary>
	public ushort GetFirstColumn()
	{
		return m_firstColumnIndex;
	}

	/// <summary>
	/// Sets the first column affected by this structure
	/// </summary>
	public void SetFirstColumn(ushort value)
	{
		m_firstColumnIndex = value;
	}

	/// <summary>
	/// Gets the last column affected by this structure
	/// </summary>
	public ushort GetLastColumn()
	{
		return m_lastColumnIndex;
	}

	/// <summary>
	/// Sets the last column affected by this structure
	/// </summary>
	public void SetLastColumn(ushort value)
	{
		m_lastColumnIndex = value;
	}

	/// <summary>
	/// Gets width of the affected columns
	/// </summary>
	public ushort GetWidth()
	{
		return m_columnWidth;
	}

	/// <summary>
	/// Sets width of the affected columns
	/// </summary>
	public void SetWidth(ushort value)
	{
		m_columnWidth = value;
	}

	/// <summary>
	/// Gets an index to the cell which holds the default format
	/// for the affected columns
	/// </summary>
	public ushort GetFormatIndex()
	{
		return m_formatIndex;
	}

	/// <summary>
	/// Sets an index to the cell which holds the default format
	/// for the affected columns
	/// </summary>
	public void SetFormatIndex(ushort value)
	{
		m_formatIndex = value;
	}

	/// <summary>
    /// Gets a value indicating whether columns are hidden
	/// </summary>
    public bool GetHidden()
	{
        return m_IsHidden;
	}

	/// <summary>
    /// Sets a value indicating whether columns are hidden
	/// </summary>
    public void SetHidden(bool value)
	{
        m_IsHidden = value;
	}

	/// <summary>
	/// Gets the best fit flag
	/// </summary>
    internal bool GetBestFit()
	{
		return m_IsCollapsed;
	}

	/// <summary>
	/// Sets the best fit flag
	/// </summary>
    internal void SetBestFit(bool value)
	{
		m_IsCollapsed = value;
	}

	/// <summary>
	/// Gets the user set flag
	/// </summary>
    internal bool GetUserSet()
	{
		return  m_IsGroupBorder;
	}

	/// <summary>
	/// Sets the user set flag
	/// </summary>
    internal void SetUserSet(bool value)
	{
		m_IsGroupBorder = value;
	}

	/// <summary>
    /// Gets the style flag stored in bit 3 of the options
	/// </summary>
	internal bool GetStyle()
	{
		return m_IsStandardWidth;
	}

	/// <summary>
    /// Sets the style flag stored in bit 3 of the options
	/// </summary>
	internal void SetStyle(bool value)
	{
		m_IsStandardWidth = value;
	}

    /// <summary>
    /// Gets the outline level of the column.
    /// </summary>
    /// <returns>The outline level.</returns>
    public ushort GetOutlineLevel()
    {
        return (ushort)((m_iOptions & MASK_LEVEL) >> 8);
    }

    /// <summary>
    /// Sets the outline level of the column. 
    /// The value is limited to [ 0 ; 7 ].
    /// </summary>
    /// <exception cref="System.ArgumentOutOfRangeException">
    /// if value is out of range.
    /// </exception>
    public void SetOutlineLevel(ushort value)
    {
        if (value > 7)
            throw new ArgumentOutOfRangeException();
        BiffRecordRaw.SetInt16Bit(ref m_iOptions, MASK_LEVEL, (ushort)(value << 8));
    }

    /// <summary>
    /// Gets a value indicating whether the column group is collapsed.
    /// </summary>
    public bool GetCollapsed()
    {
        return m_IsReserved;
    }

    /// <summary>
    /// Sets a value indicating whether the column group is collapsed.
    /// </summary>
    public void SetCollapsed(bool value)
    {
        m_IsReserved = value;
    }

	/// <summary>
	/// Gets size of the fixed data part
	/// </summary>
    public int GetFixedDataSize()
	{
		return 10;
	}

	/// <summary>
	/// Gets minimum length of record data part
	/// </summary>
    public int GetMinimumRecordSize()
	{
		return MinimumRecordSize;
	}
	#endregion

	#region Constructors
	/// <summary>
	/// Constructor
	/// </summary>
	public ColumnInfoRecord()
	{
	}

	/// <summary>
	/// Constructor to create new object form Excel file
	/// </summary>
	/// <param name="stream">stream with record data</param>
	/// <param name="length">length of read data</param>
    public ColumnInfoRecord(System.IO.Stream stream, out int length)
        : base(stream, out length)
    {
    }

	/// <summary>
	/// Constructor to create new object form Excel file
	/// </summary>
	/// <param name="recordCode">The record code of this record</param>
	public ColumnInfoRecord(int recordCode)
		: base(recordCode)
	{
    }
	#endregion

	#region Methods
	/// <summary>
	/// Parse raw data from memory to Biff Record properties
	/// </summary>
	/// <param name="visitProvider">data provider</param>
	/// <param name="offset">offset in array where data starts</param>
	/// <param name="dataSize">size of record data</param>
	/// <param name="version">The excel version of this record.</param>
	public override void ParseStructure(DataProvider visitProvider,
	                                    int offset, int dataSize, ExcelVersion version)
	{
		m_firstColumnIndex = visitProvider.ReadUInt16( offset );
		m_lastColumnIndex = visitProvider.ReadUInt16( offset + 2 );

        m_columnWidth = visitProvider.ReadUInt16(offset + 4);
		m_formatIndex = visitProvider.ReadUInt16( offset + 6 );

        m_iOptions = visitProvider.ReadUInt16(offset + 8);
        m_IsHidden = visitProvider.ReadBit(offset + 8, 0);
        m_IsGroupBorder = visitProvider.ReadBit(offset + 8, 1);
        m_IsCollapsed = visitProvider.ReadBit(offset + 8, 2);
        m_IsStandardWidth = visitProvider.ReadBit(offset + 8, 3);
        m_IsReserved = visitProvider.ReadBit(offset + 9, 4);

        if(dataSize > MinimumRecordSize)
        {
            m_iWsInfo = visitProvider.ReadUInt16(offset + 10);
        }
		m_iLength = MinimumRecordSize;
	}

	/// <summary>
	/// Infills internal data withdata of Biff record
	/// </summary>
	/// <param name="visitProvider">data provider</param>
	/// <param name="offset">offset in array where data starts</param>
	/// <param name="version">The excel version of this record.</param>
	public override void InfillInternalData(DataProvider visitProvider,
	                                        int offset, ExcelVersion version)
	{
		visitProvider.WriteUInt16( offset, m_firstColumnIndex );
		visitProvider.WriteUInt16( offset + 2, m_lastColumnIndex );

        visitProvider.WriteUInt16(offset + 4, m_columnWidth);
		visitProvider.WriteUInt16( offset + 6, m_formatIndex );

        visitProvider.WriteUInt16(offset + 8, m_iOptions);
        visitProvider.WriteBit(offset + 8, m_IsHidden, 0);
        visitProvider.WriteBit(offset + 8, m_IsGroupBorder, 1);
        visitProvider.WriteBit(offset + 8, m_IsCollapsed, 2);
        visitProvider.WriteBit(offset + 8, m_IsStandardWidth, 3);
        visitProvider.WriteBit(offset + 9, m_IsReserved, 4);
        visitProvider.WriteUInt16(offset + 10, m_iWsInfo);
	}

	/// <summary>
	/// Returns length of array representing this variable
	/// </summary>
	/// <param name="version">The excel version of this record.</param>
	/// <returns>Record length</returns>
	public override int GetStoreSize(ExcelVersion version)
	{
		return 12;
	}

	/// <summary>
	/// Compares the format settings of this record with another record.
	/// </summary>
	public int CompareTo( object obj )
	{
		if( ! ( obj is ColumnInfoRecord ) )
			return -1;

        ColumnInfoRecord info = (ColumnInfoRecord)obj;
        ushort outlineLevel = GetOutlineLevel();
		int cmp = outlineLevel.CompareTo( info.GetOutlineLevel() );
        if (cmp != 0)
            return cmp;

		cmp = m_formatIndex.CompareTo( info.m_formatIndex );
        if (cmp != 0)
            return cmp;

        cmp = m_columnWidth.CompareTo(info.m_columnWidth);
        if (cmp != 0)
            return cmp;

        cmp = m_IsHidden.CompareTo(info.m_IsHidden);
        if (cmp != 0)
            return cmp;

        cmp = m_IsReserved.CompareTo(info.m_IsReserved);
        if (cmp != 0)
            return cmp;

        cmp = m_iWsInfo.CompareTo(info.m_iWsInfo);
        if (cmp != 0)
            return cmp;

		return 0;
	}

    public void ResetDefaults()
    {
        m_columnWidth = 2340;
        m_iOptions = 0;
        m_IsHidden = false;
        m_IsReserved = false;
        m_iWsInfo = 4;
    }
	#endregion

    ushort ICloneableCell.GetIndex()
    {
        return GetFirstColumn();
    }

    void ICloneableCell.SetIndex(ushort value)
    {
        SetFirstColumn(value);
        SetLastColumn(value);
    }
}
