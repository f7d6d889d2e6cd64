/*
 * Wraps one extended-format record of an XLS workbook as a cell or style format, with alignment,
 * borders, font, number format, fill and protection exposed mostly through explicit interface
 * members. Values fall into six groups, and each group has an include flag. When the flag is set,
 * getters read this format's own record. Otherwise they read the parent format, which the workbook
 * finds through the record's xf index. Setters compare against the effective value, switch the
 * group's flag on, write the record and mark the workbook unsaved. Colors live in OColor objects
 * whose change handlers write indexes back into the record, so InitializeColors must run after a
 * record is assigned and again on every clone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class CellFormat : XlsObject, IInternalAddtionalFormat, IComparable, ICloneParent, IExtendIndex, IDisposable
{
	/// <summary>
	/// Fill color that the FillPattern setter assigns when the pattern becomes None;
	/// IsPatternColorAutomatic reports true exactly when the effective fill color equals it.
	/// </summary>
	private const ExcelColors SystemBackgroundColor = (ExcelColors)65;

	/// <summary>
	/// Both constructors that do not delegate set this to 0x02BC (700) and the field below to
	/// 0x0190 (400).
	/// </summary>
	private int m_boldWeight;
	private int m_normalWeight;
	/// <summary>
	/// Backing record for every value of this format; its xf index names the parent format, and the
	/// workbook's MaxXFCount there marks a format with no parent.
	/// </summary>
	private XfRecord m_bXFRecord;
	private XlsWorkbook m_book;
	/// <summary>
	/// AssignRecord sets this to the workbook's extended format count at that moment and
	/// CloneWithParent to 0xFFFF; GetXfForEdit uses it as the parent index of a derived copy.
	/// </summary>
	private int m_extendedFormatIndex;
	private XlsShapeFill fillGradient;
	/// <summary>
	/// Color objects mirroring the record's color indexes; each has an AfterChange handler that
	/// writes its indexed value back into the record. They stay null until InitializeColors runs.
	/// </summary>
	private OColor m_oFillColorModifier;
	private OColor m_oPatternColorModifier;
	private OColor m_oTopBorderColorModifier;
	private OColor m_oBottomBorderColorModifier;
	private OColor m_oLeftBorderColorModifier;
	private OColor m_oRightBorderColorModifier;
	private OColor m_oDiagonalBorderColorModifier;

	/// <summary>
	/// Reads the font index from this record when the font group is included, otherwise from the
	/// parent record; for a parentless format both branches read the same record.
	/// </summary>
	public int GetFontIndex()
	{
		if (GetIncludeFont())
			return m_bXFRecord.GetFontIndex();
		return GetParentRecord().GetFontIndex();
	}

	/// <summary>
	/// Compares against the effective index, so assigning the inherited value changes nothing and
	/// leaves the font group excluded.
	/// </summary>
	public void SetFontIndex(int value)
	{
		if (GetFontIndex() == value)
			return;
		SetIncludeFont(true);
		m_bXFRecord.SetFontIndex((ushort)value);
		MarkUnsaved();
	}

	int IExtendIndex.ExtendedFormatIndex
	{
		get
		{
			return GetExtendedFormatIndexValue();
		}
	}

	#region IExtendedFormat Members

	int IExtendedFormat.NumberFormatIndex
	{
		get
		{
			if (GetIncludeNumberFormat())
			{
				return m_bXFRecord.GetNumberFormatIndex();
			}
			else
			{
				return GetParentRecord().GetNumberFormatIndex();
			}
		}
		set
		{
			// Rejects any index the workbook's format list lacks before touching the record; the
			// workbook is marked unsaved even when the value equals the current one.
			if (!m_book.InnerFormats.Contains(value))
				throw new ArgumentOutOfRangeException("NumberFormatIndex");

			if (value != GetNumberFormatIndex())
			{
				SetIncludeNumberFormat(true);
				m_bXFRecord.SetNumberFormatIndex((ushort)value);
			}

			MarkUnsaved();
		}
	}

	ExcelPatternType IExtendedFormat.FillPattern
	{
		get
		{
			if (GetIncludePatterns())
			{
				return (ExcelPatternType)m_bXFRecord.FillPattern;
			}
			else
			{
				return (ExcelPatternType)GetParentRecord().FillPattern;
			}
		}
		set
		{
			if (value != GetFillPattern())
			{
				// Including patterns first makes the color setters below act on this format's own
				// color objects rather than the parent's.
				SetIncludePatterns(true);
				if (value == ExcelPatternType.None)
				{
					// For None the fill and pattern colors are reset; those color setters can
					// raise a zero FillPattern to a nonzero value, so the requested pattern is
					// written after them and wins.
					SetKnownColor(SystemBackgroundColor);
					SetPatternKnownColor(ExcelColors.BlackCustom);
				}
				m_bXFRecord.FillPattern = (ushort)value;
				MarkUnsaved();
			}
		}
	}

	/// <summary>
	/// "Background" here maps to the fill color (KnownColor), and the "Border" members below map to
	/// the pattern color, not to any border side.
	/// </summary>
	public ExcelColors GetBackgroundKnownColor()
	{
		return GetKnownColor();
	}

	public void SetBackgroundKnownColor(ExcelColors value)
	{
		SetKnownColor(value);
	}

	public Color GetBackgroundColor()
	{
		return GetColor();
	}

	public void SetBackgroundColor(Color value)
	{
		SetColor(value);
	}

	public ExcelColors GetBorderKnownColor()
	{
		return GetPatternKnownColor();
	}

	public void SetBorderKnownColor(ExcelColors value)
	{
		SetPatternKnownColor(value);
	}

	public Color GetBorderColor()
	{
		return GetPatternColor();
	}

	public void SetBorderColor(Color value)
	{
		SetPatternColor(value);
	}

	HorizontalAlignType IExtendedFormat.HorizontalAlignment
	{
		get
		{
			// Uses the own record when alignment is included and the parent record otherwise, the
			// same choice VerticalAlignment makes.
			XfRecord xfrecord = GetIncludeAlignment() ? this.m_bXFRecord : GetParentRecord();
			return xfrecord.HorizontalAlignment;
		}
		set
		{
			if (value != GetHorizontalAlignment())
			{
				SetIncludeAlignment(true);
				m_bXFRecord.HorizontalAlignment = value;
				MarkUnsaved();
			}
		}
	}

	/// <summary>
	/// The getter reads this format's own record whether or not the alignment group is included.
	/// </summary>
	int IExtendedFormat.IndentLevel
	{
		get
		{
			return m_bXFRecord.Indent;
		}
		set
		{
			if (value != GetIndentLevel())
			{
				// The MaxIndent check runs only when the value differs. A nonzero indent clears
				// rotation, and the Rotation setter clears indent, so after either setter writes a
				// nonzero value the other is zero.
				if (value > m_book.MaxIndent)
					throw new ArgumentOutOfRangeException("IndentLevel");

				SetIncludeAlignment(true);
				m_bXFRecord.Indent = (byte)value;
				if (value != 0)
				{
					m_bXFRecord.Rotation = 0;
				}
				MarkUnsaved();
			}
		}
	}

	bool IExtendedFormat.FormulaHidden
	{
		get
		{
			return m_bXFRecord.FormulaHidden;
		}
		set
		{
			// FormulaHidden, JustifyLast, QuotePrefix and ReadingOrder write straight to the
			// record without any include flag and mark the workbook unsaved on every set.
			m_bXFRecord.FormulaHidden = value;
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.Locked
	{
		get
		{
			return m_bXFRecord.Locked;
		}
		set
		{
			if (value != IsLocked())
			{
				// Protection is included before the write, so the record's Locked bit becomes this
				// format's own value.
				SetIncludeProtection(true);
				m_bXFRecord.Locked = value;
				MarkUnsaved();
			}
		}
	}

	bool IExtendedFormat.JustifyLast
	{
		get
		{
			return m_bXFRecord.JustifyLast;
		}
		set
		{
			m_bXFRecord.JustifyLast = value;
			MarkUnsaved();
		}
	}

	string IExtendedFormat.NumberFormat
	{
		get
		{
			// Looks up the format entry by the effective number format index and returns its
			// format string.
			return m_book.InnerFormats.GetFormat(GetNumberFormatIndex()).FormatString();
		}
		set
		{
			// AddFormat turns the string into an index in the workbook's format list, which then
			// goes through SetNumberFormatIndex.
			SetNumberFormatIndex((int)m_book.InnerFormats.AddFormat(value));
			MarkUnsaved();
		}
	}

	string IExtendedFormat.NumberFormatLocal
	{
		get
		{
			return GetNumberFormatLocal();
		}

		set
		{
			SetNumberFormatLocal(value);
		}
	}

	INumberFormat IExtendedFormat.NumberFormatSettings
	{
		get
		{
			return this.m_book.InnerFormats.GetFormat(GetNumberFormatIndex());
		}
	}

	bool IExtendedFormat.ShrinkToFit
	{
		get
		{
			return m_bXFRecord.ShrinkToFit;
		}
		set
		{
			if (value != IsShrinkToFit())
			{
				// Shrink-to-fit and wrap text include the alignment group before writing, like the
				// alignment setters.
				SetIncludeAlignment(true);
				m_bXFRecord.ShrinkToFit = value;
				MarkUnsaved();
			}
		}
	}

	bool IExtendedFormat.WrapText
	{
		get
		{
			return m_bXFRecord.WrapText;
		}
		set
		{
			if (value != IsWrapText())
			{
				SetIncludeAlignment(true);
				m_bXFRecord.WrapText = value;
				MarkUnsaved();
			}
		}
	}

	VerticalAlignType IExtendedFormat.VerticalAlignment
	{
		get
		{
			XfRecord xfrecord = GetIncludeAlignment() ? this.m_bXFRecord : GetParentRecord();
			return xfrecord.VerticalAlignment;
		}
		set
		{
			if (value != GetVerticalAlignment())
			{
				SetIncludeAlignment(true);
				m_bXFRecord.VerticalAlignment = value;
				MarkUnsaved();
			}
		}
	}

	bool IExtendedFormat.IncludeAlignment
	{
		get
		{
			// For a parentless format the stored flag has the opposite sense, so it is inverted on
			// read and on write; a style whose record holds AlignmentUsed = false reports
			// IncludeAlignment = true.
			bool bValue = m_bXFRecord.AlignmentUsed;

			if (!HasOwnFormat())
				return !bValue;
			return bValue;
		}
		set
		{
			// A parentless format has nothing to copy from, so only the inverted flag is stored.
			if (!HasOwnFormat())
			{
				m_bXFRecord.AlignmentUsed = !value;
				MarkUnsaved();
				return;
			}

			if (value != GetIncludeAlignment())
			{
				// When a group becomes included outside loading, the parent's alignment is copied
				// in first so the effective format does not change at the switch; during loading
				// the record already holds its own values.
				if (value && !m_book.Loading)
				{
					XfRecord parentRecord = GetParentRecord();
					m_bXFRecord.CopyAlignmentFrom(parentRecord);
				}

				m_bXFRecord.AlignmentUsed = value;
				MarkUnsaved();
			}
		}
	}

	bool IExtendedFormat.IncludeBorder
	{
		get
		{
			// Same inverted-flag and copy-from-parent scheme as IncludeAlignment; here both the
			// record's border fields and the five border color objects come from the parent.
			bool bValue = m_bXFRecord.BorderUsed;

			if (!HasOwnFormat())
				return !bValue;
			return bValue;
		}
		set
		{
			if (!HasOwnFormat())
			{
				m_bXFRecord.BorderUsed = !value;
				MarkUnsaved();
				return;
			}

			if (value != GetIncludeBorder())
			{
				if (value && !m_book.Loading)
				{
					CellFormat parentFormat = GetParentFormat();
					CopyBordersFrom(parentFormat);
				}

				m_bXFRecord.BorderUsed = value;
				MarkUnsaved();
			}
		}
	}

	bool IExtendedFormat.IncludeFont
	{
		get
		{
			// Same scheme as IncludeAlignment; switching the group on copies only the parent's
			// font index.
			bool bValue = m_bXFRecord.FontUsed;

			if (!HasOwnFormat())
				return !bValue;
			return bValue;
		}
		set
		{
			if (!HasOwnFormat())
			{
				m_bXFRecord.FontUsed = !value;
				MarkUnsaved();
				return;
			}

			if (value != GetIncludeFont())
			{
				if (value && !m_book.Loading)
				{
					m_bXFRecord.SetFontIndex(GetParentRecord().GetFontIndex());
				}

				m_bXFRecord.FontUsed = value;
				MarkUnsaved();
			}
		}
	}

	bool IExtendedFormat.IncludeNumberFormat
	{
		get
		{
			// Same scheme as IncludeAlignment; switching the group on copies only the parent's
			// number format index.
			bool bValue = m_bXFRecord.NumberFormatUsed;

			if (!HasOwnFormat())
				return !bValue;
			return bValue;
		}
		set
		{
			if (!HasOwnFormat())
			{
				m_bXFRecord.NumberFormatUsed = !value;
				MarkUnsaved();
				return;
			}

			if (value != GetIncludeNumberFormat())
			{
				if (value && !m_book.Loading)
				{
					m_bXFRecord.SetNumberFormatIndex(GetParentRecord().GetNumberFormatIndex());
				}

				m_bXFRecord.NumberFormatUsed = value;
				MarkUnsaved();
			}
		}
	}

	bool IExtendedFormat.IncludePatterns
	{
		get
		{
			// Same scheme as IncludeAlignment; switching the group on copies the parent's pattern
			// fields and its fill and pattern color objects.
			bool bValue = m_bXFRecord.PatternsUsed;

			if (!HasOwnFormat())
				return !bValue;
			return bValue;
		}
		set
		{
			if (!HasOwnFormat())
			{
				m_bXFRecord.PatternsUsed = !value;
				MarkUnsaved();
				return;
			}

			if (value != GetIncludePatterns())
			{
				if (value && !m_book.Loading)
				{
					CellFormat formatPrev = GetParentFormat();
					CopyPatternsFrom(formatPrev);
				}

				m_bXFRecord.PatternsUsed = value;
				MarkUnsaved();
			}
		}
	}

	bool IExtendedFormat.IncludeProtection
	{
		get
		{
			// Same scheme as IncludeAlignment; switching the group on copies the parent's
			// protection fields.
			bool bValue = m_bXFRecord.ProtectionUsed;

			if (!HasOwnFormat())
				return !bValue;
			return bValue;
		}
		set
		{
			if (!HasOwnFormat())
			{
				m_bXFRecord.ProtectionUsed = !value;
				MarkUnsaved();
				return;
			}

			if (value != GetIncludeProtection())
			{
				if (value && !m_book.Loading)
				{
					XfRecord parentRecord = GetParentRecord();
					m_bXFRecord.CopyProtectionFrom(parentRecord);
				}

				m_bXFRecord.ProtectionUsed = value;
				MarkUnsaved();
			}
		}
	}

	IFont IExtendedFormat.Font
	{
		get
		{
			// Indexes the workbook's font list by the effective font index, so an excluded font
			// group yields the parent's font.
			return m_book.InnerFonts[this.GetFontIndex()];
		}
	}

	IBorders IExtendedFormat.Borders
	{
		get
		{
			// Every read builds a new borders collection over this format.
			return new XlsBordersCollection(ReservedHandle, m_book, this);
		}
	}

	bool IExtendedFormat.IsFirstSymbolApostrophe
	{
		get
		{
			return this.m_bXFRecord.QuotePrefix;
		}
		set
		{
			m_bXFRecord.QuotePrefix = value;
			MarkUnsaved();
		}
	}

	ExcelColors IExtendedFormat.PatternKnownColor
	{
		get
		{
			// Reads through GetPatternOColor, so it reports the parent's pattern color while
			// patterns are not included.
			return this.GetPatternOColor().GetIndexedColor(m_book);
		}
		set
		{
			if (value != GetPatternKnownColor())
			{
				// Including patterns first makes GetPatternOColor return this format's own object.
				// The OR with 1 runs for any current pattern: 0 becomes 1, and an odd pattern
				// keeps its value.
				SetIncludePatterns(true);
				GetPatternOColor().SetKnownColor(value);
				this.m_bXFRecord.FillPattern = (ushort)(this.m_bXFRecord.FillPattern | 1);
				MarkUnsaved();
			}
		}
	}

	Color IExtendedFormat.PatternColor
	{
		get
		{
			return this.GetPatternOColor().GetRGBColor(m_book);
		}
		set
		{
			// Unlike PatternKnownColor, this sets the color even when it is unchanged, and it
			// raises the pattern only from 0 to 1.
			SetIncludePatterns(true);
			this.GetPatternOColor().SetRGBColor(value, m_book);

			if (this.m_bXFRecord.FillPattern == 0)
			{
				this.m_bXFRecord.FillPattern = (ushort)(this.m_bXFRecord.FillPattern | 1);
			}
			MarkUnsaved();
		}
	}

	/// <summary>
	/// Picks this format's or the parent's pattern color object by the patterns flag; callers that
	/// write through it must include patterns first, or they change the parent's color.
	/// </summary>
	public OColor GetPatternOColor()
	{
		return (GetIncludePatterns() ? this : GetParentFormat()).GetForegroundColorObject();
	}

	ExcelColors IExtendedFormat.KnownColor
	{
		get
		{
			return this.GetKnownOColor().GetIndexedColor(this.m_book);
		}
		set
		{
			if (value != this.GetKnownColor())
			{
				// Same order as PatternKnownColor: include patterns, then write through
				// GetKnownOColor so the change lands on this format's fill object.
				SetIncludePatterns(true);
				this.GetKnownOColor().SetIndexedColor(value, true, m_book);
				if (this.m_bXFRecord.FillPattern == 0)
				{
					this.m_bXFRecord.FillPattern = 1;
				}
				MarkUnsaved();
			}
		}
	}

	Color IExtendedFormat.Color
	{
		get
		{
			return this.GetKnownOColor().GetRGBColor(m_book);
		}
		set
		{
			SetIncludePatterns(true);
			GetKnownOColor().SetRGBColor(value, m_book);
			if (this.m_bXFRecord.FillPattern == 0)
			{
				this.m_bXFRecord.FillPattern = 1;
			}
			MarkUnsaved();
		}
	}

	/// <summary>
	/// Fill color counterpart of GetPatternOColor, chosen by the same patterns flag.
	/// </summary>
	public OColor GetKnownOColor()
	{
		return (GetIncludePatterns() ? this : this.GetParentFormat()).GetFillColorObject();
	}

	bool IExtendedFormat.IsModified
	{
		get
		{
			// A parentless format always reports false; any other format counts as modified when
			// at least one group is included.
			if (!HasOwnFormat())
				return false;

			return GetIncludeAlignment() ||
			GetIncludeBorder() ||
			GetIncludeFont() ||
			GetIncludeNumberFormat() ||
			GetIncludePatterns() ||
			GetIncludeProtection();
		}
	}

	ReadingOrderType IExtendedFormat.ReadingOrder
	{
		get
		{
			return (ReadingOrderType)m_bXFRecord.ReadingOrder;
		}
		set
		{
			m_bXFRecord.ReadingOrder = (ushort)value;
			MarkUnsaved();
		}
	}

	int IExtendedFormat.Rotation
	{
		get
		{
			// The getter reads this format's own record, whatever the alignment flag.
			return m_bXFRecord.Rotation;
		}
		set
		{
			if (value != GetRotation())
			{
				SetIncludeAlignment(true);
				m_bXFRecord.Rotation = (ushort)value;
				if (value != 0)
				{
					m_bXFRecord.Indent = 0;
				}
				MarkUnsaved();
			}
		}
	}

	#endregion

	internal XfRecord.TXFType GetTxfType()
	{
		return m_bXFRecord.GetXfType();
	}

	internal void SetTxfType(XfRecord.TXFType value)
	{
		m_bXFRecord.XfType = value;
		MarkUnsaved();
	}

	internal IGradient GetGradient()
	{
		return fillGradient;
	}

	internal void SetGradient(IGradient value)
	{
		// The cast throws InvalidCastException for any IGradient that is not an XlsShapeFill; null
		// is stored as is.
		fillGradient = (XlsShapeFill)value;
	}

	internal int GetExtendedFormatIndexValue()
	{
		return m_extendedFormatIndex;
	}

	internal void SetExtendedFormatIndexValue(int value)
	{
		m_extendedFormatIndex = value;
	}

	internal XfRecord GetRecord()
	{
		return this.m_bXFRecord;
	}

	internal void SetRecord(XfRecord value)
	{
		// Rejects null; the color objects are not rebuilt here, so they still hold the previous
		// record's indexes until InitializeColors runs.
		if (value == null)
			throw new ArgumentNullException();
		m_bXFRecord = value;
	}

	internal int GetXfIndex()
	{
		return m_bXFRecord.GetXfIndex();
	}

	internal void SetXfIndex(int value)
	{
		// The value is truncated to ushort before it is stored as the parent index.
		m_bXFRecord.SetXfIndex((ushort)value);
	}

	XlsWorkbook IInternalAddtionalFormat.Workbook
	{
		get
		{
			return this.m_book;
		}
	}

	protected internal CellFormatCollection GetInnerExtFormats()
	{
		return m_book.InnerExtFormats;
	}

	OColor IInternalAddtionalFormat.BottomBorderColor
	{
		get
		{
			// Each side's color object comes from this format when borders are included and from
			// the parent otherwise, the same choice the line style getters below make.
			return (GetIncludeBorder() ? this : this.GetParentFormat()).GetBottomBorderColorObject();
		}
	}

	OColor IInternalAddtionalFormat.TopBorderColor
	{
		get
		{
			return (GetIncludeBorder() ? this : this.GetParentFormat()).GetTopBorderColorObject();
		}
	}

	OColor IInternalAddtionalFormat.LeftBorderColor
	{
		get
		{
			return (GetIncludeBorder() ? this : this.GetParentFormat()).GetLeftBorderColorObject();
		}
	}

	OColor IInternalAddtionalFormat.RightBorderColor
	{
		get
		{
			return (GetIncludeBorder() ? this : this.GetParentFormat()).GetRightBorderColorObject();
		}
	}

	OColor IInternalAddtionalFormat.DiagonalBorderColor
	{
		get
		{
			return (GetIncludeBorder() ? this : this.GetParentFormat()).GetDiagonalBorderColorObject();
		}
	}

	LineStyleType IInternalAddtionalFormat.LeftBorderLineStyle
	{
		get
		{
			// Reads the style from the own record when borders are included and from the parent
			// record otherwise.
			return (GetIncludeBorder() ? m_bXFRecord : GetParentRecord()).GetLeftBorderLineStyle();
		}
		set
		{
			if (value != this.GetLeftBorderLineStyle())
			{
				// After borders are included, the record gets the workbook before the style is
				// written, and InitAutoColor is then called on the left color object.
				SetIncludeBorder(true);
				m_bXFRecord.SetWorkbook(m_book);
				m_bXFRecord.LeftBorderStyle = value;
				GetLeftBorderColor().InitAutoColor();
				MarkUnsaved();
			}
		}
	}

	LineStyleType IInternalAddtionalFormat.RightBorderLineStyle
	{
		get
		{
			return (GetIncludeBorder() ? m_bXFRecord : GetParentRecord()).GetRightBorderLineStyle();
		}
		set
		{
			if (value != this.GetRightBorderLineStyle())
			{
				// Same sequence as LeftBorderLineStyle, for the right side.
				SetIncludeBorder(true);
				m_bXFRecord.SetWorkbook(m_book);
				m_bXFRecord.RightBorderStyle = value;
				GetRightBorderColor().InitAutoColor();
				MarkUnsaved();
			}
		}
	}

	LineStyleType IInternalAddtionalFormat.TopBorderLineStyle
	{
		get
		{
			return (GetIncludeBorder() ? m_bXFRecord : GetParentRecord()).GetTopBorderLineStyle();
		}
		set
		{
			if (GetTopBorderLineStyle() != value)
			{
				// Same sequence as LeftBorderLineStyle, for the top side.
				SetIncludeBorder(true);
				m_bXFRecord.SetWorkbook(m_book);
				m_bXFRecord.TopBorderStyle = value;
				GetTopBorderColor().InitAutoColor();
				MarkUnsaved();
			}
		}
	}

	LineStyleType IInternalAddtionalFormat.BottomBorderLineStyle
	{
		get
		{
			return (GetIncludeBorder() ? m_bXFRecord : GetParentRecord()).GetBottomBorderLineStyle();
		}
		set
		{
			if (value != this.GetBottomBorderLineStyle())
			{
				// Same sequence as LeftBorderLineStyle, for the bottom side.
				SetIncludeBorder(true);
				m_bXFRecord.SetWorkbook(m_book);
				m_bXFRecord.BottomBorderStyle = value;
				GetBottomBorderColor().InitAutoColor();
				MarkUnsaved();
			}
		}
	}

	LineStyleType IInternalAddtionalFormat.DiagonalUpBorderLineStyle
	{
		get
		{
			// Up and down share one diagonal style field, so both getters return the same value
			// and either setter changes the style for both directions.
			return (LineStyleType)(GetIncludeBorder() ? m_bXFRecord : GetParentRecord()).GetDiagonalLineStyle();
		}
		set
		{
			if (value != this.GetDiagonalUpBorderLineStyle())
			{
				SetIncludeBorder(true);
				m_bXFRecord.DiagonalLineStyle = (ushort)value;
				GetDiagonalBorderColor().InitAutoColor();
				MarkUnsaved();
			}

			// The up direction is made visible even when the style already matched, so assigning
			// the current style still turns the diagonal on.
			if (!m_bXFRecord.DiagonalUpVisible)
			{
				SetIncludeBorder(true);
				m_bXFRecord.DiagonalUpVisible = true;
				MarkUnsaved();
			}
		}
	}

	LineStyleType IInternalAddtionalFormat.DiagonalDownBorderLineStyle
	{
		get
		{
			return (LineStyleType)(GetIncludeBorder() ? m_bXFRecord : GetParentRecord()).GetDiagonalLineStyle();
		}
		set
		{
			if (value != this.GetDiagonalDownBorderLineStyle())
			{
				SetIncludeBorder(true);
				m_bXFRecord.DiagonalLineStyle = (ushort)value;
				GetDiagonalBorderColor().InitAutoColor();
				MarkUnsaved();
			}

			// Same as the up setter: the down direction is made visible whether or not the style
			// changed.
			if (!m_bXFRecord.DiagonalDownVisible)
			{
				SetIncludeBorder(true);
				m_bXFRecord.DiagonalDownVisible = true;
				MarkUnsaved();
			}
		}
	}

	bool IInternalAddtionalFormat.DiagonalUpVisible
	{
		get
		{
			return (GetIncludeBorder() ? m_bXFRecord : GetParentRecord()).IsDiagonalUpVisible();
		}
		set
		{
			// Only visibility changes; the shared diagonal style stays as it is.
			if (value != this.IsDiagonalUpVisible())
			{
				SetIncludeBorder(true);
				m_bXFRecord.DiagonalUpVisible = value;
				MarkUnsaved();
			}
		}
	}

	bool IInternalAddtionalFormat.DiagonalDownVisible
	{
		get
		{
			return (GetIncludeBorder() ? m_bXFRecord : GetParentRecord()).IsDiagonalDownVisible();
		}
		set
		{
			if (value != this.IsDiagonalDownVisible())
			{
				SetIncludeBorder(true);
				m_bXFRecord.DiagonalDownVisible = value;
				MarkUnsaved();
			}
		}
	}

	public bool HasOwnFormat()
	{
		// True when the record names a parent format; an xf index equal to the workbook's
		// MaxXFCount marks a format that stands alone, and a true result means values can be
		// inherited.
		return this.GetXfIndex() != this.m_book.MaxXFCount;
	}

	public bool IsPatternColorAutomatic()
	{
		// Compares the effective fill color, which is the parent's while patterns are not
		// included.
		return this.GetKnownColor() == SystemBackgroundColor;
	}

	public bool IsBorderColorBlack()
	{
		return this.GetPatternKnownColor() == ExcelColors.BlackCustom;
	}

	private XfRecord GetParentRecord()
	{
		// The parent is looked up by xf index on every call. A parentless format is its own
		// parent, which keeps every fallback read in this class pointing at a record.
		if (!HasOwnFormat())
			return m_bXFRecord;
		return ((CellFormat)m_book.GetExtFormat(GetXfIndex())).GetRecord();
	}

	private CellFormat GetParentFormat()
	{
		if (!HasOwnFormat())
			return this;
		return (CellFormat)m_book.GetExtFormat(GetXfIndex());
	}

	public NumberFormatInfo GetNumberFormat()
	{
		// Same lookup as NumberFormatSettings, through the effective number format index.
		int index = GetNumberFormatIndex();
		return m_book.InnerFormats.GetFormat(index);
	}

	protected OColor GetFillColorObject()
	{
		return m_oFillColorModifier;
	}

	protected OColor GetForegroundColorObject()
	{
		return m_oPatternColorModifier;
	}

	protected OColor GetTopBorderColorObject()
	{
		return m_oTopBorderColorModifier;
	}

	protected OColor GetBottomBorderColorObject()
	{
		return m_oBottomBorderColorModifier;
	}

	protected OColor GetLeftBorderColorObject()
	{
		return m_oLeftBorderColorModifier;
	}

	protected OColor GetRightBorderColorObject()
	{
		return m_oRightBorderColorModifier;
	}

	protected OColor GetDiagonalBorderColorObject()
	{
		return m_oDiagonalBorderColorModifier;
	}

	internal void MarkUnsaved()
	{
		// Every mutating member calls this; it only clears the workbook's Saved flag.
		this.m_book.Saved = false;
	}

	public void CopyTo(CellFormat target)
	{
		if (target == null)
			throw new ArgumentNullException("oldRecord");

		// The target is moved into this workbook, and its existing record is handed to
		// XfRecord.CopyTo; the target's color objects and gradient are not touched.
		target.m_book = m_book;
		this.m_bXFRecord.CopyTo(target.m_bXFRecord);
	}

	public CellFormat Copy()
	{
		// For any record that is not of cell type this returns the same instance, not a copy.
		return GetXfForEdit(true);
	}

	internal CellFormat GetXfForEdit(bool bAddWithCloneParent)
	{
		// A cell-type format is not edited in place. A new format is created from it, typed as a
		// style, and given this format's collection index as its parent. With bAddWithCloneParent,
		// whatever AddExtFormat returns is used.
		CellFormat newXF = this;

		if (newXF.GetRecord().GetXfType() == XfRecord.TXFType.XF_CELL)
		{
			newXF = m_book.CreateExtFormat((IExtendedFormat)newXF);
			newXF.GetRecord().SetXfType(XfRecord.TXFType.XF_STYLE);
			newXF.SetXfIndex(GetExtendedFormatIndexValue());

			if (bAddWithCloneParent)
				newXF = m_book.AddExtFormat(newXF);
		}

		return newXF;
	}

	internal CellFormat Apply(CellFormat format)
	{
		// Builds a format that keeps the groups this cell format includes and takes every other
		// group from format. For a non-cell format the result is this instance, since Copy returns
		// it.
		XfRecord.TXFType xfType = GetRecord().GetXfType();
		CellFormat result = Copy();

		if (xfType != XfRecord.TXFType.XF_CELL)
			return result;

		// Changes go to a clone, so the format from Copy, which may already be registered, stays
		// as it was.
		CellFormat newFormat = (CellFormat)result.CloneAsObject();
		bool bUsed = false;

		// For example, a cell format that includes only its font takes alignment, borders, number
		// format, fill and protection from format, and each is marked included on the clone.
		if (!GetIncludeAlignment())
		{
			CopyAlignIndentFormat(format, newFormat, false);
			newFormat.SetIncludeAlignment(true);
			bUsed = true;
		}
		if (!GetIncludeBorder())
		{
			CopyBorderFormat(format, newFormat, false);
			newFormat.SetIncludeBorder(true);
			bUsed = true;
		}
		if (!GetIncludeFont())
		{
			CopyFontFormat(format, newFormat, false);
			newFormat.SetIncludeFont(true);
			bUsed = true;
		}
		if (!GetIncludeNumberFormat())
		{
			CopyNumberFormat(format, newFormat, false);
			newFormat.SetIncludeNumberFormat(true);
			bUsed = true;
		}
		if (!GetIncludePatterns())
		{
			CopyFillPatternFormat(format, newFormat, false);
			newFormat.SetIncludePatterns(true);
			bUsed = true;
		}
		if (!GetIncludeProtection())
		{
			CopyProtectionFormat(format, newFormat, false);
			newFormat.SetIncludeProtection(true);
			bUsed = true;
		}

		if (bUsed)
		{
			// AddUnique runs only when some group came from format; if all six groups are
			// included, the registered result of Copy is returned.
			result = m_book.InnerExtFormats.AddUnique(newFormat);
		}
		return result;
	}

	internal void SyncRecord()
	{
		// Pulls the parent's values into every group this format does not include, so the record
		// itself holds the effective format; included groups are left alone.
		XfRecord parentRecord = GetParentRecord();

		if (!GetIncludeAlignment())
			m_bXFRecord.CopyAlignmentFrom(parentRecord);
		if (!GetIncludeBorder())
			CopyBordersFrom(GetParentFormat());
		if (!GetIncludeFont())
			m_bXFRecord.SetFontIndex(parentRecord.GetFontIndex());
		if (!GetIncludeNumberFormat())
			m_bXFRecord.SetNumberFormatIndex(parentRecord.GetNumberFormatIndex());
		if (!GetIncludePatterns())
			CopyPatternsFrom(GetParentFormat());
		if (!GetIncludeProtection())
			m_bXFRecord.CopyProtectionFrom(parentRecord);
	}

	private void CopyBordersFrom(CellFormat source)
	{
		if (source == null)
			throw new ArgumentNullException();

		// The record's border fields are copied first, then the five border color objects.
		m_bXFRecord.CopyBordersFrom(source.m_bXFRecord);
		m_oTopBorderColorModifier.CopyFrom(source.m_oTopBorderColorModifier, false);
		m_oBottomBorderColorModifier.CopyFrom(source.m_oBottomBorderColorModifier, false);
		m_oLeftBorderColorModifier.CopyFrom(source.m_oLeftBorderColorModifier, false);
		m_oRightBorderColorModifier.CopyFrom(source.m_oRightBorderColorModifier, false);
		m_oDiagonalBorderColorModifier.CopyFrom(source.m_oDiagonalBorderColorModifier, false);
	}

	private void CopyPatternsFrom(CellFormat source)
	{
		if (source == null)
			throw new ArgumentNullException();

		m_bXFRecord.CopyPatternsFrom(source.m_bXFRecord);

		// During loading the color objects may not exist yet, because AssignRecord can skip
		// InitializeColors, so only the record's pattern fields are copied then.
		if (m_oFillColorModifier == null && m_book.Loading)
			return;

		m_oFillColorModifier.CopyFrom(source.m_oFillColorModifier, false);
		m_oPatternColorModifier.CopyFrom(source.m_oPatternColorModifier, false);
	}

	#region IDisposable Members

	public void BeginUpdate()
	{
	}

	public void EndUpdate()
	{
	}

	#endregion

	#region Constructors

	internal CellFormat(ApplicationHost parent, object reservedHandle)
		: base(parent, reservedHandle)
	{
		m_boldWeight = 0x02BC;
		m_normalWeight = 0x0190;

		// Needs an XlsWorkbook among its parents, since InitializeWorkbook throws otherwise; the
		// fresh factory record is loaded as an extended format, so the color objects are built.
		this.InitializeWorkbook();

		m_bXFRecord = (XfRecord)RecordFactory.GetRecord(TBIFFRecord.ExtendedFormat);
		LoadRecord(m_bXFRecord);
	}

	private CellFormat(ApplicationHost parent, object reservedHandle, RecordSource source)
		: this(parent, reservedHandle)
	{
		this.SetRecordSource(source);
	}

	internal CellFormat(ApplicationHost parent, object reservedHandle, BiffRecordRaw[] records, int record_Pos)
		: this(parent, reservedHandle)
	{
		// Loads the single XfRecord at record_Pos from the list, with the range check done in
		// LoadRecords.
		LoadRecords(records, record_Pos);
	}

	internal CellFormat(ApplicationHost parent, object reservedHandle, List<BiffRecordRaw> records, int record_Pos)
		: this(parent, reservedHandle)
	{
		LoadRecords(records, record_Pos);
	}

	internal CellFormat(ApplicationHost parent, object reservedHandle, XfRecord formatInfo)
		: this(parent, reservedHandle, formatInfo, true)
	{
	}

	internal CellFormat(ApplicationHost parent, object reservedHandle, XfRecord formatInfo, bool bIsExtendedFormat)
		: base(parent, reservedHandle)
	{
		m_boldWeight = 0x02BC;
		m_normalWeight = 0x0190;

		this.InitializeWorkbook();
		// With bIsExtendedFormat false, the color objects can be left unbuilt during loading;
		// AssignRecord states when.
		this.AssignRecord(formatInfo, bIsExtendedFormat);
	}

	#endregion

	private void InitializeWorkbook()
	{
		// Walks the parent chain for the owning workbook; every later member relies on m_book
		// being set.
		m_book = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		if (m_book == null)
			throw new ArgumentNullException();
	}

	internal void SetRecordSource(RecordSource source)
	{
	}

	internal void LoadRecords(IList<BiffRecordRaw> rgRecords, int iXFIndex)
	{
		if (rgRecords == null)
			throw new ArgumentNullException();

		// iXFIndex must lie in 0..Count-1, so an empty list always throws; the element must be an
		// XfRecord or the cast throws.
		if (iXFIndex < 0 || iXFIndex > rgRecords.Count - 1)
			throw new ArgumentOutOfRangeException();

		LoadRecord((XfRecord)rgRecords[iXFIndex]);
	}

	internal void LoadRecord(XfRecord record)
	{
		AssignRecord(record, true);
	}

	[CLSCompliant(false)]
	protected void AssignRecord(XfRecord record, bool bIsExtendedFormat)
	{
		m_bXFRecord = record;

		// A font index equal to the font count is still accepted; only larger ones throw.
		if (m_bXFRecord.GetFontIndex() > m_book.InnerFonts.Count)
			throw new ApplicationException("Font index is out of range");

		SetExtendedFormatIndexValue(m_book.InnerExtFormats.Count);

		// While loading a 97-2003 workbook, a non-extended format that has a parent and no own
		// patterns skips color setup; ReinitializeColors later checks its stored colors against
		// the parent's and builds the objects.
		if (!bIsExtendedFormat && m_book.Loading && m_book.Version == ExcelVersion.Version97to2003 && !GetIncludePatterns() && HasOwnFormat())
			return;

		InitializeColors();
	}

	internal void ReinitializeColors()
	{
		CellFormat parentFormat = GetParentFormat();

		if (m_book.Version != ExcelVersion.Version97to2003 || GetIncludePatterns() || !HasOwnFormat())
			return;

		// The record keeps fill in ForegroundColorIndex and pattern in BackgroundColorIndex; if
		// either differs from the parent's effective color, the record carries its own colors and
		// patterns must be included.
		if ((ushort)parentFormat.GetBackgroundKnownColor() != m_bXFRecord.ForegroundColorIndex ||
			(ushort)parentFormat.GetBorderKnownColor() != m_bXFRecord.BackgroundColorIndex)
		{
			// Both indexes are saved and restored around SetIncludePatterns, because switching
			// patterns on can copy the parent's pattern fields over them.
			ushort patternColorIndex = m_bXFRecord.BackgroundColorIndex;
			ushort fillColorIndex = m_bXFRecord.ForegroundColorIndex;
			SetIncludePatterns(true);
			m_bXFRecord.BackgroundColorIndex = patternColorIndex;
			m_bXFRecord.ForegroundColorIndex = fillColorIndex;
		}

		// Reached by every format that passed the version and include checks, whether or not
		// patterns were switched on.
		InitializeColors();
	}

	protected void InitializeColors()
	{
		// Replaces all seven color objects with new ones seeded from the record's current indexes,
		// each wired to the handler for its field.
		m_oFillColorModifier = new OColor((ExcelColors)m_bXFRecord.ForegroundColorIndex);
		m_oFillColorModifier.AfterChange += new OColor.ChangeHandler(FillColorChanged);
		m_oPatternColorModifier = new OColor((ExcelColors)m_bXFRecord.BackgroundColorIndex);
		m_oPatternColorModifier.AfterChange += new OColor.ChangeHandler(PatternColorChanged);
		m_oTopBorderColorModifier = new OColor((ExcelColors)m_bXFRecord.TopBorderColorIndex);
		m_oTopBorderColorModifier.AfterChange += new OColor.ChangeHandler(TopBorderColorChanged);
		m_oBottomBorderColorModifier = new OColor((ExcelColors)m_bXFRecord.BottomBorderColorIndex);
		m_oBottomBorderColorModifier.AfterChange += new OColor.ChangeHandler(BottomBorderColorChanged);
		m_oLeftBorderColorModifier = new OColor((ExcelColors)m_bXFRecord.LeftBorderColorIndex);
		m_oLeftBorderColorModifier.AfterChange += new OColor.ChangeHandler(LeftBorderColorChanged);
		m_oRightBorderColorModifier = new OColor((ExcelColors)m_bXFRecord.RightBorderColorIndex);
		m_oRightBorderColorModifier.AfterChange += new OColor.ChangeHandler(RightBorderColorChanged);
		m_oDiagonalBorderColorModifier = new OColor((ExcelColors)m_bXFRecord.DiagonalBorderColorIndex);
		m_oDiagonalBorderColorModifier.AfterChange += new OColor.ChangeHandler(DiagonalBorderColorChanged);
	}

	private void FillColorChanged()
	{
		// Each handler reads its color object's indexed value for this workbook and stores it,
		// truncated to ushort, in the matching record field.
		m_bXFRecord.ForegroundColorIndex = (ushort)m_oFillColorModifier.GetIndexedColor(m_book);
	}

	private void PatternColorChanged()
	{
		m_bXFRecord.BackgroundColorIndex = (ushort)m_oPatternColorModifier.GetIndexedColor(m_book);
	}

	private void TopBorderColorChanged()
	{
		m_bXFRecord.TopBorderColorIndex = (ushort)m_oTopBorderColorModifier.GetIndexedColor(m_book);
	}

	private void BottomBorderColorChanged()
	{
		m_bXFRecord.BottomBorderColorIndex = (ushort)m_oBottomBorderColorModifier.GetIndexedColor(m_book);
	}

	private void LeftBorderColorChanged()
	{
		m_bXFRecord.LeftBorderColorIndex = (ushort)m_oLeftBorderColorModifier.GetIndexedColor(m_book);
	}

	private void RightBorderColorChanged()
	{
		m_bXFRecord.RightBorderColorIndex = (ushort)m_oRightBorderColorModifier.GetIndexedColor(m_book);
	}

	private void DiagonalBorderColorChanged()
	{
		m_bXFRecord.DiagonalBorderColorIndex = (ushort)m_oDiagonalBorderColorModifier.GetIndexedColor(m_book);
	}

	public void WriteRecord(RecordArrayList rgRecords)
	{
		// A clone is written so the live record stays unchanged. The fill and pattern indexes come
		// from the effective colors, which are the parent's when patterns are not included, and
		// ApplyRecordValues completes the clone.
		XfRecord record = (XfRecord)m_bXFRecord.Clone();
		record.ForegroundColorIndex = (ushort)GetKnownColor();
		record.BackgroundColorIndex = (ushort)GetPatternKnownColor();
		ApplyRecordValues(record);
		rgRecords.AddRecord(record);
	}

	protected void ApplyRecordValues(XfRecord record)
	{
		// Only formats whose parent index is 0 are completed; each group the record does not use
		// is copied from the record of workbook format 0.
		if (GetXfIndex() != 0)
			return;

		CellFormat extFormat = (CellFormat)m_book.GetExtFormat(0);
		XfRecord formatInformation = extFormat.m_bXFRecord;

		if (!record.AlignmentUsed)
			record.CopyAlignmentFrom(formatInformation);
		if (!record.BorderUsed)
			record.CopyBordersFrom(formatInformation);
		if (!record.ProtectionUsed)
			record.CopyProtectionFrom(formatInformation);
		if (!record.FontUsed)
			record.SetFontIndex(formatInformation.GetFontIndex());
		if (!record.NumberFormatUsed)
			record.SetNumberFormatIndex(formatInformation.GetNumberFormatIndex());
		if (!record.PatternsUsed)
			record.CopyPatternsFrom(formatInformation);
	}

	public int CompareTo(object obj)
	{
		// Any argument that is not a CellFormat, null included, throws rather than ordering.
		if (!(obj is CellFormat))
			throw new ArgumentException("Cell.CompareTo( object ): argument is not Cell");

		CellFormat xf = (CellFormat)obj;

		return this.CompareRecordData(xf);
	}

	public int CompareRecordData(CellFormat format)
	{
		// Both live records are completed by ApplyRecordValues first, so comparing can change
		// them.
		ApplyRecordValues(m_bXFRecord);
		format.ApplyRecordValues(format.m_bXFRecord);

		byte[] byteContainer1 = m_bXFRecord.Data;
		byte[] byteContainer2 = format.m_bXFRecord.Data;

		int i = 0;
		int nLen = Math.Min(byteContainer1.Length, byteContainer2.Length);

		// The first differing byte decides, so data {1,5} against {1,3} gives a positive result;
		// when one array is a prefix of the other, as {1,2,3} against {1,2}, the length difference
		// 1 is returned.
		for (; i < nLen; i++)
		{
			int nRet;
			if ((nRet = byteContainer1[i].CompareTo(byteContainer2[i])) != 0)
				return nRet;
		}

		return byteContainer1.Length - byteContainer2.Length;
	}

	public int CompareFormatsTo(CellFormat format)
	{
		// Returns only 0 or 1, so it tests equality rather than order. Gradients must match first,
		// both null or CompareTo equal; then the fill and pattern color objects are compared by
		// reference, and last the records by their CompareTo.
		int result;
		if (fillGradient == null)
			result = format.GetGradient() == null ? 0 : 1;
		else
			result = fillGradient.CompareTo(format.GetGradient());

		if (result == 0)
		{
			if (m_oFillColorModifier == format.m_oFillColorModifier && m_oPatternColorModifier == format.m_oPatternColorModifier)
				result = 0;
			else
				result = 1;
		}

		if (result != 0)
			return 1;

		return m_bXFRecord.CompareTo(format.m_bXFRecord) == 0 ? 0 : 1;
	}

	public override int GetHashCode()
	{
		// Combines the record's hash with the gradient's by XOR when a gradient exists.
		if (fillGradient == null)
			return m_bXFRecord.GetHashCode();
		else
			return m_bXFRecord.GetHashCode() ^ fillGradient.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		// Null or any other type gives false; otherwise equality is CompareFormatsTo returning 0.
		CellFormat xf = obj as CellFormat;
		if (xf == null)
			return false;

		return this.CompareFormatsTo(xf) == 0;
	}

	public static void CopyAll(CellFormat source, CellFormat destination, bool bCopyTwoWay)
	{
		// Copies all six groups from source to destination in a fixed order; with bCopyTwoWay,
		// each helper then clears that group's include flag on source.
		CellFormat.CopyAlignIndentFormat(source, destination, bCopyTwoWay);
		CellFormat.CopyBorderFormat(source, destination, bCopyTwoWay);
		CellFormat.CopyFontFormat(source, destination, bCopyTwoWay);
		CellFormat.CopyNumberFormat(source, destination, bCopyTwoWay);
		CellFormat.CopyFillPatternFormat(source, destination, bCopyTwoWay);
		CellFormat.CopyProtectionFormat(source, destination, bCopyTwoWay);
	}

	private static void CopyAlignIndentFormat(CellFormat source, CellFormat destination, bool bCopyTwoWay)
	{
		// Copies vertical and horizontal alignment, wrap, indent, rotation and reading order
		// through destination's setters.
		destination.SetVerticalAlignment(source.GetVerticalAlignment());
		destination.SetHorizontalAlignment(source.GetHorizontalAlignment());
		destination.SetWrapText(source.IsWrapText());
		destination.SetIndentLevel(source.GetIndentLevel());
		destination.SetRotation(source.GetRotation());
		destination.SetReadingOrder(source.GetReadingOrder());

		if (bCopyTwoWay)
		{
			source.SetIncludeAlignment(false);
		}
	}

	private static void CopyBorderFormat(CellFormat source, CellFormat destination, bool bCopyTwoWay)
	{
		// Line styles and diagonal flags go directly from source's own record to destination's,
		// whatever either format's border flag is; then the five border color objects are copied
		// with the true flag.
		destination.GetRecord().SetBottomBorderLineStyle(source.GetRecord().GetBottomBorderLineStyle());
		destination.GetRecord().SetLeftBorderLineStyle(source.GetRecord().GetLeftBorderLineStyle());
		destination.GetRecord().SetRightBorderLineStyle(source.GetRecord().GetRightBorderLineStyle());
		destination.GetRecord().SetTopBorderLineStyle(source.GetRecord().GetTopBorderLineStyle());
		destination.GetRecord().SetDiagonalUpVisible(source.GetRecord().IsDiagonalUpVisible());
		destination.GetRecord().SetDiagonalDownVisible(source.GetRecord().IsDiagonalDownVisible());
		destination.GetRecord().SetDiagonalLineStyle(source.GetRecord().GetDiagonalLineStyle());

		destination.GetTopBorderColor().CopyFrom(source.GetTopBorderColor(), true);
		destination.GetBottomBorderColor().CopyFrom(source.GetBottomBorderColor(), true);
		destination.GetLeftBorderColor().CopyFrom(source.GetLeftBorderColor(), true);
		destination.GetRightBorderColor().CopyFrom(source.GetRightBorderColor(), true);
		destination.GetDiagonalBorderColor().CopyFrom(source.GetDiagonalBorderColor(), true);

		if (bCopyTwoWay)
		{
			source.SetIncludeBorder(false);
		}
	}

	private static void CopyFontFormat(CellFormat source, CellFormat destination, bool bCopyTwoWay)
	{
		// Takes source's effective font index, which is the parent's when source does not include
		// its font.
		destination.SetFontIndex(source.GetFontIndex());

		if (bCopyTwoWay)
		{
			source.SetIncludeFont(false);
		}
	}

	private static void CopyNumberFormat(CellFormat source, CellFormat destination, bool bCopyTwoWay)
	{
		// The format travels as its local string rather than as an index.
		destination.SetNumberFormatLocal(source.GetNumberFormatLocal());

		if (bCopyTwoWay)
		{
			source.SetIncludeNumberFormat(false);
		}
	}

	private static void CopyFillPatternFormat(CellFormat source, CellFormat destination, bool bCopyTwoWay)
	{
		// Source colors are read through GetKnownOColor and GetPatternOColor, so a source without
		// its own patterns supplies its parent's colors; the pattern type is copied after the
		// colors.
		destination.GetKnownOColor().CopyFrom(source.GetKnownOColor(), true);
		destination.GetPatternOColor().CopyFrom(source.GetPatternOColor(), true);
		destination.SetFillPattern(source.GetFillPattern());

		if (bCopyTwoWay)
		{
			source.SetIncludePatterns(false);
		}
	}

	private static void CopyProtectionFormat(CellFormat source, CellFormat destination, bool bCopyTwoWay)
	{
		// Copies the formula-hidden and locked values through destination's setters.
		destination.SetFormulaHidden(source.IsFormulaHidden());
		destination.SetLocked(source.IsLocked());

		if (bCopyTwoWay)
		{
			source.SetIncludeProtection(false);
		}
	}

	protected void CopyColorObjects(CellFormat source)
	{
		// Copies all seven color values into this format's existing objects, keeping the handlers
		// that are already attached to them.
		m_oFillColorModifier.CopyFrom(source.m_oFillColorModifier, false);
		m_oPatternColorModifier.CopyFrom(source.m_oPatternColorModifier, false);
		m_oTopBorderColorModifier.CopyFrom(source.m_oTopBorderColorModifier, false);
		m_oBottomBorderColorModifier.CopyFrom(source.m_oBottomBorderColorModifier, false);
		m_oLeftBorderColorModifier.CopyFrom(source.m_oLeftBorderColorModifier, false);
		m_oRightBorderColorModifier.CopyFrom(source.m_oRightBorderColorModifier, false);
		m_oDiagonalBorderColorModifier.CopyFrom(source.m_oDiagonalBorderColorModifier, false);
	}

	public object CloneAsObject()
	{
		return this.CloneWithParent(this);
	}

	public CellFormat CloneWithParent(object parent)
	{
		// MemberwiseClone shares the record, gradient and color objects with the source, so each
		// is replaced below before the copy is used.
		CellFormat newXF = MemberwiseClone() as CellFormat;
		newXF.m_bXFRecord = m_bXFRecord.Clone() as XfRecord;
		newXF.SetExtendedFormatIndexValue(0xFFFF);

		// A different parent means the copy can belong to another workbook, so m_book is looked up
		// again.
		if (parent != newXF.Parent)
		{
			newXF.SetParent(parent);
			newXF.InitializeWorkbook();
		}

		if (newXF.fillGradient != null)
			newXF.fillGradient = fillGradient.Clone(newXF);

		// A parentless source stays parentless: its copy gets the MaxXFCount of its own workbook,
		// which can differ after reparenting.
		if (this.GetXfIndex() == m_book.MaxXFCount)
			newXF.SetXfIndex(newXF.m_book.MaxXFCount);

		// New color objects are built so their handlers write into the copy's record, and then
		// they take the source's color values.
		newXF.InitializeColors();
		newXF.m_oFillColorModifier.CopyFrom(m_oFillColorModifier, false);
		newXF.m_oPatternColorModifier.CopyFrom(m_oPatternColorModifier, false);
		newXF.m_oTopBorderColorModifier.CopyFrom(m_oTopBorderColorModifier, false);
		newXF.m_oBottomBorderColorModifier.CopyFrom(m_oBottomBorderColorModifier, false);
		newXF.m_oLeftBorderColorModifier.CopyFrom(m_oLeftBorderColorModifier, false);
		newXF.m_oRightBorderColorModifier.CopyFrom(m_oRightBorderColorModifier, false);
		newXF.m_oDiagonalBorderColorModifier.CopyFrom(m_oDiagonalBorderColorModifier, false);
		return newXF;
	}

	object ICloneParent.Clone(object parent)
	{
		return this.CloneWithParent(parent);
	}

	public void Release()
	{
		// Drops the record and color objects before disposing; afterwards the format cannot be
		// used, since almost every member reads the record.
		m_bXFRecord = null;
		m_oFillColorModifier = null;
		m_oPatternColorModifier = null;
		m_oTopBorderColorModifier = null;
		m_oBottomBorderColorModifier = null;
		m_oLeftBorderColorModifier = null;
		m_oRightBorderColorModifier = null;
		m_oDiagonalBorderColorModifier = null;
		Dispose();
	}

	void IDisposable.Dispose()
	{
		// Disposal only suppresses finalization; it releases no other state.
		GC.SuppressFinalize(this);
	}
}
