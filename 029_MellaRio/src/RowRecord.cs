using System;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// The BIFF ROW record (held by no folder; written from its callers: RecordFactory registers it for record 520,
/// the cell table reads it and hands it to the row storage (LoadRowInfo), the row storage writes it
/// (CreateRowRecord), XlsRange makes one for a new row). Layout (16 bytes): row, first column, last column + 1,
/// height in twips, two reserved words, the option flags (outline level, collapsed, hidden, custom height,
/// formatted), then the XF index (12 bits) with the thick top/bottom border flags.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.Row)]
internal class RowRecord : BiffRecordRaw, ICloneableCell
{
	/// <summary>
	/// Row options as the row storage keeps them: the low word of the record's flags (outline level in bits 0-2)
	/// plus the two border flags of the XF word (SpaceAbove/SpaceBelow, bits 12-13 there and here).
	/// </summary>
	[Flags]
	internal enum OptionFlags
	{
		Colapsed = 0x0010,
		ZeroHeight = 0x0020,
		BadFontHeight = 0x0040,
		Formatted = 0x0080,
		ShowOutlineGroups = 0x0100,
		SpaceAbove = 0x1000,
		SpaceBelow = 0x2000
	}

	private const int RecordSize = 16;
	private const ushort XfMask = 0x0FFF;
	private const int BorderFlagsMask = 0x3000;

	[FieldLayout(0, 2)]
	private ushort m_rowIndex;
	[FieldLayout(2, 2)]
	private ushort m_firstColumn;
	[FieldLayout(4, 2)]
	private ushort m_lastColumn;
	[FieldLayout(6, 2)]
	private ushort m_height = 255;
	[FieldLayout(12, 2)]
	private ushort m_options = (ushort)OptionFlags.ShowOutlineGroups;
	[FieldLayout(14, 2)]
	private ushort m_xfIndex = 15;

	public RowRecord()
	{
	}

	public RowRecord(System.IO.Stream stream, out int length)
		: base(stream, out length)
	{
	}

	public RowRecord(int recordCode)
		: base(recordCode)
	{
	}

	public override int MinimumRecordSize => RecordSize;

	public override int MaximumRecordSize => RecordSize;

	public ushort GetRowIndex()
	{
		return m_rowIndex;
	}

	public void SetRowIndex(ushort value)
	{
		m_rowIndex = value;
	}

	public ushort GetFirstColumn()
	{
		return m_firstColumn;
	}

	public void SetFirstColumn(ushort value)
	{
		m_firstColumn = value;
	}

	public ushort GetLastColumn()
	{
		return m_lastColumn;
	}

	public void SetLastColumn(ushort value)
	{
		m_lastColumn = value;
	}

	public ushort GetHeight()
	{
		return m_height;
	}

	public void SetHeight(ushort value)
	{
		m_height = value;
	}

	public int GetOptions()
	{
		return m_options | (m_xfIndex & BorderFlagsMask);
	}

	public void SetOptions(int value)
	{
		m_options = (ushort)(value & 0xFFFF & ~BorderFlagsMask);
		m_xfIndex = (ushort)((m_xfIndex & ~BorderFlagsMask) | (value & BorderFlagsMask));
	}

	public ushort GetXfIndex()
	{
		return (ushort)(m_xfIndex & XfMask);
	}

	// A row given its own format is marked formatted.
	public void SetFormatIndex(ushort value)
	{
		m_xfIndex = (ushort)((m_xfIndex & ~XfMask) | (value & XfMask));
		m_options |= (ushort)OptionFlags.Formatted;
	}

	// The height differs from the default font's (a custom height).
	public void SetBadFontHeight(bool value)
	{
		if (value)
			m_options |= (ushort)OptionFlags.BadFontHeight;
		else
			m_options &= unchecked((ushort)~OptionFlags.BadFontHeight);
	}

	ushort ICloneableCell.GetIndex()
	{
		return m_rowIndex;
	}

	void ICloneableCell.SetIndex(ushort value)
	{
		m_rowIndex = value;
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		m_rowIndex = provider.ReadUInt16(offset);
		m_firstColumn = provider.ReadUInt16(offset + 2);
		m_lastColumn = provider.ReadUInt16(offset + 4);
		m_height = (ushort)(provider.ReadUInt16(offset + 6) & 0x7FFF);
		m_options = provider.ReadUInt16(offset + 12);
		m_xfIndex = provider.ReadUInt16(offset + 14);
		m_iLength = RecordSize;
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteUInt16(offset, m_rowIndex);
		provider.WriteUInt16(offset + 2, m_firstColumn);
		provider.WriteUInt16(offset + 4, m_lastColumn);
		provider.WriteUInt16(offset + 6, m_height);
		provider.WriteUInt16(offset + 8, 0);
		provider.WriteUInt16(offset + 10, 0);
		provider.WriteUInt16(offset + 12, m_options);
		provider.WriteUInt16(offset + 14, m_xfIndex);
		m_iLength = RecordSize;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return RecordSize;
	}
}
