/*
 * Holds a pivot table view definition record as a 44-byte block of 16-bit words followed by the
 * row and column caption strings. AfterDataLoaded decodes the loaded Data into fields, and
 * InfillInternalData rebuilds Data from them. The word at offset 36 is read both whole and as
 * separate flag bits, so the flag fields and ReservedWordThree describe the same bytes. Caption
 * setters keep the length words at offsets 40 and 42 in step with the strings.
 */
using System;

using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotViewDefinition)]
internal class PivotViewDefinitionRecord : RawDataRecord
{
	private ushort m_usFirstRow;

	private ushort m_usFirstColumn;

	private ushort m_usFirstDataRow;

	private ushort m_usFirstDataColumn;

	private ushort m_usRowPageCount;

	private ushort m_usColumnPageCount;

	private ushort m_usPageWrapCount;

	private ushort m_usOptionFlags;

	private ushort m_usRowFieldCount;

	private ushort m_usColumnFieldCount;

	/// <summary>
	/// Signed, unlike the other counts; both constructors start it at -1, and AfterDataLoaded
	/// overwrites it.
	/// </summary>
	private short m_sPageFieldCount;

	private ushort m_usDataFieldCount;

	private ushort m_usAutoFormatIndex;

	private ushort m_usCacheIndex;

	private ushort m_usPivotTableFlags;

	private ushort m_usDataAxisPosition;

	private ushort m_usReservedWord;

	private ushort m_usReservedWordTwo;

	/// <summary>
	/// Same bytes as the flag fields below; on write the word goes in first and the flags then
	/// overwrite their bits.
	/// </summary>
	private ushort m_usReservedWordThree;

	private bool m_bIsRowGrandTotals;

	private bool m_bIsColumnGrandTotals;

	private bool m_bShowDrillIndicators;

	private bool m_bShowPageMultipleItems;

	private bool m_bUseAutoFormat;

	private bool m_bPreserveFormatting;

	private bool m_bShowItemsWithNoData;

	private bool m_bIsCompact;

	private bool m_bIsOutline;

	private ushort m_usPageFieldFlags;

	private ushort m_usRowCaptionLength;

	private ushort m_usColumnCaptionLength;

	/// <summary>
	/// Start empty so a new record writes zero-length captions.
	/// </summary>
	private string m_sRowFieldCaption = String.Empty;

	private string m_sColumnFieldCaption = String.Empty;

	#region Properties

	/// <summary>
	/// Plain accessors over the fields; values only reach the bytes on the next InfillInternalData
	/// call.
	/// </summary>
	public ushort FirstRow
	{
		get { return m_usFirstRow; }
		set { m_usFirstRow = value; }
	}

	public ushort FirstColumn
	{
		get { return m_usFirstColumn; }
		set { m_usFirstColumn = value; }
	}

	public ushort FirstDataRow
	{
		get { return m_usFirstDataRow; }
		set { m_usFirstDataRow = value; }
	}

	public ushort FirstDataColumn
	{
		get { return m_usFirstDataColumn; }
		set { m_usFirstDataColumn = value; }
	}

	public ushort RowPageCount
	{
		get { return m_usRowPageCount; }
		set { m_usRowPageCount = value; }
	}

	public ushort ColumnPageCount
	{
		get { return m_usColumnPageCount; }
		set { m_usColumnPageCount = value; }
	}

	public ushort PageWrapCount
	{
		get { return m_usPageWrapCount; }
		set { m_usPageWrapCount = value; }
	}

	public ushort OptionFlags
	{
		get { return m_usOptionFlags; }
		set { m_usOptionFlags = value; }
	}

	/// <summary>
	/// No setter: only AfterDataLoaded assigns this count, so a new record writes 0.
	/// </summary>
	public ushort RowFieldCount
	{
		get { return m_usRowFieldCount; }
	}

	public ushort ColumnFieldCount
	{
		get { return m_usColumnFieldCount; }
		set { m_usColumnFieldCount = value; }
	}

	public short PageFieldCount
	{
		get { return m_sPageFieldCount; }
		set { m_sPageFieldCount = value; }
	}

	public ushort DataFieldCount
	{
		get { return m_usDataFieldCount; }
		set { m_usDataFieldCount = value; }
	}

	public ushort AutoFormatIndex
	{
		get { return m_usAutoFormatIndex; }
		set { m_usAutoFormatIndex = value; }
	}

	public ushort CacheIndex
	{
		get { return m_usCacheIndex; }
		set { m_usCacheIndex = value; }
	}

	public ushort PivotTableFlags
	{
		get { return m_usPivotTableFlags; }
		set { m_usPivotTableFlags = value; }
	}

	public ushort DataAxisPosition
	{
		get { return m_usDataAxisPosition; }
		set { m_usDataAxisPosition = value; }
	}

	public ushort ReservedWord
	{
		get { return m_usReservedWord; }
		set { m_usReservedWord = value; }
	}

	public ushort ReservedWordTwo
	{
		get { return m_usReservedWordTwo; }
		set { m_usReservedWordTwo = value; }
	}

	public ushort ReservedWordThree
	{
		get { return m_usReservedWordThree; }
	}

	public bool IsRowGrandTotals
	{
		get { return m_bIsRowGrandTotals; }
		set { m_bIsRowGrandTotals = value; }
	}

	public bool IsColumnGrandTotals
	{
		get { return m_bIsColumnGrandTotals; }
		set { m_bIsColumnGrandTotals = value; }
	}

	public bool ShowDrillIndicators
	{
		get { return m_bShowDrillIndicators; }
		set { m_bShowDrillIndicators = value; }
	}

	public bool ShowPageMultipleItems
	{
		get { return m_bShowPageMultipleItems; }
		set { m_bShowPageMultipleItems = value; }
	}

	public bool UseAutoFormat
	{
		get { return m_bUseAutoFormat; }
		set { m_bUseAutoFormat = value; }
	}

	public bool PreserveFormatting
	{
		get { return m_bPreserveFormatting; }
		set { m_bPreserveFormatting = value; }
	}

	public bool ShowItemsWithNoData
	{
		get { return m_bShowItemsWithNoData; }
		set { m_bShowItemsWithNoData = value; }
	}

	public bool IsCompact
	{
		get { return m_bIsCompact; }
		set { m_bIsCompact = value; }
	}

	public bool IsOutline
	{
		get { return m_bIsOutline; }
		set { m_bIsOutline = value; }
	}

	public ushort PageFieldFlags
	{
		get { return m_usPageFieldFlags; }
		set { m_usPageFieldFlags = value; }
	}

	/// <summary>
	/// Read-only; set by AfterDataLoaded or by the caption setters.
	/// </summary>
	public ushort RowCaptionLength
	{
		get { return m_usRowCaptionLength; }
	}

	public ushort ColumnCaptionLength
	{
		get { return m_usColumnCaptionLength; }
	}

	public string RowFieldCaption
	{
		get { return m_sRowFieldCaption; }
		// The (ushort) cast keeps the low 16 bits in the default unchecked context, so "Rows"
		// stores 4 but a 70000-character string would store 4464.
		set
		{
			if (value == null)
				throw new ArgumentNullException("value");
			m_sRowFieldCaption = value;
			m_usRowCaptionLength = (ushort)value.Length;
		}
	}

	public string ColumnFieldCaption
	{
		get { return m_sColumnFieldCaption; }
		set
		{
			if (value == null)
				throw new ArgumentNullException("value");
			m_sColumnFieldCaption = value;
			m_usColumnCaptionLength = (ushort)value.Length;
		}
	}

	#endregion


	#region Construct
	public PivotViewDefinitionRecord()
		: base()
	{
		m_sPageFieldCount = -1;
	}

	public PivotViewDefinitionRecord(int nOffset)
		: base(nOffset)
	{
		m_sPageFieldCount = -1;
	}
	#endregion


	/// <summary>
	/// Every offset is fixed, so the layout here must match InfillInternalData's writes offset for
	/// offset.
	/// </summary>
	public override void AfterDataLoaded()
	{
		m_usFirstRow = ReadUInt16(0);
		m_usFirstColumn = ReadUInt16(2);
		m_usFirstDataRow = ReadUInt16(4);
		m_usFirstDataColumn = ReadUInt16(6);
		m_usRowPageCount = ReadUInt16(8);
		m_usColumnPageCount = ReadUInt16(10);
		m_usPageWrapCount = ReadUInt16(12);
		m_usOptionFlags = ReadUInt16(14);
		m_usRowFieldCount = ReadUInt16(16);
		m_usColumnFieldCount = ReadUInt16(18);
		// ReadInt16 keeps the sign, so a stored 0xFFFF comes back as -1.
		m_sPageFieldCount = ReadInt16(20);
		m_usDataFieldCount = ReadUInt16(22);
		m_usAutoFormatIndex = ReadUInt16(24);
		m_usCacheIndex = ReadUInt16(26);
		m_usPivotTableFlags = ReadUInt16(28);
		m_usDataAxisPosition = ReadUInt16(30);
		m_usReservedWord = ReadUInt16(32);
		m_usReservedWordTwo = ReadUInt16(34);
		m_usReservedWordThree = ReadUInt16(36);

		// Bits of byte 36 (bit 2 is not mapped) and byte 37; e.g. byte 36 = 0x83 sets
		// IsRowGrandTotals, IsColumnGrandTotals and ShowItemsWithNoData, with the others false.
		m_bIsRowGrandTotals = this.ReadBit(36, 0);
		m_bIsColumnGrandTotals = this.ReadBit(36, 1);
		m_bShowDrillIndicators = this.ReadBit(36, 3);
		m_bShowPageMultipleItems = this.ReadBit(36, 4);
		m_bUseAutoFormat = this.ReadBit(36, 5);
		m_bPreserveFormatting = this.ReadBit(36, 6);
		m_bShowItemsWithNoData = this.ReadBit(36, 7);
		m_bIsCompact = this.ReadBit(37, 0);
		m_bIsOutline = this.ReadBit(37, 1);

		m_usPageFieldFlags = ReadUInt16(38);
		// These lengths bound how much caption text is read below.
		m_usRowCaptionLength = ReadUInt16(40);
		m_usColumnCaptionLength = ReadUInt16(42);
		// Passed by reference so ReadString can move it past the row caption, leaving the column
		// caption's start for ReadCharacters.
		int nDataPosition = 44;
		m_sRowFieldCaption = ReadString(ref nDataPosition, m_usRowCaptionLength);
		m_sColumnFieldCaption = ReadCharacters(nDataPosition, m_usColumnCaptionLength);
	}

	public override void InfillInternalData(ExcelVersion iVersion)
	{
		// Sized for the fixed part only; the captions are appended after AutoGrowData is turned
		// on.
		Data = new byte[44];

		WriteUInt16(0, m_usFirstRow);
		WriteUInt16(2, m_usFirstColumn);
		WriteUInt16(4, m_usFirstDataRow);
		WriteUInt16(6, m_usFirstDataColumn);
		WriteUInt16(8, m_usRowPageCount);
		WriteUInt16(10, m_usColumnPageCount);
		WriteUInt16(12, m_usPageWrapCount);
		WriteUInt16(14, m_usOptionFlags);
		WriteUInt16(16, m_usRowFieldCount);
		WriteUInt16(18, m_usColumnFieldCount);
		WriteInt16(20, m_sPageFieldCount);
		WriteUInt16(22, m_usDataFieldCount);
		WriteUInt16(24, m_usAutoFormatIndex);
		WriteUInt16(26, m_usCacheIndex);
		WriteUInt16(28, m_usPivotTableFlags);
		WriteUInt16(30, m_usDataAxisPosition);
		WriteUInt16(32, m_usReservedWord);
		WriteUInt16(34, m_usReservedWordTwo);
		WriteUInt16(36, m_usReservedWordThree);

		// Must follow the word write at 36, which would otherwise overwrite these bits; bits not
		// mapped here, such as bit 2 of byte 36, keep the value from ReservedWordThree.
		this.WriteBit(36, m_bIsRowGrandTotals, 0);
		this.WriteBit(36, m_bIsColumnGrandTotals, 1);
		this.WriteBit(36, m_bShowDrillIndicators, 3);
		this.WriteBit(36, m_bShowPageMultipleItems, 4);
		this.WriteBit(36, m_bUseAutoFormat, 5);
		this.WriteBit(36, m_bPreserveFormatting, 6);
		this.WriteBit(36, m_bShowItemsWithNoData, 7);
		this.WriteBit(37, m_bIsCompact, 0);
		this.WriteBit(37, m_bIsOutline, 1);

		WriteUInt16(38, m_usPageFieldFlags);
		WriteUInt16(40, m_usRowCaptionLength);
		// Lengths come from the fields, which the caption setters update, so they match the
		// strings written next.
		WriteUInt16(42, m_usColumnCaptionLength);

		// Running length: starts after the fixed part and grows by what each caption write
		// returns.
		m_iLength = 44;
		AutoGrowData = true;

		// The row caption starts at 44 and the column caption at the end of it, matching the order
		// AfterDataLoaded reads.
		m_iLength += WriteStringContentWithOptions(44, m_sRowFieldCaption, false, true);
		m_iLength += WriteStringContentWithOptions(m_iLength, m_sColumnFieldCaption, false, true);
	}

}
