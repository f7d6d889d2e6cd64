using System;

using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// The BIFF8 XF record (extended format; held by no folder, written from its callers: RecordFactory registers it
/// for record 224, ExtendedFormat2 wraps it, the workbook makes the default XFs with it). The record's 20 bytes are
/// kept as they are in Data and the members read/write their bits there: font index, number format index,
/// protection/type/prefix flags with the parent XF index, alignment, rotation, indent/shrink/reading order, the
/// used-attribute flags, border line styles and colours, diagonal flags, fill pattern and the fill colours.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ExtendedFormat)]
internal class ExtendedFormatRecord : BiffRecordRaw, IRecordStorage
{
	/// <summary>
	/// What the XF is: XF_CELL is the XF that cells are given (the style XF bit set, no parent: the workbook's
	/// default XFs 0-14 and the styles), XF_STYLE an XF made over such a one (the bit clear, the parent index set).
	/// </summary>
	internal enum TXFType
	{
		XF_STYLE,
		XF_CELL
	}

	// The XF of the Normal style.
	public const int DEF_STYLE_XF_INDEX = 0;

	private const int RecordSize = 20;

	// Byte 4 (word): locked, hidden, style, quote prefix, then the 12-bit parent index.
	private const int LockedBit = 0;
	private const int HiddenBit = 1;
	private const int StyleBit = 2;
	private const int QuotePrefixBit = 3;
	// Byte 9: used-attribute flags (for a style XF: the group is ignored).
	private const int NumberFormatUsedBit = 2;
	private const int FontUsedBit = 3;
	private const int AlignmentUsedBit = 4;
	private const int BorderUsedBit = 5;
	private const int PatternsUsedBit = 6;
	private const int ProtectionUsedBit = 7;

	public ExtendedFormatRecord()
	{
		m_data = new byte[RecordSize];
		m_iLength = RecordSize;
		ForegroundColorIndex = 0x40;
		BackgroundColorIndex = 0x41;
	}

	public ExtendedFormatRecord(System.IO.Stream stream, out int length)
		: base(stream, out length)
	{
	}

	// The size is fixed (20 bytes).
	public ExtendedFormatRecord(int size)
		: this()
	{
	}

	public override int MinimumRecordSize => RecordSize;

	public override int MaximumRecordSize => RecordSize;

	#region Raw access

	private ushort GetWord(int offset)
	{
		return BitConverter.ToUInt16(m_data, offset);
	}

	private void SetWord(int offset, int value)
	{
		m_data[offset] = (byte)value;
		m_data[offset + 1] = (byte)(value >> 8);
	}

	private uint GetDWord(int offset)
	{
		return BitConverter.ToUInt32(m_data, offset);
	}

	private void SetDWord(int offset, uint value)
	{
		SetWord(offset, (int)(value & 0xFFFF));
		SetWord(offset + 2, (int)(value >> 16));
	}

	private int GetField(int offset, int shift, int bits)
	{
		return (int)((GetDWordAt(offset) >> shift) & ((1u << bits) - 1));
	}

	private void SetField(int offset, int shift, int bits, int value)
	{
		uint mask = ((1u << bits) - 1) << shift;
		uint current = GetDWordAt(offset);
		SetDWordAt(offset, (current & ~mask) | (((uint)value << shift) & mask));
	}

	// A field is read through the four bytes from its offset, or the two when fewer remain (the colour word at 18).
	private uint GetDWordAt(int offset)
	{
		if (offset + 4 <= RecordSize)
			return GetDWord(offset);
		return GetWord(offset);
	}

	private void SetDWordAt(int offset, uint value)
	{
		if (offset + 4 <= RecordSize)
			SetDWord(offset, value);
		else
			SetWord(offset, (int)(value & 0xFFFF));
	}

	private bool GetFlag(int offset, int bit)
	{
		return GetField(offset, bit, 1) != 0;
	}

	private void SetFlag(int offset, int bit, bool value)
	{
		SetField(offset, bit, 1, value ? 1 : 0);
	}

	#endregion

	#region Indexes and type

	public ushort FontIndex
	{
		get { return GetWord(0); }
		set { SetWord(0, value); }
	}

	public ushort FormatIndex
	{
		get { return GetWord(2); }
		set { SetWord(2, value); }
	}

	public bool Locked
	{
		get { return GetFlag(4, LockedBit); }
		set { SetFlag(4, LockedBit, value); }
	}

	public bool FormulaHidden
	{
		get { return GetFlag(4, HiddenBit); }
		set { SetFlag(4, HiddenBit, value); }
	}

	public TXFType XfType
	{
		get { return GetFlag(4, StyleBit) ? TXFType.XF_CELL : TXFType.XF_STYLE; }
		set { SetFlag(4, StyleBit, value == TXFType.XF_CELL); }
	}

	public bool QuotePrefix
	{
		get { return GetFlag(4, QuotePrefixBit); }
		set { SetFlag(4, QuotePrefixBit, value); }
	}

	public ushort ParentIndex
	{
		get { return (ushort)GetField(4, 4, 12); }
		set { SetField(4, 4, 12, value); }
	}

	// An XF made over a style (not a style XF itself) takes what it does not include from that style.
	public bool IsParentStyleUsed
	{
		get { return XfType == TXFType.XF_STYLE; }
	}

	#endregion

	#region Alignment

	public HorizontalAlignType HorizontalAlignment
	{
		get { return (HorizontalAlignType)GetField(6, 0, 3); }
		set { SetField(6, 0, 3, (int)value); }
	}

	public bool WrapText
	{
		get { return GetFlag(6, 3); }
		set { SetFlag(6, 3, value); }
	}

	public VerticalAlignType VerticalAlignment
	{
		get { return (VerticalAlignType)GetField(6, 4, 3); }
		set { SetField(6, 4, 3, (int)value); }
	}

	public bool JustifyLast
	{
		get { return GetFlag(6, 7); }
		set { SetFlag(6, 7, value); }
	}

	public ushort Rotation
	{
		get { return m_data[7]; }
		set { m_data[7] = (byte)value; }
	}

	public byte Indent
	{
		get { return (byte)GetField(8, 0, 4); }
		set { SetField(8, 0, 4, value); }
	}

	public bool ShrinkToFit
	{
		get { return GetFlag(8, 4); }
		set { SetFlag(8, 4, value); }
	}

	public ushort ReadingOrder
	{
		get { return (ushort)GetField(8, 6, 2); }
		set { SetField(8, 6, 2, value); }
	}

	#endregion

	#region Used attributes

	public bool NumberFormatUsed
	{
		get { return GetFlag(9, NumberFormatUsedBit); }
		set { SetFlag(9, NumberFormatUsedBit, value); }
	}

	public bool FontUsed
	{
		get { return GetFlag(9, FontUsedBit); }
		set { SetFlag(9, FontUsedBit, value); }
	}

	public bool AlignmentUsed
	{
		get { return GetFlag(9, AlignmentUsedBit); }
		set { SetFlag(9, AlignmentUsedBit, value); }
	}

	public bool BorderUsed
	{
		get { return GetFlag(9, BorderUsedBit); }
		set { SetFlag(9, BorderUsedBit, value); }
	}

	public bool PatternsUsed
	{
		get { return GetFlag(9, PatternsUsedBit); }
		set { SetFlag(9, PatternsUsedBit, value); }
	}

	public bool ProtectionUsed
	{
		get { return GetFlag(9, ProtectionUsedBit); }
		set { SetFlag(9, ProtectionUsedBit, value); }
	}

	#endregion

	#region Borders

	public LineStyleType LeftBorderStyle
	{
		get { return (LineStyleType)GetField(10, 0, 4); }
		set { SetField(10, 0, 4, (int)value); }
	}

	public LineStyleType RightBorderStyle
	{
		get { return (LineStyleType)GetField(10, 4, 4); }
		set { SetField(10, 4, 4, (int)value); }
	}

	public LineStyleType TopBorderStyle
	{
		get { return (LineStyleType)GetField(10, 8, 4); }
		set { SetField(10, 8, 4, (int)value); }
	}

	public LineStyleType BottomBorderStyle
	{
		get { return (LineStyleType)GetField(10, 12, 4); }
		set { SetField(10, 12, 4, (int)value); }
	}

	public ushort LeftBorderColorIndex
	{
		get { return (ushort)GetField(10, 16, 7); }
		set { SetField(10, 16, 7, value); }
	}

	public ushort RightBorderColorIndex
	{
		get { return (ushort)GetField(10, 23, 7); }
		set { SetField(10, 23, 7, value); }
	}

	// Diagonal from the top left to the bottom right corner.
	public bool DiagonalDownVisible
	{
		get { return GetFlag(10, 30); }
		set { SetFlag(10, 30, value); }
	}

	// Diagonal from the bottom left to the top right corner.
	public bool DiagonalUpVisible
	{
		get { return GetFlag(10, 31); }
		set { SetFlag(10, 31, value); }
	}

	public ushort TopBorderColorIndex
	{
		get { return (ushort)GetField(14, 0, 7); }
		set { SetField(14, 0, 7, value); }
	}

	public ushort BottomBorderColorIndex
	{
		get { return (ushort)GetField(14, 7, 7); }
		set { SetField(14, 7, 7, value); }
	}

	public ushort DiagonalBorderColorIndex
	{
		get { return (ushort)GetField(14, 14, 7); }
		set { SetField(14, 14, 7, value); }
	}

	public ushort DiagonalLineStyle
	{
		get { return (ushort)GetField(14, 21, 4); }
		set { SetField(14, 21, 4, value); }
	}

	#endregion

	#region Fill

	public ushort FillPattern
	{
		get { return (ushort)GetField(14, 26, 6); }
		set { SetField(14, 26, 6, value); }
	}

	public ushort ForegroundColorIndex
	{
		get { return (ushort)GetField(18, 0, 7); }
		set { SetField(18, 0, 7, value); }
	}

	public ushort BackgroundColorIndex
	{
		get { return (ushort)GetField(18, 7, 7); }
		set { SetField(18, 7, 7, value); }
	}

	#endregion

	#region Getters/setters (the default XFs, the XF collection)

	public ushort GetFontIndex()
	{
		return FontIndex;
	}

	public ushort GetNumberFormatIndex()
	{
		return FormatIndex;
	}

	public void SetNumberFormatIndex(ushort value)
	{
		FormatIndex = value;
	}

	public ushort GetParentIndex()
	{
		return ParentIndex;
	}

	public TXFType GetXfType()
	{
		return XfType;
	}

	public void SetFontIndex(ushort value)
	{
		FontIndex = value;
	}

	public void SetFormatIndex(ushort value)
	{
		FormatIndex = value;
	}

	public void SetIsLocked(bool value)
	{
		Locked = value;
	}

	public void SetParentIndex(ushort value)
	{
		ParentIndex = value;
	}

	public void SetXFType(TXFType value)
	{
		XfType = value;
	}

	public void SetHAlignment(HorizontalAlignType value)
	{
		HorizontalAlignment = value;
	}

	public void SetVAlignment(VerticalAlignType value)
	{
		VerticalAlignment = value;
	}

	public void SetFillForeground(ushort value)
	{
		ForegroundColorIndex = value;
	}

	public void SetFillBackground(ushort value)
	{
		BackgroundColorIndex = value;
	}

	// For a style XF a set used-attribute flag means the group is ignored: the same bits.
	public void SetIgnoreFormat(bool value)
	{
		NumberFormatUsed = value;
	}

	public void SetIgnoreFont(bool value)
	{
		FontUsed = value;
	}

	public void SetIgnoreAlignment(bool value)
	{
		AlignmentUsed = value;
	}

	public void SetIgnoreBorder(bool value)
	{
		BorderUsed = value;
	}

	public void SetIgnorePattern(bool value)
	{
		PatternsUsed = value;
	}

	public void SetIgnoreProtection(bool value)
	{
		ProtectionUsed = value;
	}

	#endregion

	#region Copying and comparing

	public void CopyFrom(ExtendedFormatRecord source)
	{
		Buffer.BlockCopy(source.m_data, 0, m_data, 0, RecordSize);
	}

	// Alignment, wrap, rotation, indent, shrink and reading order (bytes 6-8).
	public void CopyAlignmentFrom(ExtendedFormatRecord source)
	{
		m_data[6] = source.m_data[6];
		m_data[7] = source.m_data[7];
		m_data[8] = source.m_data[8];
	}

	public void CopyProtectionFrom(ExtendedFormatRecord source)
	{
		Locked = source.Locked;
		FormulaHidden = source.FormulaHidden;
	}

	// Line styles, colours and diagonal flags (bytes 10-13, and bits 0-24 of bytes 14-17).
	public void CopyBordersFrom(ExtendedFormatRecord source)
	{
		SetDWord(10, source.GetDWord(10));
		SetField(14, 0, 25, source.GetField(14, 0, 25));
	}

	public void CopyPatternsFrom(ExtendedFormatRecord source)
	{
		FillPattern = source.FillPattern;
		ForegroundColorIndex = source.ForegroundColorIndex;
		BackgroundColorIndex = source.BackgroundColorIndex;
	}

	// A border about to be given a line style gets a colour: sides whose colour index was never set (0) take
	// the automatic colour.
	public void PrepareBorders(XlsWorkbook workbook)
	{
		const ushort Automatic = 0x40;
		if (LeftBorderColorIndex == 0)
			LeftBorderColorIndex = Automatic;
		if (RightBorderColorIndex == 0)
			RightBorderColorIndex = Automatic;
		if (TopBorderColorIndex == 0)
			TopBorderColorIndex = Automatic;
		if (BottomBorderColorIndex == 0)
			BottomBorderColorIndex = Automatic;
	}

	public int CompareTo(ExtendedFormatRecord other)
	{
		for (int i = 0; i < RecordSize; i++)
		{
			int result = m_data[i].CompareTo(other.m_data[i]);
			if (result != 0)
				return result;
		}
		return 0;
	}

	public override int GetHashCode()
	{
		int hash = 17;
		for (int i = 0; i < RecordSize; i++)
			hash = hash * 31 + m_data[i];
		return hash;
	}

	public override bool Equals(object obj)
	{
		ExtendedFormatRecord other = obj as ExtendedFormatRecord;
		return other != null && CompareTo(other) == 0;
	}

	#endregion

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		m_data = new byte[RecordSize];
		provider.CopyTo(offset, m_data, 0, Math.Min(length, RecordSize));
		m_iLength = RecordSize;
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		provider.WriteBytes(offset, m_data, 0, RecordSize);
		m_iLength = RecordSize;
	}

	public override int GetStoreSize(ExcelVersion version)
	{
		return RecordSize;
	}
}
