/*
 * Holds one conditional-format rule record, reads it from a data provider and writes it back in
 * the same layout. The layout is a 12-byte fixed header, then up to three optional blocks, then
 * the bytes of the first and second formulas. The optional blocks are a 118-byte font block gated
 * by ShowBorder2, an 8-byte border block gated by ShowPattern2 and a 4-byte pattern block gated by
 * ShowFont2. ParseStructure fills the private fields, the properties pack and unpack bit fields
 * inside them, and InfillInternalData writes them back. GetStoreSize tests the same three flags,
 * so the size it reports matches the bytes InfillInternalData emits.
 */
using System;

[CLSCompliant(false)]
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.CF)]
internal class ConditionalFormatRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw, System.ICloneable, MellaRio.Core.Parser.Biff_Records.IRecordStorage
{
	/// <summary>
	/// The fixed header is 12 bytes: type at 0, operator at 1, two formula lengths at 2 and 4, the
	/// options dword at 6 to 9, and priority at 10 to 11.
	/// </summary>
	private const ushort FixedSize = 0x000c;
	private const int FontNameSize = 0x0040;
	private const int FontReservedSize = 0x0003;
	private const int FontTrailingSize = 0x0010;
	private const uint FontBoldMask = 0x00000002;
	private const uint FontUnderlineMask = 0x00000080;
	private const uint FontWeightModifiedMask = 0x00000002;
	private const uint FontStrikeModifiedMask = 0x00000080;
	private const ushort LeftBorderStyleMask = 0x000f;
	private const ushort RightBorderStyleMask = 0x00f0;
	private const ushort TopBorderStyleMask = 0x0f00;
	private const ushort BottomBorderStyleMask = 0xf000;
	private const uint LeftBorderColorMask = 0x0000007f;
	private const uint RightBorderColorMask = 0x00003f80;
	private const uint TopBorderColorMask = 0x007f0000;
	private const uint BottomBorderColorMask = 0x3f800000;
	private const int LeftBorderColorShift = 0;
	private const int RightBorderColorShift = 7;
	private const int TopBorderColorShift = 16;
	private const int BottomBorderColorShift = 23;
	private const ushort PatternTypeMask = 0xfc00;
	private const ushort PatternForegroundMask = 0x007f;
	private const ushort PatternBackgroundMask = 0x3f80;
	private const int PatternTypeShift = 10;
	private const int PatternBackgroundShift = 7;
	/// <summary>
	/// 118 is the sum of the font block pieces written by InfillFontBlock: 64 name, 4 color, 4
	/// options, 2 height, 2 alignment, 1 underline, 3 reserved, 4 pattern color, 4 zero, 4 modified
	/// flags, 4 number-format flag, 4 font-format flag, 16 trailing and 2 final bytes.
	/// </summary>
	private const int FontBlockSize = 118;
	/// <summary>
	/// The border block is 2 bytes of styles, 4 of colors and 2 zero bytes; the pattern block is 2
	/// bytes of style and 2 of colors.
	/// </summary>
	private const int BorderBlockSize = 8;
	private const int PatternBlockSize = 4;
	public const uint AllBitsSet = 0xffffffff;
	/// <summary>
	/// FieldLayout gives the byte offset and size within the fixed header. The entries match the
	/// offsets that ParseStructure and InfillInternalData step through by hand.
	/// </summary>
	[FieldLayout(2, 2)]private ushort m_formula1Length;
	[FieldLayout(4, 2)]private ushort m_formula2Length;
	[FieldLayout(6, 4)]private uint m_options;
	[FieldLayout(10, 2)]private ushort m_priority;
	/// <summary>
	/// These bit fields sit in byte 9, inside the options dword at 6 to 9. When writing, they are
	/// applied after the dword, so these booleans decide those bits, not m_options.
	/// </summary>
	[FieldLayout(9, 2, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]private bool m_showBorder;
	[FieldLayout(9, 4, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]private bool m_showPattern;
	[FieldLayout(9, 5, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]private bool m_showFont;
	/// <summary>
	/// The font, border and pattern fields below are read only when their gating flag is set.
	/// Otherwise they keep their previous or default values.
	/// </summary>
	private uint m_fontOptions;
	private ushort m_fontVerticalAlignment;
	private byte m_fontUnderlineType;
	private ushort m_borderStyles;
	private uint m_borderColors;
	private ushort m_patternStyle;
	private ushort m_patternColors;
	private MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] m_formula1Tokens;
	private MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] m_formula2Tokens;
	[FieldLayout(0, 1)]private byte m_formatType = 0x01;
	[FieldLayout(1, 1)]private byte m_comparisonOperator = 0x01;
	/// <summary>
	/// A true value means the attribute is not set. The Enable properties invert these, so a new
	/// record starts with every border, italic, bold and strike disabled.
	/// </summary>
	[FieldLayout(7, 2, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]private bool m_noLeftBorder = true;
	[FieldLayout(7, 3, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]private bool m_noRightBorder = true;
	[FieldLayout(7, 4, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]private bool m_noTopBorder = true;
	[FieldLayout(7, 5, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]private bool m_noBottomBorder = true;
	[FieldLayout(8, 0, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]private bool m_noItalic = true;
	[FieldLayout(8, 1, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]private bool m_noBold = true;
	[FieldLayout(8, 2, MellaRio.Core.Parser.Biff_Records.TFieldType.Bit)]private bool m_noStrike = true;
	private uint m_fontColor = 0xffffffff;
	private ushort m_fontHeight = 0x0190;
	private uint m_patternColor = 0xffffffff;
	/// <summary>
	/// The default 0x0f has mask 0x02 set and mask 0x80 clear. So a new record reports
	/// FontWeightFlag false and UseFontStrike true.
	/// </summary>
	private uint m_fontModifiedFlags = 0x0000000f;
	/// <summary>
	/// A value of 0 means the format is used. The default 1 makes UseNumberFormat2 and
	/// UseFontFormat2 start false.
	/// </summary>
	private uint m_numberFormatFlag = 0x00000001;
	private uint m_fontFormatFlag = 0x00000001;
	/// <summary>
	/// The formula buffers start as empty arrays. InfillInternalData replaces them with null when
	/// there are no tokens.
	/// </summary>
	private byte[] m_formula1Data = new byte[0];
	private byte[] m_formula2Data = new byte[0];

	public MellaRio.ConditionalFormatType FormatType
	{
		get { return (MellaRio.ConditionalFormatType)m_formatType; }
		set { m_formatType = (byte)(int)value; }
	}

	public MellaRio.ComparisonOperatorType ComparisonOperator
	{
		get { return (MellaRio.ComparisonOperatorType)m_comparisonOperator; }
		set { m_comparisonOperator = (byte)(int)value; }
	}

	public ushort Formula1Length2
	{
		get { return m_formula1Length; }
	}

	public ushort Formula2Length2
	{
		get { return m_formula2Length; }
	}

	public uint Options2
	{
		get { return m_options; }
	}

	public ushort Priority2
	{
		get { return m_priority; }
	}

	public bool EnableLeftBorder2
	{
		get { return !m_noLeftBorder; }
		set { m_noLeftBorder = !value; }
	}

	public bool EnableRightBorder2
	{
		get { return !m_noRightBorder; }
		set { m_noRightBorder = !value; }
	}

	public bool EnableTopBorder2
	{
		get { return !m_noTopBorder; }
		set { m_noTopBorder = !value; }
	}

	public bool EnableBottomBorder2
	{
		get { return !m_noBottomBorder; }
		set { m_noBottomBorder = !value; }
	}

	public bool EnableItalic2
	{
		get { return !m_noItalic; }
		set { m_noItalic = !value; }
	}

	public bool EnableBold2
	{
		get { return !m_noBold; }
		set { m_noBold = !value; }
	}

	public bool EnableStrike2
	{
		get { return !m_noStrike; }
		set { m_noStrike = !value; }
	}

	public bool ShowBorder2
	{
		get { return m_showBorder; }
		set { m_showBorder = value; }
	}

	public bool ShowPattern2
	{
		get { return m_showPattern; }
		set { m_showPattern = value; }
	}

	public bool ShowFont2
	{
		get { return m_showFont; }
		set { m_showFont = value; }
	}

	/// <summary>
	/// The minimum size is the fixed header alone, because every optional block and formula may be
	/// absent.
	/// </summary>
	public override int MinimumRecordSize => GetRecordSize;
	public int GetRecordSize
	{
		get { return FixedSize; }
	}

	public uint FontColor2
	{
		get { return m_fontColor; }
		set
		{
			if (m_fontColor == value)
				return;
			m_fontColor = value;
		}
	}

	public bool FontBold
	{
		get { return !((m_fontOptions & FontBoldMask) == 0); }
		set
		{
			if (value == FontBold)
				return;
			// The bit is cleared first, so adding the mask acts like OR. Example: options 0x80
			// with FontBold set to true becomes 0x82, and set to false it goes back to 0x80.
			m_fontOptions &= ~FontBoldMask;
			if (value)
				m_fontOptions += FontBoldMask;
		}
	}

	public bool FontUnderline
	{
		get { return !((m_fontOptions & FontUnderlineMask) == 0); }
		set
		{
			if (value == FontUnderline)
				return;
			m_fontOptions &= ~FontUnderlineMask;
			if (value)
				m_fontOptions += FontUnderlineMask;
		}
	}

	public ushort FontHeight2
	{
		get { return m_fontHeight; }
		set
		{
			if (m_fontHeight == value)
				return;
			m_fontHeight = value;
		}
	}

	public MellaRio.FontVertialAlignmentType FontVerticalAlignment2
	{
		get { return (MellaRio.FontVertialAlignmentType)m_fontVerticalAlignment; }
		set
		{
			if (m_fontVerticalAlignment == (ushort)(int)value)
				return;
			m_fontVerticalAlignment = (ushort)(int)value;
		}
	}

	public MellaRio.FontUnderlineType FontUnderlineType2
	{
		get { return (MellaRio.FontUnderlineType)m_fontUnderlineType; }
		set
		{
			if (m_fontUnderlineType == (byte)(int)value)
				return;
			m_fontUnderlineType = (byte)(int)value;
		}
	}

	public uint PatternColor2
	{
		get { return m_patternColor; }
		set
		{
			if (m_patternColor == value)
				return;
			m_patternColor = value;
		}
	}

	public bool FontWeightFlag
	{
		// The sense is inverted: the property is true when mask 0x02 is clear. Setting true clears
		// the bit and setting false sets it.
		get { return (m_fontModifiedFlags & FontWeightModifiedMask) == 0; }
		set
		{
			if (value == FontWeightFlag)
				return;
			m_fontModifiedFlags &= ~FontWeightModifiedMask;
			if (!value)
				m_fontModifiedFlags += FontWeightModifiedMask;
		}
	}

	public bool UseFontStrike
	{
		// The same inverted scheme as FontWeightFlag, using mask 0x80 of the same flags dword.
		get { return (m_fontModifiedFlags & FontStrikeModifiedMask) == 0; }
		set
		{
			if (value == UseFontStrike)
				return;
			m_fontModifiedFlags &= ~FontStrikeModifiedMask;
			if (!value)
				m_fontModifiedFlags += FontStrikeModifiedMask;
		}
	}

	public bool UseNumberFormat2
	{
		get { return m_numberFormatFlag == 0; }
		set { m_numberFormatFlag = (uint)(value ? 0 : 1); }
	}

	public bool UseFontFormat2
	{
		get { return m_fontFormatFlag == 0; }
		set { m_fontFormatFlag = (uint)(value ? 0 : 1); }
	}

	public MellaRio.LineStyleType BorderLeftStyle
	{
		// The four border styles are 4-bit nibbles of one ushort: left in bits 0 to 3, right 4 to
		// 7, top 8 to 11, bottom 12 to 15. The other accessors shift by 4, 8 or 12 to move a value
		// in and out of its nibble.
		get { return (MellaRio.LineStyleType)MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.GetBits(m_borderStyles, LeftBorderStyleMask); }
		set { MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.SetBits(ref m_borderStyles, LeftBorderStyleMask, (ushort)(int)value); }
	}

	public MellaRio.LineStyleType BorderRightStyle
	{
		get { return (MellaRio.LineStyleType)(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.GetBits(m_borderStyles, RightBorderStyleMask) >> 4); }
		set { MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.SetBits(ref m_borderStyles, RightBorderStyleMask, (ushort)((int)value << 4)); }
	}

	public MellaRio.LineStyleType BorderTopStyle
	{
		get { return (MellaRio.LineStyleType)(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.GetBits(m_borderStyles, TopBorderStyleMask) >> 8); }
		set { MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.SetBits(ref m_borderStyles, TopBorderStyleMask, (ushort)((int)value << 8)); }
	}

	public MellaRio.LineStyleType BorderBottomStyle
	{
		get { return (MellaRio.LineStyleType)(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.GetBits(m_borderStyles, BottomBorderStyleMask) >> 12); }
		set { MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.SetBits(ref m_borderStyles, BottomBorderStyleMask, (ushort)((int)value << 12)); }
	}

	public uint LeftBorderColor
	{
		// The border colors are 7-bit fields of one dword: left in bits 0 to 6, right 7 to 13, top
		// 16 to 22, bottom 23 to 29. Left needs no shift.
		get { return MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.GetBits(m_borderColors, LeftBorderColorMask); }
		set { MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.SetBits(ref m_borderColors, LeftBorderColorMask, value); }
	}

	public uint RightBorderColor
	{
		// Example: setting RightBorderColor to 10 stores 10 << 7 = 0x500, which lies inside mask
		// 0x3f80. Reading shifts it back down to 10.
		get { return MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.GetBits(m_borderColors, RightBorderColorMask) >> RightBorderColorShift; }
		set { MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.SetBits(ref m_borderColors, RightBorderColorMask, value << RightBorderColorShift); }
	}

	public uint TopBorderColor
	{
		get { return MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.GetBits(m_borderColors, TopBorderColorMask) >> TopBorderColorShift; }
		set { MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.SetBits(ref m_borderColors, TopBorderColorMask, value << TopBorderColorShift); }
	}

	public uint BottomBorderColor
	{
		get { return MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.GetBits(m_borderColors, BottomBorderColorMask) >> BottomBorderColorShift; }
		set { MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.SetBits(ref m_borderColors, BottomBorderColorMask, value << BottomBorderColorShift); }
	}

	public MellaRio.ExcelPatternType PatternType
	{
		// The pattern type uses the top six bits (10 to 15) of the style ushort. Example: type 1
		// is stored as 0x0400.
		get { return (MellaRio.ExcelPatternType)(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.GetBits(m_patternStyle, PatternTypeMask) >> PatternTypeShift); }
		set { MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.SetBits(ref m_patternStyle, PatternTypeMask, (ushort)((int)value << PatternTypeShift)); }
	}

	public ushort PatternForegroundColor
	{
		// The foreground color is bits 0 to 6 and the background color is bits 7 to 13 of the same
		// ushort.
		get { return MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.GetBits(m_patternColors, PatternForegroundMask); }
		set { MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.SetBits(ref m_patternColors, PatternForegroundMask, value); }
	}

	public ushort PatternBackgroundColor
	{
		get { return (ushort)(MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.GetBits(m_patternColors, PatternBackgroundMask) >> PatternBackgroundShift); }
		set { MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.SetBits(ref m_patternColors, PatternBackgroundMask, (ushort)(value << PatternBackgroundShift)); }
	}

	public MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] Formula1Tokens2
	{
		get { return m_formula1Tokens; }
		set
		{
			// The token setters always encode in the 2007 format and refresh the stored length.
			// This keeps tokens, bytes and length in step until InfillInternalData re-encodes them
			// for the target version.
			m_formula1Data = MellaRio.Core.Spreadsheet.FormulaUtil.ToBytes(value, MellaRio.ExcelVersion.Version2007);
			m_formula1Tokens = value;
			m_formula1Length = (ushort)m_formula1Data.Length;
		}
	}

	public MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] Formula2Tokens2
	{
		get { return m_formula2Tokens; }
		set
		{
			m_formula2Data = MellaRio.Core.Spreadsheet.FormulaUtil.ToBytes(value, MellaRio.ExcelVersion.Version2007);
			m_formula2Tokens = value;
			m_formula2Length = (ushort)m_formula2Data.Length;
		}
	}

	public byte[] Formula1Data
	{
		get { return m_formula1Data; }
	}

	public byte[] Formula2Data
	{
		get { return m_formula2Data; }
	}

	public ConditionalFormatRecord() : base()
	{
		// The default constructor ORs a fixed bit pattern into the options dword. Bits in bytes 7
		// to 9 are still overwritten by the boolean fields when the record is written.
		m_options |= 3720191;
	}

	public ConditionalFormatRecord(System.IO.Stream stream, out int itemSize) : base(stream, out itemSize)
	{
	}

	public ConditionalFormatRecord(int iLen): base(iLen)
	{
	}

	/// <summary>
	/// Reads the header field by field, then the optional blocks in their fixed order, then the two
	/// formula byte arrays. It then decodes both arrays into tokens. The offset must advance
	/// exactly as InfillInternalData advances it when writing.
	/// </summary>
	public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, int recordsLen, MellaRio.ExcelVersion version)
	{
		m_formatType = provider.ReadByte(offset);
		offset++;
		m_comparisonOperator = provider.ReadByte(offset);
		offset++;
		m_formula1Length = provider.ReadUInt16(offset);
		offset += 2;
		m_formula2Length = provider.ReadUInt16(offset);
		offset += 2;
		// The dword is read at offset 6, but the offset moves by one byte only. Bytes 7, 8 and 9
		// are then read again bit by bit, reaching offset 10 for the priority.
		m_options = provider.ReadUInt32(offset);
		offset++;
		m_noLeftBorder = provider.ReadBit(offset, 2);
		m_noRightBorder = provider.ReadBit(offset, 3);
		m_noTopBorder = provider.ReadBit(offset, 4);
		m_noBottomBorder = provider.ReadBit(offset, 5);
		offset++;
		m_noItalic = provider.ReadBit(offset, 0);
		m_noBold = provider.ReadBit(offset, 1);
		m_noStrike = provider.ReadBit(offset, 2);
		offset++;
		m_showBorder = provider.ReadBit(offset, 2);
		m_showPattern = provider.ReadBit(offset, 4);
		m_showFont = provider.ReadBit(offset, 5);
		offset++;
		m_priority = provider.ReadUInt16(offset);
		offset += 2;
		// The three blocks must be parsed in this order. Each one only moves the offset when its
		// flag is set, so a missing block takes no space.
		ParseFontBlock(provider, ref offset);
		ParseBorderBlock(provider, ref offset);
		ParsePatternBlock(provider, ref offset);
		// The stored lengths size the buffers. Formula 1 sits immediately before formula 2, and
		// nothing is read after formula 2, so the offset is not advanced past it.
		m_formula1Data = new byte[m_formula1Length];
		provider.ReadArray(offset, m_formula1Data);
		offset += m_formula1Length;
		m_formula2Data = new byte[m_formula2Length];
		provider.ReadArray(offset, m_formula2Data);
		m_formula1Tokens = MellaRio.Core.Spreadsheet.FormulaUtil.DecodeFormula((MellaRio.Core.Parser.Biff_Records.DataProvider)new MellaRio.Core.Parser.Biff_Records.ByteArrayDataProvider(m_formula1Data), (int)m_formula1Length, version);
		m_formula2Tokens = MellaRio.Core.Spreadsheet.FormulaUtil.DecodeFormula((MellaRio.Core.Parser.Biff_Records.DataProvider)new MellaRio.Core.Parser.Biff_Records.ByteArrayDataProvider(m_formula2Data), (int)m_formula2Length, version);
		// Input in the 2007 format is kept as read. Any other version has its non-empty formulas
		// re-encoded into 2007 bytes, so the stored data and lengths change from what was read.
		if (version == MellaRio.ExcelVersion.Version2007)
			return;
		if (m_formula1Length > 0)
		{
			m_formula1Data = MellaRio.Core.Spreadsheet.FormulaUtil.ToBytes(m_formula1Tokens, MellaRio.ExcelVersion.Version2007);
			m_formula1Length = (ushort)m_formula1Data.Length;
		}
		if (m_formula2Length > 0)
		{
			m_formula2Data = MellaRio.Core.Spreadsheet.FormulaUtil.ToBytes(m_formula2Tokens, MellaRio.ExcelVersion.Version2007);
			m_formula2Length = (ushort)m_formula2Data.Length;
		}
	}

	/// <summary>
	/// Writes the record at the given offset for the target version. Formulas are encoded first,
	/// because the header needs their final byte lengths.
	/// </summary>
	public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
	{
		// The length comes from GetStoreSize, which sizes the formulas from the tokens. So it is
		// computed from the tokens, not from any stale byte arrays.
		m_iLength = GetStoreSize(version);
		// Null or empty token arrays give a null buffer and a zero length. The WriteBytes calls
		// below then copy nothing.
		if (m_formula1Tokens != null && m_formula1Tokens.Length > 0)
		{
			m_formula1Data = MellaRio.Core.Spreadsheet.FormulaUtil.ToBytes(m_formula1Tokens, version);
			m_formula1Length = (ushort)m_formula1Data.Length;
		}
		else
		{
			m_formula1Data = null;
			m_formula1Length = 0;
		}
		if (m_formula2Tokens != null && m_formula2Tokens.Length > 0)
		{
			m_formula2Data = MellaRio.Core.Spreadsheet.FormulaUtil.ToBytes(m_formula2Tokens, version);
			m_formula2Length = (ushort)m_formula2Data.Length;
		}
		else
		{
			m_formula2Data = null;
			m_formula2Length = 0;
		}
		provider.WriteByte(offset, m_formatType);
		offset++;
		provider.WriteByte(offset, m_comparisonOperator);
		offset++;
		provider.WriteUInt16(offset, m_formula1Length);
		offset += 2;
		provider.WriteUInt16(offset, m_formula2Length);
		offset += 2;
		// The options dword is written whole, then bytes 7 to 9 are partly overwritten by the bit
		// writes. The bit writes must come after this call.
		provider.WriteUInt32(offset, m_options);
		offset++;
		provider.WriteBit(offset, m_noLeftBorder, 2);
		provider.WriteBit(offset, m_noRightBorder, 3);
		provider.WriteBit(offset, m_noTopBorder, 4);
		provider.WriteBit(offset, m_noBottomBorder, 5);
		offset++;
		provider.WriteBit(offset, m_noItalic, 0);
		provider.WriteBit(offset, m_noBold, 1);
		provider.WriteBit(offset, m_noStrike, 2);
		offset++;
		provider.WriteBit(offset, m_showBorder, 2);
		provider.WriteBit(offset, m_showPattern, 4);
		provider.WriteBit(offset, m_showFont, 5);
		offset++;
		provider.WriteUInt16(offset, m_priority);
		offset += 2;
		InfillFontBlock(provider, ref offset);
		InfillBorderBlock(provider, ref offset);
		InfillPatternBlock(provider, ref offset);
		// Formula 2 is written directly after formula 1. The final offset increment is not used
		// afterwards.
		provider.WriteBytes(offset, m_formula1Data, 0, m_formula1Length);
		offset += m_formula1Length;
		provider.WriteBytes(offset, m_formula2Data, 0, m_formula2Length);
		offset += m_formula2Length;
	}

	/// <summary>
	/// Gated by ShowBorder2, matching the font block size that GetStoreSize adds for that flag. The
	/// 64 name bytes are skipped, not stored.
	/// </summary>
	private void ParseFontBlock(MellaRio.Core.Parser.Biff_Records.DataProvider provider, ref int offset)
	{
		if (!ShowBorder2)
			return;
		offset = offset + FontNameSize;
		m_fontColor = provider.ReadUInt32(offset);
		offset = offset + 4;
		m_fontOptions = provider.ReadUInt32(offset);
		offset = offset + 4;
		m_fontHeight = provider.ReadUInt16(offset);
		offset = offset + 2;
		m_fontVerticalAlignment = provider.ReadUInt16(offset);
		offset = offset + 2;
		m_fontUnderlineType = provider.ReadByte(offset);
		offset = offset + 1;
		offset = offset + FontReservedSize;
		// After 3 reserved bytes, the pattern color is read, and the next 4 bytes are skipped.
		m_patternColor = provider.ReadUInt32(offset);
		offset = offset + 4;
		offset = offset + 4;
		m_fontModifiedFlags = provider.ReadUInt32(offset);
		offset = offset + 4;
		m_numberFormatFlag = provider.ReadUInt32(offset);
		offset = offset + 4;
		m_fontFormatFlag = provider.ReadUInt32(offset);
		offset = offset + 4;
		// The 16 trailing bytes and the final 2 bytes are skipped, bringing the total advance to
		// 118.
		offset = offset + FontTrailingSize;
		offset = offset + 2;
	}

	/// <summary>
	/// Gated by ShowPattern2. It reads styles and colors and skips the last 2 bytes, advancing 8 in
	/// total.
	/// </summary>
	private void ParseBorderBlock(MellaRio.Core.Parser.Biff_Records.DataProvider provider, ref int offset)
	{
		if (!ShowPattern2)
			return;
		m_borderStyles = provider.ReadUInt16(offset);
		offset = offset + 2;
		m_borderColors = provider.ReadUInt32(offset);
		offset = offset + 4;
		offset = offset + 2;
	}

	/// <summary>
	/// Gated by ShowFont2. It reads 2 bytes of style and 2 of colors.
	/// </summary>
	private void ParsePatternBlock(MellaRio.Core.Parser.Biff_Records.DataProvider provider, ref int offset)
	{
		if (!ShowFont2)
			return;
		m_patternStyle = provider.ReadUInt16(offset);
		offset = offset + 2;
		m_patternColors = provider.ReadUInt16(offset);
		offset = offset + 2;
	}

	/// <summary>
	/// Throws ArgumentNullException when the provider is null, before checking ShowBorder2. It then
	/// writes the 118-byte layout that ParseFontBlock reads.
	/// </summary>
	private void InfillFontBlock(MellaRio.Core.Parser.Biff_Records.DataProvider provider, ref int offset)
	{
		const int key = 19;
		if (provider == null)
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ԮԪ❻⢨㚪㪬㦮㾰㚲㮴", key));
		if (!ShowBorder2)
			return;
		// The font name area is written as 64 zero bytes, because the record keeps no name.
		for (int i = 0; i < FontNameSize; i++)
		{
			provider.WriteByte(offset, 0);
			offset = offset + 1;
		}
		provider.WriteUInt32(offset, m_fontColor);
		offset = offset + 4;
		provider.WriteUInt32(offset, m_fontOptions);
		offset = offset + 4;
		provider.WriteUInt16(offset, m_fontHeight);
		offset = offset + 2;
		provider.WriteUInt16(offset, m_fontVerticalAlignment);
		offset = offset + 2;
		provider.WriteByte(offset, m_fontUnderlineType);
		offset = offset + 1;
		for (int i = 0; i < FontReservedSize; i++)
		{
			provider.WriteByte(offset, 0);
			offset = offset + 1;
		}
		provider.WriteUInt32(offset, m_patternColor);
		offset = offset + 4;
		// The 4 bytes that ParseFontBlock skips are written as zero.
		provider.WriteUInt32(offset, 0u);
		offset = offset + 4;
		provider.WriteUInt32(offset, m_fontModifiedFlags);
		offset = offset + 4;
		provider.WriteUInt32(offset, m_numberFormatFlag);
		offset = offset + 4;
		provider.WriteUInt32(offset, m_fontFormatFlag);
		offset = offset + 4;
		for (int i = 0; i < FontTrailingSize; i++)
		{
			provider.WriteByte(offset, 0);
			offset = offset + 1;
		}
		// The final ushort is always written as 1, and ParseFontBlock skips it when reading.
		provider.WriteUInt16(offset, 1);
		offset = offset + 2;
	}

	/// <summary>
	/// Returns without writing when ShowPattern2 is false. Otherwise it writes styles, colors and 2
	/// zero bytes.
	/// </summary>
	private void InfillBorderBlock(MellaRio.Core.Parser.Biff_Records.DataProvider provider, ref int offset)
	{
		const int key = 0x03;
		if (!ShowPattern2)
			return;
		if (provider == null)
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ԮԪ❻⢨㚪㪬㦮㾰㚲㮴", key));
		provider.WriteUInt16(offset, m_borderStyles);
		offset = offset + 2;
		provider.WriteUInt32(offset, m_borderColors);
		offset = offset + 4;
		provider.WriteUInt16(offset, 0);
		offset = offset + 2;
	}

	/// <summary>
	/// Returns without writing when ShowFont2 is false. Otherwise it writes the pattern style and
	/// colors.
	/// </summary>
	private void InfillPatternBlock(MellaRio.Core.Parser.Biff_Records.DataProvider provider, ref int offset)
	{
		const int key = 0x03;
		if (!ShowFont2)
			return;
		if (provider == null)
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("ԮԪ❻⢨㚪㪬㦮㾰㚲㮴", key));
		provider.WriteUInt16(offset, m_patternStyle);
		offset = offset + 2;
		provider.WriteUInt16(offset, m_patternColors);
		offset = offset + 2;
	}

	/// <summary>
	/// Example: with all three flags set and no formulas, the size is 12 + 118 + 8 + 4 = 142 bytes.
	/// The formula sizes come from the tokens for the given version.
	/// </summary>
	public override int GetStoreSize(MellaRio.ExcelVersion version)
	{
		int size = FixedSize;
		if (ShowBorder2)
			size += FontBlockSize;
		if (ShowPattern2)
			size += BorderBlockSize;
		if (ShowFont2)
			size += PatternBlockSize;
		size += DataValidationRecord.GetPtgsSize(m_formula1Tokens, version, true);
		size += DataValidationRecord.GetPtgsSize(m_formula2Tokens, version, true);
		return size;
	}

	/// <summary>
	/// base.Clone supplies the copy, and then the four formula arrays are replaced with the results
	/// of ArrayCloner. The byte buffers and token arrays are replaced separately.
	/// </summary>
	public override object Clone()
	{
		ConditionalFormatRecord record = (ConditionalFormatRecord)base.Clone();
		record.m_formula1Data = ArrayCloner.CloneByteArray(m_formula1Data);
		record.m_formula2Data = ArrayCloner.CloneByteArray(m_formula2Data);
		record.m_formula1Tokens = ArrayCloner.ClonePtgArray(m_formula1Tokens);
		record.m_formula2Tokens = ArrayCloner.ClonePtgArray(m_formula2Tokens);
		return record;
	}

	/// <summary>
	/// Combines the header and block fields by XOR. The formula byte arrays and token arrays do not
	/// enter the hash.
	/// </summary>
	public override int GetHashCode()
	{
		return m_formatType.GetHashCode() ^ m_comparisonOperator.GetHashCode() ^ m_formula1Length.GetHashCode() ^ m_formula2Length.GetHashCode() ^ m_options.GetHashCode() ^ m_priority.GetHashCode() ^ m_noLeftBorder.GetHashCode() ^ m_noRightBorder.GetHashCode() ^ m_noTopBorder.GetHashCode() ^ m_noBottomBorder.GetHashCode() ^ m_noItalic.GetHashCode() ^ m_noBold.GetHashCode() ^ m_noStrike.GetHashCode() ^ m_showBorder.GetHashCode() ^ m_showPattern.GetHashCode() ^ m_showFont.GetHashCode() ^ m_fontColor.GetHashCode() ^ m_fontOptions.GetHashCode() ^ m_fontHeight.GetHashCode() ^ m_fontVerticalAlignment.GetHashCode() ^ m_fontUnderlineType.GetHashCode() ^ m_patternColor.GetHashCode() ^ m_fontModifiedFlags.GetHashCode() ^ m_numberFormatFlag.GetHashCode() ^ m_fontFormatFlag.GetHashCode() ^ m_borderStyles.GetHashCode() ^ m_borderColors.GetHashCode() ^ m_patternStyle.GetHashCode() ^ m_patternColors.GetHashCode();
	}

	/// <summary>
	/// Compares the header and block fields first, then the two formula byte arrays. The token
	/// arrays are not compared directly.
	/// </summary>
	public override bool Equals(object obj)
	{
		ConditionalFormatRecord record = obj as ConditionalFormatRecord;
		if (record == null)
			return false;
		bool equal = m_formatType == record.m_formatType
			&& m_comparisonOperator == record.m_comparisonOperator
			&& m_formula1Length == record.m_formula1Length
			&& m_formula2Length == record.m_formula2Length
			&& m_options == record.m_options
			&& m_noLeftBorder == record.m_noLeftBorder
			&& m_noRightBorder == record.m_noRightBorder
			&& m_noTopBorder == record.m_noTopBorder
			&& m_noBottomBorder == record.m_noBottomBorder
			&& m_noItalic == record.m_noItalic
			&& m_noBold == record.m_noBold
			&& m_noStrike == record.m_noStrike
			&& m_showBorder == record.m_showBorder
			&& m_showPattern == record.m_showPattern
			&& m_showFont == record.m_showFont
			&& m_fontColor == record.m_fontColor
			&& m_fontOptions == record.m_fontOptions
			&& m_fontHeight == record.m_fontHeight
			&& m_fontVerticalAlignment == record.m_fontVerticalAlignment
			&& m_fontUnderlineType == record.m_fontUnderlineType
			&& m_patternColor == record.m_patternColor
			&& m_fontModifiedFlags == record.m_fontModifiedFlags
			&& m_numberFormatFlag == record.m_numberFormatFlag
			&& m_fontFormatFlag == record.m_fontFormatFlag
			&& m_borderStyles == record.m_borderStyles
			&& m_borderColors == record.m_borderColors
			&& m_patternStyle == record.m_patternStyle
			&& m_patternColors == record.m_patternColors;
		if (!equal)
			return false;
		// The formula bytes are compared only after every scalar field has matched.
		if (!MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.CompareArrays(m_formula1Data, record.m_formula1Data))
			return false;
		return MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.CompareArrays(m_formula2Data, record.m_formula2Data);
	}
}
