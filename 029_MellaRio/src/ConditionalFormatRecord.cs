/*
 * Holds one conditional-format rule as a BIFF record. The record starts with a 12-byte header:
 * type, operator, two formula lengths, a four-byte options word and a 16-bit second options word.
 * Up to three optional blocks follow (118-byte font, 8-byte border, 4-byte pattern), then the two
 * formulas' token bytes. ParseStructure reads this layout and InfillInternalData writes it; each
 * calls its block helpers in font, border, pattern order, gated by the m_showRowStripes,
 * m_showColumnStripes and m_stopIfTrue bits, and GetStoreSize10 sums the same pieces, so the three
 * must change together. Each formula is held both as Ptg tokens and as encoded bytes, and the
 * Formula setters and both stream paths keep tokens, bytes and length fields in step.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Registered for the CF record type through the RecordType attribute; instances can be cloned and
/// compare by value over every stored field.
/// </summary>
[CLSCompliant(false), RecordType(TBIFFRecord.CF)]
internal class ConditionalFormatRecord : BiffRecordRaw, ICloneable, IRecordStorage
{
	private const UInt16 MinimumRecordSize = (UInt16)12;
	private const Int32 FontBlockReservedSize = (Int32)64;
	private const Int32 FontBlockPaddingSize = (Int32)3;
	private const Int32 FontBlockTrailingSize = (Int32)16;
	private const UInt32 FirstFlagMask = 2u;
	private const UInt32 SecondFlagMask = 128u;
	private const UInt32 InterruptFlagAMask = 2u;
	private const UInt32 InterruptFlagBMask = 128u;
	private const UInt16 LineStyleMask = 15;
	private const UInt16 LeftLineStyleMask = 240;
	private const UInt16 TopLineStyleMask = 3840;
	private const UInt16 RightLineStyleMask = 61440;
	private const UInt32 BorderColorMask = 127u;
	private const UInt32 BorderStyleMask = 16256u;
	private const UInt32 FontScaleMask = 8323072u;
	private const UInt32 FontFlagsMask = 1065353216u;
	private const Int32 BorderColorShift = (Int32)0;
	private const Int32 BorderStyleShift = (Int32)7;
	private const Int32 FontScaleShift = (Int32)16;
	private const Int32 FontFlagsShift = (Int32)23;
	private const UInt16 PatternTypeMask = 64512;
	private const UInt16 PatternForeColorMask = 127;
	private const UInt16 PatternBackColorMask = 16256;
	private const Int32 PatternTypeShift = (Int32)10;
	private const Int32 PatternBackColorShift = (Int32)7;
	private const Int32 FontBlockSize = (Int32)118;
	private const Int32 BorderBlockSize = (Int32)8;
	private const Int32 PatternBlockSize = (Int32)4;
	public const UInt32 NoneValue = 4294967295u;
	/// <summary>
	/// FieldLayout gives each header field's byte offset and byte length; for TFieldType.Bit the
	/// second number is instead the bit index within that byte, matching the ReadBit/WriteBit calls
	/// in ParseStructure and InfillInternalData.
	/// </summary>
	[FieldLayout(0, 1)]
	private Byte m_formatType = (Byte)1;
	[FieldLayout(1, 1)]
	private Byte m_comparisonOperator = (Byte)1;
	[FieldLayout(2, 2)]
	private UInt16 m_formula1Length;
	[FieldLayout(4, 2)]
	private UInt16 m_formula2Length;
	[FieldLayout(6, 4)]
	private UInt32 m_options;
	/// <summary>
	/// The bit flags in bytes 7 to 9 lie inside the four bytes of m_options at offset 6, so they
	/// are single bits of those same bytes.
	/// </summary>
	[FieldLayout(7, 2, TFieldType.Bit)]
	private Boolean m_hideLeftBorder = true;
	[FieldLayout(7, 3, TFieldType.Bit)]
	private Boolean m_hideRightBorder = true;
	[FieldLayout(7, 4, TFieldType.Bit)]
	private Boolean m_hideTopBorder = true;
	[FieldLayout(7, 5, TFieldType.Bit)]
	private Boolean m_hideBottomBorder = true;
	[FieldLayout(8, 0, TFieldType.Bit)]
	private Boolean m_hideFontBold = true;
	[FieldLayout(8, 1, TFieldType.Bit)]
	private Boolean m_hideFontItalic = true;
	[FieldLayout(8, 2, TFieldType.Bit)]
	private Boolean m_hideFontStrike = true;
	/// <summary>
	/// This bit decides whether the 118-byte font block is parsed, written and counted in
	/// GetStoreSize10.
	/// </summary>
	[FieldLayout(9, 2, TFieldType.Bit)]
	private Boolean m_showRowStripes;
	/// <summary>
	/// This bit decides whether the 8-byte border block is parsed, written and counted.
	/// </summary>
	[FieldLayout(9, 4, TFieldType.Bit)]
	private Boolean m_showColumnStripes;
	/// <summary>
	/// This bit decides whether the 4-byte pattern block is parsed, written and counted.
	/// </summary>
	[FieldLayout(9, 5, TFieldType.Bit)]
	private Boolean m_stopIfTrue;
	[FieldLayout(10, 2)]
	private UInt16 m_options2;
	/// <summary>
	/// Starts at UInt32.MaxValue, the same value as NoneValue; it is read from or written to the
	/// stream only when the font block is present.
	/// </summary>
	private UInt32 m_priority = 4294967295u;
	/// <summary>
	/// Bits 1 and 7 of this word back HasFirstFlag and HasSecondFlag.
	/// </summary>
	private UInt32 m_fontOptions;
	private UInt16 m_fontColorIndex = 400;
	private UInt16 m_verticalAlignment;
	private Byte m_underline;
	private UInt32 m_backColor = 4294967295u;
	/// <summary>
	/// The default 15 sets bits 0 to 3, so bit 1 is set and HasInterruptFlagA reads false, while
	/// bit 7 is clear and HasInterruptFlagB reads true.
	/// </summary>
	private UInt32 m_interruptFlags = 15u;
	/// <summary>
	/// The IsFirstIndexZero setter stores only 0 or 1, so any other value parsed from a file is
	/// replaced on the first set.
	/// </summary>
	private UInt32 m_firstIndex = 1u;
	private UInt32 m_secondIndex = 1u;
	/// <summary>
	/// Four 4-bit line styles: bits 0-3 LineStyle, 4-7 left, 8-11 top, 12-15 right.
	/// </summary>
	private UInt16 m_lineStyles;
	/// <summary>
	/// Packs four fields: bits 0-6 BorderColor, 7-13 BorderStyle, 16-22 FontScale, 23-29 FontFlags;
	/// bits 14-15 and 30-31 belong to none of the properties.
	/// </summary>
	private UInt32 m_borderColors;
	/// <summary>
	/// Only bits 10-15 are used, by PatternType.
	/// </summary>
	private UInt16 m_patternStyle;
	/// <summary>
	/// Bits 0-6 hold the fore color and bits 7-13 the back color.
	/// </summary>
	private UInt16 m_patternColors;
	/// <summary>
	/// The encoded bytes and the token arrays below describe the same formulas; the length fields
	/// must equal the byte counts because serialization writes exactly that many bytes.
	/// </summary>
	private Byte[] m_formula1Bytes = new Byte[0];
	private Byte[] m_formula2Bytes = new Byte[0];
	/// <summary>
	/// Null until a formula is set or parsed; InfillInternalData treats null like an empty array
	/// and writes a zero length.
	/// </summary>
	private Ptg[] m_formula1;
	private Ptg[] m_formula2;

	public ConditionalFormatType ConditionalFormatType
	{
		get
		{
			return (ConditionalFormatType)m_formatType;
		}
		set
		{
			m_formatType = (Byte)value;
		}
	}

	public ComparisonOperatorType ComparisonOperator
	{
		get
		{
			return (ComparisonOperatorType)m_comparisonOperator;
		}
		set
		{
			m_comparisonOperator = (Byte)value;
		}
	}

	/// <summary>
	/// Read-only; the length changes only through the Formula1 setter, ParseStructure and
	/// InfillInternalData, each deriving it from the byte array.
	/// </summary>
	public UInt16 Formula1Length
	{
		get
		{
			return m_formula1Length;
		}
	}

	public UInt16 Formula2Length
	{
		get
		{
			return m_formula2Length;
		}
	}

	/// <summary>
	/// Raw options word as last parsed or as set by the default constructor; it is not rebuilt from
	/// the bit properties, which are written over its bytes during serialization.
	/// </summary>
	public UInt32 Flags
	{
		get
		{
			return m_options;
		}
	}

	public UInt16 Options2
	{
		get
		{
			return m_options2;
		}
	}

	/// <summary>
	/// Show* properties invert the stored hide bits; setting ShowLeftBorder2 to true stores
	/// m_hideLeftBorder = false, which later writes 0 into bit 2 of byte 7.
	/// </summary>
	public Boolean ShowLeftBorder2
	{
		get
		{
			return !m_hideLeftBorder;
		}
		set
		{
			m_hideLeftBorder = !value;
		}
	}

	public Boolean ShowRightBorder2
	{
		get
		{
			return !m_hideRightBorder;
		}
		set
		{
			m_hideRightBorder = !value;
		}
	}

	public Boolean ShowTopBorder2
	{
		get
		{
			return !m_hideTopBorder;
		}
		set
		{
			m_hideTopBorder = !value;
		}
	}

	public Boolean ShowBottomBorder
	{
		get
		{
			return !m_hideBottomBorder;
		}
		set
		{
			m_hideBottomBorder = !value;
		}
	}

	public Boolean ShowFontBold
	{
		get
		{
			return !m_hideFontBold;
		}
		set
		{
			m_hideFontBold = !value;
		}
	}

	public Boolean ShowFontItalic
	{
		get
		{
			return !m_hideFontItalic;
		}
		set
		{
			m_hideFontItalic = !value;
		}
	}

	public Boolean ShowFontStrike2
	{
		get
		{
			return !m_hideFontStrike;
		}
		set
		{
			m_hideFontStrike = !value;
		}
	}

	public Boolean ShowRowStripes
	{
		get
		{
			return m_showRowStripes;
		}
		set
		{
			m_showRowStripes = value;
		}
	}

	public Boolean ShowColumnStripes2
	{
		get
		{
			return m_showColumnStripes;
		}
		set
		{
			m_showColumnStripes = value;
		}
	}

	public Boolean StopIfTrue
	{
		get
		{
			return m_stopIfTrue;
		}
		set
		{
			m_stopIfTrue = value;
		}
	}

	/// <summary>
	/// Returns only the fixed 12-byte header size; the full size with optional blocks and formulas
	/// is computed by GetStoreSize10.
	/// </summary>
	public override Int32 RecordSize
	{
		get
		{
			return MinimumRecordSize;
		}
	}

	public UInt32 Priority
	{
		get
		{
			return m_priority;
		}
		set
		{
			if (m_priority == value)
			{
				return;
			}
			m_priority = value;
		}
	}

	/// <summary>
	/// Bit 1 of m_fontOptions. The setter clears the bit with the complement mask 4294967293 and
	/// then adds 2, which equals setting it because the bit is already zero; the early return
	/// leaves the word untouched when nothing changes.
	/// </summary>
	public Boolean HasFirstFlag
	{
		get
		{
			return !((m_fontOptions & 2u) == 0u);
		}
		set
		{
			if (value == HasFirstFlag)
			{
				return;
			}
			m_fontOptions &= 4294967293u;
			if (value)
			{
				m_fontOptions += 2u;
			}
		}
	}

	public Boolean HasSecondFlag
	{
		get
		{
			return !((m_fontOptions & 128u) == 0u);
		}
		set
		{
			if (value == HasSecondFlag)
			{
				return;
			}
			m_fontOptions &= 4294967167u;
			if (value)
			{
				m_fontOptions += 128u;
			}
		}
	}

	public UInt16 FontColorIndex2
	{
		get
		{
			return m_fontColorIndex;
		}
		set
		{
			if (m_fontColorIndex == value)
			{
				return;
			}
			m_fontColorIndex = value;
		}
	}

	public FontVertialAlignmentType VerticalAlignment2
	{
		get
		{
			return (FontVertialAlignmentType)m_verticalAlignment;
		}
		set
		{
			if (m_verticalAlignment == (UInt16)value)
			{
				return;
			}
			m_verticalAlignment = (UInt16)value;
		}
	}

	public FontUnderlineType UnderlineType2
	{
		get
		{
			return (FontUnderlineType)m_underline;
		}
		set
		{
			if (m_underline == (Byte)value)
			{
				return;
			}
			m_underline = (Byte)value;
		}
	}

	public UInt32 BackColor
	{
		get
		{
			return m_backColor;
		}
		set
		{
			if (m_backColor == value)
			{
				return;
			}
			m_backColor = value;
		}
	}

	/// <summary>
	/// Inverted sense: true means bit 1 of m_interruptFlags is clear; setting false stores the bit
	/// and setting true leaves it cleared.
	/// </summary>
	public Boolean HasInterruptFlagA
	{
		get
		{
			return (m_interruptFlags & 2u) == 0u;
		}
		set
		{
			if (value == HasInterruptFlagA)
			{
				return;
			}
			m_interruptFlags &= 4294967293u;
			if (!value)
			{
				m_interruptFlags += 2u;
			}
		}
	}

	/// <summary>
	/// Same inverted scheme as HasInterruptFlagA, on bit 7 (value 128).
	/// </summary>
	public Boolean HasInterruptFlagB
	{
		get
		{
			return (m_interruptFlags & 128u) == 0u;
		}
		set
		{
			if (value == HasInterruptFlagB)
			{
				return;
			}
			m_interruptFlags &= 4294967167u;
			if (!value)
			{
				m_interruptFlags += 128u;
			}
		}
	}

	/// <summary>
	/// True only when the stored index is exactly 0; setting false writes 1.
	/// </summary>
	public Boolean IsFirstIndexZero
	{
		get
		{
			return m_firstIndex == 0u;
		}
		set
		{
			m_firstIndex = value ? 0u : 1u;
		}
	}

	public Boolean IsSecondIndexZero
	{
		get
		{
			return m_secondIndex == 0u;
		}
		set
		{
			m_secondIndex = value ? 0u : 1u;
		}
	}

	/// <summary>
	/// Low nibble of m_lineStyles through GetBits/SetBits with mask 15; no shift is needed because
	/// the field starts at bit 0.
	/// </summary>
	public LineStyleType LineStyle
	{
		get
		{
			return (LineStyleType)BiffRecordRaw.GetBits(m_lineStyles, (UInt16)15);
		}
		set
		{
			BiffRecordRaw.SetBits(ref m_lineStyles, (UInt16)15, (UInt16)value);
		}
	}

	/// <summary>
	/// The value is shifted left by 4 before SetBits and the masked result shifted right by 4 on
	/// read; a style of 3 is stored as 48 within mask 240.
	/// </summary>
	public LineStyleType LeftLineStyle
	{
		get
		{
			return (LineStyleType)(BiffRecordRaw.GetBits(m_lineStyles, (UInt16)240) >> 4);
		}
		set
		{
			BiffRecordRaw.SetBits(ref m_lineStyles, (UInt16)240, (UInt16)((Int32)value << 4));
		}
	}

	public LineStyleType TopLineStyle
	{
		get
		{
			return (LineStyleType)(BiffRecordRaw.GetBits(m_lineStyles, (UInt16)3840) >> 8);
		}
		set
		{
			BiffRecordRaw.SetBits(ref m_lineStyles, (UInt16)3840, (UInt16)((Int32)value << 8));
		}
	}

	public LineStyleType RightLineStyle
	{
		get
		{
			return (LineStyleType)(BiffRecordRaw.GetBits(m_lineStyles, (UInt16)61440) >> 12);
		}
		set
		{
			BiffRecordRaw.SetBits(ref m_lineStyles, (UInt16)61440, (UInt16)((Int32)value << 12));
		}
	}

	/// <summary>
	/// BorderColor starts at bit 0, so it uses its mask without a shift; the next three properties
	/// shift by 7, 16 and 23 to reach their masks.
	/// </summary>
	public UInt32 BorderColor
	{
		get
		{
			return BiffRecordRaw.GetBits(m_borderColors, 127u);
		}
		set
		{
			BiffRecordRaw.SetBits(ref m_borderColors, 127u, value);
		}
	}

	public UInt32 BorderStyle
	{
		get
		{
			return BiffRecordRaw.GetBits(m_borderColors, 16256u) >> 7;
		}
		set
		{
			BiffRecordRaw.SetBits(ref m_borderColors, 16256u, value << 7);
		}
	}

	/// <summary>
	/// Shares m_borderColors with the border fields, in bits 16-22.
	/// </summary>
	public UInt32 FontScale
	{
		get
		{
			return BiffRecordRaw.GetBits(m_borderColors, 8323072u) >> 16;
		}
		set
		{
			BiffRecordRaw.SetBits(ref m_borderColors, 8323072u, value << 16);
		}
	}

	public UInt32 FontFlags
	{
		get
		{
			return BiffRecordRaw.GetBits(m_borderColors, 1065353216u) >> 23;
		}
		set
		{
			BiffRecordRaw.SetBits(ref m_borderColors, 1065353216u, value << 23);
		}
	}

	/// <summary>
	/// Shifted by 10 into the top six bits of m_patternStyle; a pattern value of 1 is stored as
	/// 1024.
	/// </summary>
	public ExcelPatternType PatternType
	{
		get
		{
			return (ExcelPatternType)(BiffRecordRaw.GetBits(m_patternStyle, (UInt16)64512) >> 10);
		}
		set
		{
			BiffRecordRaw.SetBits(ref m_patternStyle, (UInt16)64512, (UInt16)((Int32)value << 10));
		}
	}

	public UInt16 PatternForeColor
	{
		get
		{
			return BiffRecordRaw.GetBits(m_patternColors, (UInt16)127);
		}
		set
		{
			BiffRecordRaw.SetBits(ref m_patternColors, (UInt16)127, value);
		}
	}

	/// <summary>
	/// Shifted by 7 into mask 16256, so a back color of 64 is stored as 8192.
	/// </summary>
	public UInt16 PatternBackColor
	{
		get
		{
			return (UInt16)(BiffRecordRaw.GetBits(m_patternColors, (UInt16)16256) >> 7);
		}
		set
		{
			BiffRecordRaw.SetBits(ref m_patternColors, (UInt16)16256, (UInt16)(value << 7));
		}
	}

	public Ptg[] Formula1
	{
		get
		{
			return m_formula1;
		}
		// Encodes the tokens as Excel 2007 bytes at once, so Formula1Bytes and Formula1Length
		// follow the last assigned tokens; InfillInternalData re-encodes for the target version
		// when writing.
		set
		{
			m_formula1Bytes = FormulaUtil.ToBytes(value, ExcelVersion.Version2007);
			m_formula1 = value;
			m_formula1Length = (UInt16)m_formula1Bytes.Length;
		}
	}

	public Ptg[] Formula2
	{
		get
		{
			return m_formula2;
		}
		// Same scheme as Formula1: bytes and length are derived from the tokens on every set.
		set
		{
			m_formula2Bytes = FormulaUtil.ToBytes(value, ExcelVersion.Version2007);
			m_formula2 = value;
			m_formula2Length = (UInt16)m_formula2Bytes.Length;
		}
	}

	public Byte[] Formula1Bytes
	{
		get
		{
			return m_formula1Bytes;
		}
	}

	public Byte[] Formula2Bytes
	{
		get
		{
			return m_formula2Bytes;
		}
	}

	/// <summary>
	/// Only this constructor ORs a preset value into m_options; the other two leave it to their
	/// base constructors.
	/// </summary>
	public ConditionalFormatRecord()
	{
		m_options |= 3720191u;
	}

	public ConditionalFormatRecord(Stream stream, out Int32 itemSize)
		: base(stream, out itemSize)
	{
	}

	public ConditionalFormatRecord(Int32 iReserve)
		: base(iReserve)
	{
	}

	/// <summary>
	/// Reads the layout in fixed order; iOffset advances as each field is consumed and is passed by
	/// reference into the three block parsers, each of which returns at once when its gating bit is
	/// clear.
	/// </summary>
	public override void ParseStructure(DataProvider provider, Int32 iOffset, Int32 iLength, ExcelVersion version)
	{
		m_formatType = provider.ReadByte(iOffset);
		iOffset++;
		m_comparisonOperator = provider.ReadByte(iOffset);
		iOffset++;
		m_formula1Length = provider.ReadUInt16(iOffset);
		iOffset += 2;
		m_formula2Length = provider.ReadUInt16(iOffset);
		iOffset += 2;
		// The options word spans bytes 6 to 9; the offset moves on by one byte, so the bit flags
		// in bytes 7, 8 and 9 are read from inside it.
		m_options = provider.ReadUInt32(iOffset);
		iOffset++;
		m_hideLeftBorder = provider.ReadBit(iOffset, 2);
		m_hideRightBorder = provider.ReadBit(iOffset, 3);
		m_hideTopBorder = provider.ReadBit(iOffset, 4);
		m_hideBottomBorder = provider.ReadBit(iOffset, 5);
		iOffset++;
		m_hideFontBold = provider.ReadBit(iOffset, 0);
		m_hideFontItalic = provider.ReadBit(iOffset, 1);
		m_hideFontStrike = provider.ReadBit(iOffset, 2);
		iOffset++;
		m_showRowStripes = provider.ReadBit(iOffset, 2);
		m_showColumnStripes = provider.ReadBit(iOffset, 4);
		m_stopIfTrue = provider.ReadBit(iOffset, 5);
		iOffset++;
		m_options2 = provider.ReadUInt16(iOffset);
		iOffset += 2;
		// The gating bits must already be read above, and the blocks follow in font, border,
		// pattern order.
		ParseFontBlock(provider, ref iOffset);
		ParseBorderBlock(provider, ref iOffset);
		ParsePatternBlock(provider, ref iOffset);
		// Formula bytes follow the optional blocks; a zero length gives an empty array.
		m_formula1Bytes = new Byte[(Int32)m_formula1Length];
		provider.ReadArray(iOffset, m_formula1Bytes);
		iOffset += m_formula1Length;
		m_formula2Bytes = new Byte[(Int32)m_formula2Length];
		provider.ReadArray(iOffset, m_formula2Bytes);
		// Tokens are decoded with the file's own version.
		m_formula1 = FormulaUtil.ReadTokens(new ByteArrayDataProvider(m_formula1Bytes), (Int32)m_formula1Length, version);
		m_formula2 = FormulaUtil.ReadTokens(new ByteArrayDataProvider(m_formula2Bytes), (Int32)m_formula2Length, version);
		// For Excel 2007 input the bytes are kept as read; for any other version non-empty
		// formulas are re-encoded as 2007 bytes, so after parsing Formula1Bytes holds 2007
		// encoding in both cases and the length fields match it.
		if (version == ExcelVersion.Version2007)
		{
			return;
		}
		if (m_formula1Length > 0)
		{
			m_formula1Bytes = FormulaUtil.ToBytes(m_formula1, ExcelVersion.Version2007);
			m_formula1Length = (UInt16)m_formula1Bytes.Length;
		}
		if (m_formula2Length > 0)
		{
			m_formula2Bytes = FormulaUtil.ToBytes(m_formula2, ExcelVersion.Version2007);
			m_formula2Length = (UInt16)m_formula2Bytes.Length;
		}
	}

	/// <summary>
	/// Re-encodes both formulas for the target version before writing, so the lengths written in
	/// the header match the bytes written at the end.
	/// </summary>
	public override void InfillInternalData(DataProvider provider, Int32 iOffset, ExcelVersion version)
	{
		// m_iLength is set from GetStoreSize before the formula bytes below are re-encoded.
		m_iLength = GetStoreSize(version);
		// Null or empty token arrays give null bytes and a zero length, so WriteBytes below is
		// asked for 0 bytes.
		if (m_formula1 == null || m_formula1.Length <= 0)
		{
			m_formula1Bytes = null;
			m_formula1Length = (UInt16)0;
		}
		else
		{
			m_formula1Bytes = FormulaUtil.ToBytes(m_formula1, version);
			m_formula1Length = (UInt16)m_formula1Bytes.Length;
		}
		if (m_formula2 == null || m_formula2.Length <= 0)
		{
			m_formula2Bytes = null;
			m_formula2Length = (UInt16)0;
		}
		else
		{
			m_formula2Bytes = FormulaUtil.ToBytes(m_formula2, version);
			m_formula2Length = (UInt16)m_formula2Bytes.Length;
		}
		provider.WriteByte(iOffset, m_formatType);
		iOffset++;
		provider.WriteByte(iOffset, m_comparisonOperator);
		iOffset++;
		provider.WriteUInt16(iOffset, m_formula1Length);
		iOffset += 2;
		provider.WriteUInt16(iOffset, m_formula2Length);
		iOffset += 2;
		// The bit writes that follow go into bytes 7 to 9 of this word, so the stored hide and
		// show fields override whatever m_options held in those bits.
		provider.WriteUInt32(iOffset, m_options);
		iOffset++;
		provider.WriteBit(iOffset, m_hideLeftBorder, 2);
		provider.WriteBit(iOffset, m_hideRightBorder, 3);
		provider.WriteBit(iOffset, m_hideTopBorder, 4);
		provider.WriteBit(iOffset, m_hideBottomBorder, 5);
		iOffset++;
		provider.WriteBit(iOffset, m_hideFontBold, 0);
		provider.WriteBit(iOffset, m_hideFontItalic, 1);
		provider.WriteBit(iOffset, m_hideFontStrike, 2);
		iOffset++;
		provider.WriteBit(iOffset, m_showRowStripes, 2);
		provider.WriteBit(iOffset, m_showColumnStripes, 4);
		provider.WriteBit(iOffset, m_stopIfTrue, 5);
		iOffset++;
		provider.WriteUInt16(iOffset, m_options2);
		iOffset += 2;
		// Blocks are written in the same order and under the same gating bits that ParseStructure
		// reads them.
		SerializeFontBlock(provider, ref iOffset);
		SerializeBorderBlock(provider, ref iOffset);
		SerializePatternBlock(provider, ref iOffset);
		provider.WriteBytes(iOffset, m_formula1Bytes, 0, (Int32)m_formula1Length);
		iOffset += m_formula1Length;
		provider.WriteBytes(iOffset, m_formula2Bytes, 0, (Int32)m_formula2Length);
		iOffset += m_formula2Length;
	}

	/// <summary>
	/// After 64 skipped bytes: priority, font options, color index, vertical alignment, underline,
	/// 3 pad bytes, back color, 4 skipped bytes, interrupt flags, two indexes, then 16 and 2
	/// skipped bytes, 118 in all (64+4+4+2+2+1+3+4+4+4+4+4+16+2).
	/// </summary>
	private void ParseFontBlock(DataProvider provider, ref Int32 offset)
	{
		// When the gating bit is clear the offset is not advanced and the font fields keep their
		// defaults.
		if (!ShowRowStripes)
		{
			return;
		}
		offset = offset + 64;
		m_priority = provider.ReadUInt32(offset);
		offset = offset + 4;
		m_fontOptions = provider.ReadUInt32(offset);
		offset = offset + 4;
		m_fontColorIndex = provider.ReadUInt16(offset);
		offset = offset + 2;
		m_verticalAlignment = provider.ReadUInt16(offset);
		offset = offset + 2;
		m_underline = provider.ReadByte(offset);
		offset = offset + 1;
		offset = offset + 3;
		m_backColor = provider.ReadUInt32(offset);
		offset = offset + 4;
		offset = offset + 4;
		m_interruptFlags = provider.ReadUInt32(offset);
		offset = offset + 4;
		m_firstIndex = provider.ReadUInt32(offset);
		offset = offset + 4;
		m_secondIndex = provider.ReadUInt32(offset);
		offset = offset + 4;
		offset = offset + 16;
		offset = offset + 2;
	}

	/// <summary>
	/// Reads 2 bytes of line styles and 4 of border colors and skips 2, 8 bytes as counted in
	/// GetStoreSize10.
	/// </summary>
	private void ParseBorderBlock(DataProvider provider, ref Int32 offset)
	{
		if (!ShowColumnStripes2)
		{
			return;
		}
		m_lineStyles = provider.ReadUInt16(offset);
		offset = offset + 2;
		m_borderColors = provider.ReadUInt32(offset);
		offset = offset + 4;
		offset = offset + 2;
	}

	/// <summary>
	/// Two 16-bit words, 4 bytes.
	/// </summary>
	private void ParsePatternBlock(DataProvider provider, ref Int32 offset)
	{
		if (!StopIfTrue)
		{
			return;
		}
		m_patternStyle = provider.ReadUInt16(offset);
		offset = offset + 2;
		m_patternColors = provider.ReadUInt16(offset);
		offset = offset + 2;
	}

	/// <summary>
	/// Mirrors ParseFontBlock: the reserved and padding areas are written as zeros, the word after
	/// the back color as 0 and the last two bytes as the constant 1, so those bytes do not carry
	/// input values through.
	/// </summary>
	private void SerializeFontBlock(DataProvider provider, ref Int32 offset)
	{
		// The null check runs before the gating test here, so a null provider throws even when no
		// font block would be written; the border and pattern writers test the gate first.
		if (provider == null)
		{
			throw new ArgumentNullException("provider");
		}
		if (!ShowRowStripes)
		{
			return;
		}
		for (Int32 i = 0; i < 64; i++)
		{
			provider.WriteByte(offset, (Byte)0);
			offset = offset + 1;
		}
		provider.WriteUInt32(offset, m_priority);
		offset = offset + 4;
		provider.WriteUInt32(offset, m_fontOptions);
		offset = offset + 4;
		provider.WriteUInt16(offset, m_fontColorIndex);
		offset = offset + 2;
		provider.WriteUInt16(offset, m_verticalAlignment);
		offset = offset + 2;
		provider.WriteByte(offset, m_underline);
		offset = offset + 1;
		for (Int32 i = 0; i < 3; i++)
		{
			provider.WriteByte(offset, (Byte)0);
			offset = offset + 1;
		}
		provider.WriteUInt32(offset, m_backColor);
		offset = offset + 4;
		provider.WriteUInt32(offset, 0u);
		offset = offset + 4;
		provider.WriteUInt32(offset, m_interruptFlags);
		offset = offset + 4;
		provider.WriteUInt32(offset, m_firstIndex);
		offset = offset + 4;
		provider.WriteUInt32(offset, m_secondIndex);
		offset = offset + 4;
		for (Int32 i = 0; i < 16; i++)
		{
			provider.WriteByte(offset, (Byte)0);
			offset = offset + 1;
		}
		provider.WriteUInt16(offset, (UInt16)1);
		offset = offset + 2;
	}

	/// <summary>
	/// Writes line styles, border colors and a zero word, 8 bytes in all.
	/// </summary>
	private void SerializeBorderBlock(DataProvider provider, ref Int32 offset)
	{
		if (!ShowColumnStripes2)
		{
			return;
		}
		if (provider == null)
		{
			throw new ArgumentNullException("provider");
		}
		provider.WriteUInt16(offset, m_lineStyles);
		offset = offset + 2;
		provider.WriteUInt32(offset, m_borderColors);
		offset = offset + 4;
		provider.WriteUInt16(offset, (UInt16)0);
		offset = offset + 2;
	}

	/// <summary>
	/// Writes pattern style and pattern colors, 4 bytes, only when StopIfTrue is set.
	/// </summary>
	private void SerializePatternBlock(DataProvider provider, ref Int32 offset)
	{
		if (!StopIfTrue)
		{
			return;
		}
		if (provider == null)
		{
			throw new ArgumentNullException("provider");
		}
		provider.WriteUInt16(offset, m_patternStyle);
		offset = offset + 2;
		provider.WriteUInt16(offset, m_patternColors);
		offset = offset + 2;
	}

	/// <summary>
	/// Sums the 12-byte header, each present block and both formulas' sizes from
	/// DataValidationRecord.GetPtgsSize; with all three gating bits set the fixed part is
	/// 12+118+8+4 = 142 bytes. It must agree with what InfillInternalData writes.
	/// </summary>
	public override Int32 GetStoreSize10(ExcelVersion version)
	{
		Int32 size = 12;
		if (ShowRowStripes)
		{
			size += 118;
		}
		if (ShowColumnStripes2)
		{
			size += 8;
		}
		if (StopIfTrue)
		{
			size += 4;
		}
		size += DataValidationRecord.GetPtgsSize(m_formula1, version, true);
		size += DataValidationRecord.GetPtgsSize(m_formula2, version, true);
		return size;
	}

	public override Object Clone()
	{
		// The formula byte and token arrays of the base.Clone result are then replaced with the
		// results of ArrayCloner.
		ConditionalFormatRecord record = (ConditionalFormatRecord)base.Clone();
		record.m_formula1Bytes = ArrayCloner.CloneByteArray(m_formula1Bytes);
		record.m_formula2Bytes = ArrayCloner.CloneByteArray(m_formula2Bytes);
		record.m_formula1 = ArrayCloner.ClonePtgArray(m_formula1);
		record.m_formula2 = ArrayCloner.ClonePtgArray(m_formula2);
		return record;
	}

	/// <summary>
	/// XORs every scalar field that Equals also compares, including the formula lengths but not the
	/// formula contents; records that differ only in formula bytes of equal length hash alike,
	/// which is allowed because equal records still produce equal hashes.
	/// </summary>
	public override Int32 GetHashCode()
	{
		return m_formatType.GetHashCode() ^ m_comparisonOperator.GetHashCode() ^ m_formula1Length.GetHashCode() ^ m_formula2Length.GetHashCode() ^ m_options.GetHashCode() ^ m_options2.GetHashCode() ^ m_hideLeftBorder.GetHashCode() ^ m_hideRightBorder.GetHashCode() ^ m_hideTopBorder.GetHashCode() ^ m_hideBottomBorder.GetHashCode() ^ m_hideFontBold.GetHashCode() ^ m_hideFontItalic.GetHashCode() ^ m_hideFontStrike.GetHashCode() ^ m_showRowStripes.GetHashCode() ^ m_showColumnStripes.GetHashCode() ^ m_stopIfTrue.GetHashCode() ^ m_priority.GetHashCode() ^ m_fontOptions.GetHashCode() ^ m_fontColorIndex.GetHashCode() ^ m_verticalAlignment.GetHashCode() ^ m_underline.GetHashCode() ^ m_backColor.GetHashCode() ^ m_interruptFlags.GetHashCode() ^ m_firstIndex.GetHashCode() ^ m_secondIndex.GetHashCode() ^ m_lineStyles.GetHashCode() ^ m_borderColors.GetHashCode() ^ m_patternStyle.GetHashCode() ^ m_patternColors.GetHashCode();
	}

	/// <summary>
	/// Compares all scalar fields, then the formula bytes with BiffRecordRaw.CompareArrays; the Ptg
	/// token arrays themselves are not compared, only their encoded bytes.
	/// </summary>
	public override Boolean Equals(Object obj)
	{
		ConditionalFormatRecord other = obj as ConditionalFormatRecord;
		if (other == null)
		{
			return false;
		}
		if (m_formatType != other.m_formatType
			|| m_comparisonOperator != other.m_comparisonOperator
			|| m_formula1Length != other.m_formula1Length
			|| m_formula2Length != other.m_formula2Length
			|| m_options != other.m_options
			|| m_hideLeftBorder != other.m_hideLeftBorder
			|| m_hideRightBorder != other.m_hideRightBorder
			|| m_hideTopBorder != other.m_hideTopBorder
			|| m_hideBottomBorder != other.m_hideBottomBorder
			|| m_hideFontBold != other.m_hideFontBold
			|| m_hideFontItalic != other.m_hideFontItalic
			|| m_hideFontStrike != other.m_hideFontStrike
			|| m_showRowStripes != other.m_showRowStripes
			|| m_showColumnStripes != other.m_showColumnStripes
			|| m_stopIfTrue != other.m_stopIfTrue
			|| m_priority != other.m_priority
			|| m_fontOptions != other.m_fontOptions
			|| m_fontColorIndex != other.m_fontColorIndex
			|| m_verticalAlignment != other.m_verticalAlignment
			|| m_underline != other.m_underline
			|| m_backColor != other.m_backColor
			|| m_interruptFlags != other.m_interruptFlags
			|| m_firstIndex != other.m_firstIndex
			|| m_secondIndex != other.m_secondIndex
			|| m_lineStyles != other.m_lineStyles
			|| m_borderColors != other.m_borderColors
			|| m_patternStyle != other.m_patternStyle
			|| m_patternColors != other.m_patternColors)
		{
			return false;
		}
		if (!BiffRecordRaw.CompareArrays(m_formula1Bytes, other.m_formula1Bytes))
		{
			return false;
		}
		return BiffRecordRaw.CompareArrays(m_formula2Bytes, other.m_formula2Bytes);
	}
}
