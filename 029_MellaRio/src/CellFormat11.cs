/*
 * Wraps one extended format (XF) record of a workbook and exposes its alignment, border, font,
 * number format, fill and protection settings. Each of those six sections is either held in this
 * format's own record or, when the section is not included and the format is customized, read from
 * the parent format found through the record's parent index. Most setters mark the section
 * included, write the record and flag the workbook as unsaved. Seven OColor objects mirror the
 * record's color indexes and write changes back through AfterChange handlers, so InitColors must
 * run after a record is applied before colors are used. Serialization, comparison and cloning work
 * on copies of the record or on defaults taken from format 0.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class CellFormat11 : XlsObject, IInternalAddtionalFormat, System.IComparable, MellaRio.Core.ICloneParent, IExtendIndex, IDisposable
{
	internal void SetCustomFormat(bool value)
	{
		customFormat = value;
	}

	/// <summary>
	/// Returns the parent's font index when this format does not carry its own font, so an
	/// inherited font keeps following the parent.
	/// </summary>
	public int GetFontIndex()
	{
		if (!IsFontIncluded())
			return GetParentRecord().GetFontIndex();
		return record.GetFontIndex();
	}

	/// <summary>
	/// Compares against the effective, possibly inherited, index, so assigning the value already
	/// inherited leaves the font section not included and still tied to the parent.
	/// </summary>
	public void SetFontIndex(int value)
	{
		if (GetFontIndex() == value)
			return;

		// The section flag is set before the index is written; once included, GetFontIndex reads
		// this record instead of the parent's.
		SetFontIncluded(true);
		record.SetFontIndex((ushort)value);
		MarkUnsaved();
	}

	int IExtendIndex.ExtendedFormatIndex
	{
		get { return GetExtendedFormatIndex(); }
	}

	#region IExtendedFormat Members

	/// <summary>
	/// Sets/Gets the Number Format Index for this instance.
	/// </summary>
	int IExtendedFormat.NumberFormatIndex
	{
		get
		{
			if (!IsNumberFormatIncluded())
				return GetParentRecord().GetNumberFormatIndex();
			return record.GetNumberFormatIndex();
		}
		set
		{
			// Only indexes already present in the workbook's number format collection are
			// accepted; the exception is thrown before anything changes.
			if (!workbook.InnerFormats.Contains(value))
				throw new ArgumentOutOfRangeException(CellsColor.Decrypt("ꃆ썈쏊난噜", 14));

			if (GetNumberFormatIndex() != value)
			{
				SetNumberFormatIncluded(true);
				record.SetNumberFormatIndex((ushort)value);
			}

			// Runs even when the index was already equal, so any accepted assignment flags the
			// workbook as unsaved.
			MarkUnsaved();
		}
	}

	/// <summary>
	/// Gets/Sets pattern fill type (no fill, solid, shaded (see <see cref="ExcelPatternType"/>)).
	/// </summary>
	ExcelPatternType IExtendedFormat.FillPattern
	{
		get
		{
			if (!IsPatternIncluded())
				return (ExcelPatternType)GetParentRecord().GetFillPattern();
			return (ExcelPatternType)record.GetFillPattern();
		}
		set
		{
			if (GetFillPattern() == value)
				return;

			SetPatternIncluded(true);

			// Choosing no fill also resets both fill colors, to the same values
			// HasCustomKnownColor and HasCustomPatternColor test for.
			if (value == ExcelPatternType.None)
			{
				SetFillKnownColor((ExcelColors)65);
				SetFillPatternKnownColor(ExcelColors.BlackCustom);
			}

			record.SetFillPattern((ushort)value);
			MarkUnsaved();
		}
	}

	/// <summary>
	/// These members forward to the fill-color helpers, giving method-style access to the
	/// background and pattern colors.
	/// </summary>
	public ExcelColors GetKnownColor()
	{
		return GetFillKnownColor();
	}

	public void SetKnownColor(ExcelColors value)
	{
		SetFillKnownColor(value);
	}

	public Color GetColor()
	{
		return GetFillColor();
	}

	public void SetColor(Color value)
	{
		SetFillColor(value);
	}

	public ExcelColors GetPatternKnownColor()
	{
		return GetFillPatternKnownColor();
	}

	public void SetPatternKnownColor(ExcelColors value)
	{
		SetFillPatternKnownColor(value);
	}

	public Color GetPatternColor()
	{
		return GetFillPatternColor();
	}

	public void SetPatternColor(Color value)
	{
		SetFillPatternColor(value);
	}

	/// <summary>
	/// Gets a Horizontal alignment mode of the text in cell(alignment inside cell).
	/// </summary>
	HorizontalAlignType IExtendedFormat.HorizontalAlignment
	{
		get
		{
			// When alignment is not included the value comes from the parent record; for a format
			// that is not customized GetParentRecord returns this record anyway.
			FormatRecord2 source = IsAlignmentIncluded() ? record : GetParentRecord();
			return source.GetHorizontalAlignment();
		}
		set
		{
			if (GetHorizontalAlignment() == value)
				return;

			SetAlignmentIncluded(true);
			record.SetHorizontalAlignment(value);
			MarkUnsaved();
		}
	}

	int IExtendedFormat.IndentLevel
	{
		// Reads this record directly, without the parent fallback the alignment getters use.
		get { return record.GetIndentLevel(); }
		set
		{
			if (GetIndentLevel() == value)
				return;

			// Only the upper bound given by the workbook's MaxIndent is checked here.
			if (value > workbook.MaxIndent)
				throw new ArgumentOutOfRangeException(CellsColor.Decrypt("ꃆ썈쏊난噜", 3));

			SetAlignmentIncluded(true);
			record.SetIndentLevel((byte)value);

			// Indent and rotation exclude each other: a nonzero indent zeroes the rotation, and
			// the Rotation setter does the reverse. For example, setting indent 2 on a format
			// rotated 45 leaves rotation 0.
			if (value != 0)
				record.SetRotation((ushort)0);

			MarkUnsaved();
		}
	}

	/// <summary>
	/// Gets/Sets a whether the formula is hidden.
	/// </summary>
	bool IExtendedFormat.FormulaHidden
	{
		// FormulaHidden and JustifyLast write the record without marking any section as included.
		get { return record.GetFormulaHidden(); }
		set
		{
			record.SetFormulaHidden(value);
			MarkUnsaved();
		}
	}

	/// <summary>
	/// Gets/Sets a wether the cell is locked.
	/// </summary>
	bool IExtendedFormat.Locked
	{
		get { return record.GetLocked(); }
		set
		{
			// The lock state belongs to the protection section, so a real change includes that
			// section first.
			if (GetLocked() == value)
				return;

			SetProtectionIncluded(true);
			record.SetLocked(value);
			MarkUnsaved();
		}
	}

	/// <summary>
	/// Gets/Sets a wether the text should be justified if its last element.
	/// </summary>
	bool IExtendedFormat.JustifyLast
	{
		get { return record.GetJustifyLast(); }
		set
		{
			record.SetJustifyLast(value);
			MarkUnsaved();
		}
	}

	/// <summary>
	/// Gets/Sets a format string.
	/// </summary>
	string IExtendedFormat.NumberFormat
	{
		// The format string is looked up from the effective number format index, which may come
		// from the parent.
		get { return workbook.InnerFormats.GetFormat(GetNumberFormatIndex()).FormatString(); }
		set
		{
			// The string is turned into an index through the workbook's format collection before
			// it is assigned.
			SetNumberFormatIndex(workbook.InnerFormats.FindOrCreate(value));
			MarkUnsaved();
		}
	}

	string IExtendedFormat.NumberFormatLocal
	{
		get { return GetNumberFormatLocal(); }
		set { SetNumberFormatLocal(value); }
	}

	INumberFormat IExtendedFormat.NumberFormatSettings
	{
		get { return workbook.InnerFormats.GetFormat(GetNumberFormatIndex()); }
	}

	/// <summary>
	/// Gets/Sets The wether the cell text should be decreased to fit in the cell
	/// </summary>
	bool IExtendedFormat.ShrinkToFit
	{
		get { return record.GetShrinkToFit(); }
		set
		{
			if (value == GetShrinkToFit())
				return;

			SetAlignmentIncluded(true);
			record.SetShrinkToFit(value);
			MarkUnsaved();
		}
	}

	/// <summary>
	/// Gets/Sets whether the text should be wrapped.
	/// </summary>
	bool IExtendedFormat.WrapText
	{
		get { return record.GetWrapText(); }
		set
		{
			if (GetWrapText() == value)
				return;

			SetAlignmentIncluded(true);
			record.SetWrapText(value);
			MarkUnsaved();
		}
	}

	/// <summary>
	/// Gets or sets a Vertical alignment of the text in cell(alignment inside cell).
	/// </summary>
	VerticalAlignType IExtendedFormat.VerticalAlignment
	{
		get
		{
			FormatRecord2 source = IsAlignmentIncluded() ? record : GetParentRecord();
			return source.GetVerticalAlignment();
		}
		set
		{
			if (GetVerticalAlignment() == value)
				return;

			SetAlignmentIncluded(true);
			record.SetVerticalAlignment(value);
			MarkUnsaved();
		}
	}

	/// <summary>
	/// Include flags follow two conventions: for a customized format the stored flag is returned as
	/// is, while for a format that is not customized the stored flag is inverted on both read and
	/// write.
	/// </summary>
	bool IExtendedFormat.IncludeAlignment
	{
		get
		{
			bool flag = record.GetIncludeAlignment();
			return IsCustomized() ? flag : !flag;
		}
		set
		{
			// A format that is not customized only stores the inverted flag; nothing is copied
			// from a parent.
			if (!IsCustomized())
			{
				record.SetIncludeAlignment(!value);
				MarkUnsaved();
				return;
			}

			// Nothing is changed when the section is already in the requested state.
			if (IsAlignmentIncluded() == value)
				return;

			// Turning the section on copies the parent's current alignment into this record first,
			// so the visible values do not jump; while the workbook is loading the record already
			// holds the file's values and is left alone.
			if (value && !workbook.Loading)
				record.CopyAlignmentFrom(GetParentRecord());

			record.SetIncludeAlignment(value);
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludeBorder
	{
		get
		{
			bool flag = record.GetIncludeBorder();
			return IsCustomized() ? flag : !flag;
		}
		set
		{
			if (!IsCustomized())
			{
				record.SetIncludeBorder(!value);
				MarkUnsaved();
				return;
			}

			if (IsBorderIncluded() == value)
				return;

			// Borders are copied together with their five colors through CopyBordersFrom, not only
			// the record fields.
			if (value && !workbook.Loading)
				CopyBordersFrom(GetParentFormat());

			record.SetIncludeBorder(value);
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludeFont
	{
		get
		{
			bool flag = record.GetIncludeFont();
			return IsCustomized() ? flag : !flag;
		}
		set
		{
			if (!IsCustomized())
			{
				record.SetIncludeFont(!value);
				MarkUnsaved();
				return;
			}

			if (IsFontIncluded() == value)
				return;

			// The parent's font index is copied in before the flag is set, so the effective font
			// stays the same at the moment of inclusion.
			if (value && !workbook.Loading)
				record.SetFontIndex(GetParentRecord().GetFontIndex());

			record.SetIncludeFont(value);
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludeNumberFormat
	{
		get
		{
			bool flag = record.GetIncludeNumberFormat();
			return IsCustomized() ? flag : !flag;
		}
		set
		{
			if (!IsCustomized())
			{
				record.SetIncludeNumberFormat(!value);
				MarkUnsaved();
				return;
			}

			if (IsNumberFormatIncluded() == value)
				return;

			// The parent's number format index is copied in first for the same reason, except
			// during loading.
			if (value && !workbook.Loading)
				record.SetNumberFormatIndex(GetParentRecord().GetNumberFormatIndex());

			record.SetIncludeNumberFormat(value);
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludePatterns
	{
		get
		{
			bool flag = record.GetIncludePatterns();
			return IsCustomized() ? flag : !flag;
		}
		set
		{
			if (!IsCustomized())
			{
				record.SetIncludePatterns(!value);
				MarkUnsaved();
				return;
			}

			if (IsPatternIncluded() == value)
				return;

			// Patterns are copied with both fill colors through CopyPatternsFrom.
			if (value && !workbook.Loading)
				CopyPatternsFrom(GetParentFormat());

			record.SetIncludePatterns(value);
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludeProtection
	{
		get
		{
			bool flag = record.GetIncludeProtection();
			return IsCustomized() ? flag : !flag;
		}
		set
		{
			if (!IsCustomized())
			{
				record.SetIncludeProtection(!value);
				MarkUnsaved();
				return;
			}

			if (IsProtectionIncluded() == value)
				return;

			// Protection values are copied from the parent record before the flag is switched on.
			if (value && !workbook.Loading)
				record.CopyProtectionFrom(GetParentRecord());

			record.SetIncludeProtection(value);
			MarkUnsaved();
		}
	}

	/// <summary>
	/// Gets the underlying <see cref="MellaRio.Core.IFont"/> instance for this format.
	/// </summary>
	IFont IExtendedFormat.Font
	{
		get { return workbook.InnerFonts[GetFontIndex()]; }
	}

	/// <summary>
	/// Gets the underlying borders for this instance.
	/// </summary>
	IBorders IExtendedFormat.Borders
	{
		// A new collection object is built on each access; it reads and writes through this
		// format.
		get { return new XlsBordersCollection(ReservedHandle, workbook, this); }
	}

	/// <summary>
	/// Gets/Sets a wether the first symbol of string means that its string only
	/// </summary>
	bool IExtendedFormat.IsFirstSymbolApostrophe
	{
		get { return record.GetQuotePrefix(); }
		set
		{
			record.SetQuotePrefix(value);
			MarkUnsaved();
		}
	}

	/// <summary>
	/// Gets/Sets a known pattern color.
	/// </summary>
	ExcelColors IExtendedFormat.PatternKnownColor
	{
		get { return GetPatternOColor().GetKnownColor(workbook); }
		set
		{
			if (value == GetFillPatternKnownColor())
				return;

			// Including the pattern section first makes GetPatternOColor return this format's own
			// color rather than the parent's, so the change lands on this format.
			SetPatternIncluded(true);
			GetPatternOColor().SetKnownColor(value);
			// The low bit of the fill pattern is set so the fill pattern is nonzero after a
			// pattern color is chosen; for example pattern 0 becomes 1.
			record.SetFillPattern((ushort)(record.GetFillPattern() | 1));
			MarkUnsaved();
		}
	}

	/// <summary>
	/// Gets/Sets a custom pattern color.
	/// </summary>
	Color IExtendedFormat.PatternColor
	{
		get { return GetPatternOColor().GetColor(workbook); }
		set
		{
			SetPatternIncluded(true);
			GetPatternOColor().SetColor(value, workbook);

			// Only an empty fill is switched to pattern 1; a nonzero pattern is kept as it is.
			if (record.GetFillPattern() == 0)
				record.SetFillPattern((ushort)(record.GetFillPattern() | 1));

			MarkUnsaved();
		}
	}

	/// <summary>
	/// Returns this format's pattern color when patterns are included, otherwise the parent's; the
	/// caller may therefore receive an object owned by another format.
	/// </summary>
	public OColor GetPatternOColor()
	{
		CellFormat11 format = IsPatternIncluded() ? this : GetParentFormat();
		return format.GetOwnPatternOColor();
	}

	/// <summary>
	/// Gets/Sets a known background color.
	/// </summary>
	ExcelColors IExtendedFormat.KnownColor
	{
		get { return GetForeOColor().GetKnownColor(workbook); }
		set
		{
			if (value == GetFillKnownColor())
				return;

			// As with the pattern color, the section is included before GetForeOColor is called so
			// that this format's own color is changed.
			SetPatternIncluded(true);
			GetForeOColor().SetKnownColor(value, true, workbook);

			// A background color on a format with no fill switches it to pattern 1; an existing
			// nonzero pattern is kept.
			if (record.GetFillPattern() == 0)
				record.SetFillPattern((ushort)1);

			MarkUnsaved();
		}
	}

	/// <summary>
	/// Gets/Sets a custom background color.
	/// </summary>
	Color IExtendedFormat.Color
	{
		get { return GetForeOColor().GetColor(workbook); }
		set
		{
			SetPatternIncluded(true);
			GetForeOColor().SetColor(value, workbook);

			if (record.GetFillPattern() == 0)
				record.SetFillPattern((ushort)1);

			MarkUnsaved();
		}
	}

	public OColor GetForeOColor()
	{
		CellFormat11 format = IsPatternIncluded() ? this : GetParentFormat();
		return format.GetOwnForeOColor();
	}

	/// <summary>
	/// Indicates whether format was modified since its creation.
	/// </summary>
	bool IExtendedFormat.IsModified
	{
		get
		{
			// A format that is not customized never reports itself modified; otherwise any
			// included section counts.
			if (!IsCustomized())
				return false;

			return IsAlignmentIncluded()
				|| IsBorderIncluded()
				|| IsFontIncluded()
				|| IsNumberFormatIncluded()
				|| IsPatternIncluded()
				|| IsProtectionIncluded();
		}
	}

	/// <summary>
	/// Gets/Sets Reading Order In FormatCell.
	/// </summary>
	ReadingOrderType IExtendedFormat.ReadingOrder
	{
		get { return (ReadingOrderType)record.GetReadingOrder(); }
		set
		{
			record.SetReadingOrder((ushort)value);
			MarkUnsaved();
		}
	}

	int IExtendedFormat.Rotation
	{
		get { return record.GetRotation(); }
		set
		{
			if (value == GetRotation())
				return;

			SetAlignmentIncluded(true);
			record.SetRotation((ushort)value);

			if (value != 0)
				record.SetIndentLevel((byte)0);

			MarkUnsaved();
		}
	}

	#endregion

	#region Properties

	internal FormatRecord2.TXFType GetXfType()
	{
		return record.GetXfType();
	}

	internal void SetXfType(FormatRecord2.TXFType value)
	{
		record.SetXfType(value);
		MarkUnsaved();
	}

	internal IGradient GetGradient()
	{
		return gradient;
	}

	internal void SetGradient(IGradient value)
	{
		// Only XlsShapeFill gradients are accepted; any other IGradient makes the cast throw
		// InvalidCastException.
		gradient = (XlsShapeFill)value;
	}

	/// <summary>
	/// ApplyRecord sets this to the count of the workbook's extended formats at that moment, and
	/// clones start with 65535.
	/// </summary>
	internal int GetExtendedFormatIndex()
	{
		return extendedFormatIndex;
	}

	internal void SetExtendedFormatIndex(int value)
	{
		extendedFormatIndex = value;
	}

	/// <summary>
	/// Returtns internal record instance.
	/// </summary>
	internal FormatRecord2 GetRecord()
	{
		return record;
	}

	internal void SetRecord(FormatRecord2 value)
	{
		if (value == null)
			throw new ArgumentNullException();
		record = value;
	}

	/// <summary>
	/// The XF index is the parent index stored in the record, which GetParentRecord and
	/// GetParentFormat use to find the parent.
	/// </summary>
	internal int GetXfIndex()
	{
		return record.GetParentIndex();
	}

	internal void SetXfIndex(int value)
	{
		record.SetParentIndex((ushort)value);
	}

	/// <summary>
	/// Gets internal workbook.
	/// </summary>
	XlsWorkbook IInternalAddtionalFormat.Workbook
	{
		get { return workbook; }
	}

	protected internal StyleCollection GetExtFormatList()
	{
		return workbook.InnerExtFormats;
	}

	/// <summary>
	/// Each border color property returns this format's own color when borders are included,
	/// otherwise the parent's.
	/// </summary>
	OColor IInternalAddtionalFormat.BottomBorderColor
	{
		get
		{
			CellFormat11 format = IsBorderIncluded() ? this : GetParentFormat();
			return format.GetBottomBorderOColor();
		}
	}

	OColor IInternalAddtionalFormat.TopBorderColor
	{
		get
		{
			CellFormat11 format = IsBorderIncluded() ? this : GetParentFormat();
			return format.GetTopBorderOColor();
		}
	}

	OColor IInternalAddtionalFormat.LeftBorderColor
	{
		get
		{
			CellFormat11 format = IsBorderIncluded() ? this : GetParentFormat();
			return format.GetLeftBorderOColor();
		}
	}

	OColor IInternalAddtionalFormat.RightBorderColor
	{
		get
		{
			CellFormat11 format = IsBorderIncluded() ? this : GetParentFormat();
			return format.GetRightBorderOColor();
		}
	}

	OColor IInternalAddtionalFormat.DiagonalBorderColor
	{
		get
		{
			CellFormat11 format = IsBorderIncluded() ? this : GetParentFormat();
			return format.GetDiagonalBorderOColor();
		}
	}

	LineStyleType IInternalAddtionalFormat.LeftBorderLineStyle
	{
		get
		{
			FormatRecord2 source = IsBorderIncluded() ? record : GetParentRecord();
			return source.GetLeftBorderLineStyle();
		}
		set
		{
			if (GetLeftBorderLineStyle() == value)
				return;

			SetBorderIncluded(true);
			// PrepareBorders runs before the style is written and EnsureDefault on the matching
			// color after it; the order is the same in all four side setters.
			record.PrepareBorders(workbook);
			record.SetLeftBorderLineStyle(value);
			GetLeftBorderColor().EnsureDefault();
			MarkUnsaved();
		}
	}

	LineStyleType IInternalAddtionalFormat.RightBorderLineStyle
	{
		get
		{
			FormatRecord2 source = IsBorderIncluded() ? record : GetParentRecord();
			return source.GetRightBorderLineStyle();
		}
		set
		{
			if (GetRightBorderLineStyle() == value)
				return;

			SetBorderIncluded(true);
			record.PrepareBorders(workbook);
			record.SetRightBorderLineStyle(value);
			GetRightBorderColor().EnsureDefault();
			MarkUnsaved();
		}
	}

	LineStyleType IInternalAddtionalFormat.TopBorderLineStyle
	{
		get
		{
			FormatRecord2 source = IsBorderIncluded() ? record : GetParentRecord();
			return source.GetTopBorderLineStyle();
		}
		set
		{
			if (GetTopBorderLineStyle() == value)
				return;

			SetBorderIncluded(true);
			record.PrepareBorders(workbook);
			record.SetTopBorderLineStyle(value);
			GetTopBorderColor().EnsureDefault();
			MarkUnsaved();
		}
	}

	LineStyleType IInternalAddtionalFormat.BottomBorderLineStyle
	{
		get
		{
			FormatRecord2 source = IsBorderIncluded() ? record : GetParentRecord();
			return source.GetBottomBorderLineStyle();
		}
		set
		{
			if (GetBottomBorderLineStyle() == value)
				return;

			SetBorderIncluded(true);
			record.PrepareBorders(workbook);
			record.SetBottomBorderLineStyle(value);
			GetBottomBorderColor().EnsureDefault();
			MarkUnsaved();
		}
	}

	LineStyleType IInternalAddtionalFormat.DiagonalUpBorderLineStyle
	{
		get
		{
			FormatRecord2 source = IsBorderIncluded() ? record : GetParentRecord();
			// Up and down diagonals share one stored line style, so both getters return the same
			// value and setting either changes both.
			return (LineStyleType)source.GetDiagonalLineStyle();
		}
		set
		{
			if (GetDiagonalUpBorderLineStyle() != value)
			{
				SetBorderIncluded(true);
				record.SetDiagonalLineStyle((ushort)value);
				GetDiagonalBorderColor().EnsureDefault();
				MarkUnsaved();
			}

			// Assigning a diagonal style always leaves that diagonal visible, even when the style
			// was already equal.
			if (!record.GetDiagonalUpVisible())
			{
				SetBorderIncluded(true);
				record.SetDiagonalUpVisible(true);
				MarkUnsaved();
			}
		}
	}

	LineStyleType IInternalAddtionalFormat.DiagonalDownBorderLineStyle
	{
		get
		{
			FormatRecord2 source = IsBorderIncluded() ? record : GetParentRecord();
			return (LineStyleType)source.GetDiagonalLineStyle();
		}
		set
		{
			if (GetDiagonalDownBorderLineStyle() != value)
			{
				SetBorderIncluded(true);
				record.SetDiagonalLineStyle((ushort)value);
				GetDiagonalBorderColor().EnsureDefault();
				MarkUnsaved();
			}

			if (!record.GetDiagonalDownVisible())
			{
				SetBorderIncluded(true);
				record.SetDiagonalDownVisible(true);
				MarkUnsaved();
			}
		}
	}

	bool IInternalAddtionalFormat.DiagonalUpVisible
	{
		get
		{
			FormatRecord2 source = IsBorderIncluded() ? record : GetParentRecord();
			return source.GetDiagonalUpVisible();
		}
		set
		{
			if (GetDiagonalUpVisible() == value)
				return;

			SetBorderIncluded(true);
			record.SetDiagonalUpVisible(value);
			MarkUnsaved();
		}
	}

	bool IInternalAddtionalFormat.DiagonalDownVisible
	{
		get
		{
			FormatRecord2 source = IsBorderIncluded() ? record : GetParentRecord();
			return source.GetDiagonalDownVisible();
		}
		set
		{
			if (GetDiagonalDownVisible() == value)
				return;

			SetBorderIncluded(true);
			record.SetDiagonalDownVisible(value);
			MarkUnsaved();
		}
	}

	/// <summary>
	/// A format is treated as not customized in two cases: it is flagged custom while its record
	/// does not use a parent, or its parent index equals the workbook's MaxXFCount. For example,
	/// with customFormat false and parent index equal to MaxXFCount the result is false, and the
	/// Include getters invert their flags.
	/// </summary>
	public bool IsCustomized()
	{
		if (customFormat && !record.GetUsesParent())
			return false;
		return GetXfIndex() != workbook.MaxXFCount;
	}

	public bool HasCustomKnownColor()
	{
		// Tests against the same value the FillPattern setter writes when the fill is cleared.
		return GetFillKnownColor() == (ExcelColors)65;
	}

	public bool HasCustomPatternColor()
	{
		return GetFillPatternKnownColor() == ExcelColors.BlackCustom;
	}

	/// <summary>
	/// For a format that is not customized its own record serves as parent, so fallback reads
	/// return its own values; otherwise the workbook's format at the parent index is cast to
	/// CellFormat11.
	/// </summary>
	private FormatRecord2 GetParentRecord()
	{
		if (!IsCustomized())
			return record;
		return ((CellFormat11)workbook.GetExtFormat(GetXfIndex())).GetRecord();
	}

	private CellFormat11 GetParentFormat()
	{
		if (!IsCustomized())
			return this;
		return (CellFormat11)workbook.GetExtFormat(GetXfIndex());
	}

	public NumberFormatCell GetNumberFormatInfo()
	{
		int index = GetNumberFormatIndex();
		return workbook.InnerFormats.GetFormat(index);
	}

	/// <summary>
	/// Gets internal <see cref="OColor"/> instance.
	/// </summary>
	protected OColor GetOwnForeOColor()
	{
		return foreColor;
	}

	/// <summary>
	/// Gets internal <see cref="OColor"/> instance.
	/// </summary>
	protected OColor GetOwnPatternOColor()
	{
		return patternColor;
	}

	/// <summary>
	/// Gets internal <see cref="OColor"/> instance.
	/// </summary>
	protected OColor GetTopBorderOColor()
	{
		return topBorderColor;
	}

	/// <summary>
	/// Gets internal <see cref="OColor"/> instance.
	/// </summary>
	protected OColor GetBottomBorderOColor()
	{
		return bottomBorderColor;
	}

	/// <summary>
	/// Gets internal <see cref="OColor"/> instance.
	/// </summary>
	protected OColor GetLeftBorderOColor()
	{
		return leftBorderColor;
	}

	/// <summary>
	/// Gets internal <see cref="OColor"/> instance.
	/// </summary>
	protected OColor GetRightBorderOColor()
	{
		return rightBorderColor;
	}

	/// <summary>
	/// Gets internal <see cref="OColor"/> instance.
	/// </summary>
	protected OColor GetDiagonalBorderOColor()
	{
		return diagonalBorderColor;
	}

	#endregion

	#region Internal methods

	/// <summary>
	/// Every setter ends here; it only clears the workbook's Saved flag.
	/// </summary>
	internal void MarkUnsaved()
	{
		workbook.Saved = false;
	}

	/// <summary>
	/// Copies the record fields only; color objects and the gradient are left as they were.
	/// </summary>
	public void CopyFrom(CellFormat11 format)
	{
		if (format == null)
			throw new ArgumentNullException(CellsColor.Decrypt("ꃆ썈쏊난噜", 14));
		format.workbook = workbook;
		record.CopyRecordFrom(format.record);
	}

	/// <summary>
	/// Always registers the new format with the workbook when one is created.
	/// </summary>
	public CellFormat11 GetWritableFormat()
	{
		return GetOrCreateFormat(true);
	}

	/// <summary>
	/// For a cell-level XF a new format is created from it, switched to a style-type XF and given
	/// this format's extended index as its parent index. With register true the instance returned
	/// by AddExtFormat is used. Formats of other types are returned unchanged.
	/// </summary>
	internal CellFormat11 GetOrCreateFormat(bool register)
	{
		CellFormat11 format = this;

		if (format.GetRecord().GetXfType() == FormatRecord2.TXFType.XF_CELL)
		{
			format = workbook.CreateExtFormat(format);
			format.GetRecord().SetXfType(FormatRecord2.TXFType.XF_STYLE);
			format.SetXfIndex(GetExtendedFormatIndex());

			if (register)
				format = workbook.AddExtFormat(format);
		}

		return format;
	}

	internal CellFormat11 MergeFormat(CellFormat11 source)
	{
		// The type is read before GetWritableFormat because the returned format may already have
		// been switched to a style type.
		FormatRecord2.TXFType xfType = GetRecord().GetXfType();
		CellFormat11 result = GetWritableFormat();

		if (xfType != FormatRecord2.TXFType.XF_CELL)
			return result;

		CellFormat11 format = (CellFormat11)result.CloneFormat();
		bool changed = false;

		// Each section this format does not include is filled from source into the clone and
		// marked included there; sections this format includes keep the clone's values. The checks
		// read this format, not the clone.
		if (!IsAlignmentIncluded())
		{
			CopyAlignment(source, format, false);
			format.SetAlignmentIncluded(true);
			changed = true;
		}

		if (!IsBorderIncluded())
		{
			CopyBorders(source, format, false);
			format.SetBorderIncluded(true);
			changed = true;
		}

		if (!IsFontIncluded())
		{
			CopyFont(source, format, false);
			format.SetFontIncluded(true);
			changed = true;
		}

		if (!IsNumberFormatIncluded())
		{
			CopyNumberFormat(source, format, false);
			format.SetNumberFormatIncluded(true);
			changed = true;
		}

		if (!IsPatternIncluded())
		{
			CopyPatterns(source, format, false);
			format.SetPatternIncluded(true);
			changed = true;
		}

		if (!IsProtectionIncluded())
		{
			CopyProtection(source, format, false);
			format.SetProtectionIncluded(true);
			changed = true;
		}

		// The clone is handed to AddOrReuse only when at least one section was filled; its result
		// becomes the return value.
		if (changed)
			result = workbook.InnerExtFormats.AddOrReuse(format);

		return result;
	}

	/// <summary>
	/// Writes the parent's values into this record for each section not included, so the record
	/// holds complete values while the getters keep returning the same effective values.
	/// </summary>
	internal void SyncRecordFromFormat()
	{
		FormatRecord2 parent = GetParentRecord();

		if (!IsAlignmentIncluded())
			record.CopyAlignmentFrom(parent);

		if (!IsBorderIncluded())
			CopyBordersFrom(GetParentFormat());

		if (!IsFontIncluded())
			record.SetFontIndex(parent.GetFontIndex());

		if (!IsNumberFormatIncluded())
			record.SetNumberFormatIndex(parent.GetNumberFormatIndex());

		if (!IsPatternIncluded())
			CopyPatternsFrom(GetParentFormat());

		if (!IsProtectionIncluded())
			record.CopyProtectionFrom(parent);
	}

	private void CopyBordersFrom(CellFormat11 format)
	{
		if (format == null)
			throw new ArgumentNullException(CellsColor.Decrypt("", 17));

		record.CopyBordersFrom(format.record);
		topBorderColor.CopyFrom(format.topBorderColor, false);
		bottomBorderColor.CopyFrom(format.bottomBorderColor, false);
		leftBorderColor.CopyFrom(format.leftBorderColor, false);
		rightBorderColor.CopyFrom(format.rightBorderColor, false);
		diagonalBorderColor.CopyFrom(format.diagonalBorderColor, false);
	}

	private void CopyPatternsFrom(CellFormat11 format)
	{
		if (format == null)
			throw new ArgumentNullException(CellsColor.Decrypt("", 6));

		record.CopyPatternFrom(format.record);

		// During loading the colors may not exist yet because ApplyRecord can skip InitColors;
		// then only the record fields are copied.
		if (foreColor == null && workbook.Loading)
			return;

		foreColor.CopyFrom(format.foreColor, false);
		patternColor.CopyFrom(format.patternColor, false);
	}

	public void BeginUpdate()
	{
	}

	public void EndUpdate()
	{
	}

	internal CellFormat11(ApplicationImplementation application, object parent)
		: base(application, parent)
	{
		// Font weight values for bold and normal text.
		weightBold = 700;
		weightNormal = 400;

		// The workbook is resolved before the record is applied because ApplyRecord reads the
		// workbook's font and format collections.
		InitWorkbook();

		// A fresh ExtendedFormat record is created and applied, which also assigns the extended
		// index and builds the colors.
		record = (FormatRecord2)RecordFactory.CreateRecord(TBIFFRecord.ExtendedFormat);
		ApplyRecord(record);
	}

	private CellFormat11(ApplicationImplementation application, object parent, BiffRecordReader data)
		: this(application, parent)
	{
		ParseData(data);
	}

	internal CellFormat11(ApplicationImplementation application, object parent, BiffRecordRaw[] data, int offset)
		: this(application, parent)
	{
		ParseRecords(data, offset);
	}

	internal CellFormat11(ApplicationImplementation application, object parent, List<BiffRecordRaw> data, int offset)
		: this(application, parent)
	{
		ParseRecords(data, offset);
	}

	internal CellFormat11(ApplicationImplementation application, object parent, FormatRecord2 record)
		: this(application, parent, record, true)
	{
	}

	/// <summary>
	/// With updateColors false, ApplyRecord may leave the color objects uncreated while loading.
	/// </summary>
	internal CellFormat11(ApplicationImplementation application, object parent, FormatRecord2 record, bool updateColors)
		: base(application, parent)
	{
		weightBold = 700;
		weightNormal = 400;
		InitWorkbook();
		ApplyRecord(record, updateColors);
	}

	private void InitWorkbook()
	{
		// Any ancestor of type XlsWorkbook is used; without one the constructor throws, so a
		// format cannot exist outside a workbook.
		workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		if (workbook == null)
			throw new ArgumentNullException("Parent");
	}

	internal void ParseData(BiffRecordReader data)
	{
	}

	internal void ParseRecords(IList<BiffRecordRaw> data, int offset)
	{
		if (data == null)
			throw new ArgumentNullException("data");
		// The offset must point inside the list: for five records valid offsets are 0 through 4,
		// and an empty list rejects every offset. An element that is not a FormatRecord2 makes the
		// cast throw InvalidCastException.
		if (offset < 0 || offset > data.Count - 1)
			throw new ArgumentOutOfRangeException("offset", "Offset is out of array's range.");

		ApplyRecord((FormatRecord2)data[offset]);
	}

	/// <summary>
	/// Sets Record for this instance.
	/// </summary>
	/// <param name="record">XF Record.</param>
	internal void ApplyRecord(FormatRecord2 record)
	{
		ApplyRecord(record, true);
	}

	/// <summary>
	/// Sets Record for this instance.
	/// </summary>
	/// <param name="value">XF Record.</param>
	/// <param name="updateColors">Whether the colors are always initialized.</param>
	[System.CLSCompliant(false)]
	protected void ApplyRecord(FormatRecord2 value, bool updateColors)
	{
		record = value;

		// The record is assigned before this check, so on failure the format already holds the
		// rejected record; only an index above the font count throws.
		if (record.GetFontIndex() > workbook.InnerFonts.Count)
			throw new ApplicationException(CellsColor.Decrypt("ᦊ⪜೗ᚩ༤㧖ꛉ悜캓랺᚞인ㄒ碟疠懚빡읛샞㿨曉㍤햦躨頔鹴", 18));

		// The extended index becomes the current count of the workbook's extended formats; a
		// format applied while 21 formats exist gets 21.
		SetExtendedFormatIndex((ushort)workbook.InnerExtFormats.Count);

		// Color creation is deferred only when all of these hold: colors are not forced, the
		// workbook is loading, the file is 97-2003, and the format is customized without its own
		// pattern. SyncFormatFromRecord later completes it.
		if (!updateColors && workbook.Loading
			&& workbook.Version == ExcelVersion.Version97to2003
			&& !IsPatternIncluded() && IsCustomized())
			return;

		InitColors();
	}

	/// <summary>
	/// Completes the deferred color setup for 97-2003 workbooks. When the record's fill color
	/// indexes differ from the parent's known colors, the pattern section is included so those
	/// colors become this format's own; otherwise the pattern stays inherited. Colors are then
	/// created from the record.
	/// </summary>
	internal void SyncFormatFromRecord()
	{
		CellFormat11 parent = GetParentFormat();

		if (workbook.Version != ExcelVersion.Version97to2003)
			return;
		if (IsPatternIncluded())
			return;
		if (!IsCustomized())
			return;

		if ((ushort)parent.GetKnownColor() != record.GetForeColorIndex()
			|| (ushort)parent.GetPatternKnownColor() != record.GetPatternColorIndex())
		{
			// The indexes are read before SetPatternIncluded and written back after it, so they
			// survive whatever that call does to the record.
			ushort patternIndex = record.GetPatternColorIndex();
			ushort foreIndex = record.GetForeColorIndex();
			SetPatternIncluded(true);
			record.SetPatternColorIndex(patternIndex);
			record.SetForeColorIndex(foreIndex);
		}

		InitColors();
	}

	/// <summary>
	/// Each color is rebuilt from the index in the record and subscribed so that later changes
	/// write the index back.
	/// </summary>
	protected void InitColors()
	{
		foreColor = new OColor((ExcelColors)record.GetForeColorIndex());
		foreColor.AfterChange += OnForeColorChanged;

		patternColor = new OColor((ExcelColors)record.GetPatternColorIndex());
		patternColor.AfterChange += OnPatternColorChanged;

		topBorderColor = new OColor((ExcelColors)record.GetTopBorderColorIndex());
		topBorderColor.AfterChange += OnTopBorderColorChanged;

		bottomBorderColor = new OColor((ExcelColors)record.GetBottomBorderColorIndex());
		bottomBorderColor.AfterChange += OnBottomBorderColorChanged;

		leftBorderColor = new OColor((ExcelColors)record.GetLeftBorderColorIndex());
		leftBorderColor.AfterChange += OnLeftBorderColorChanged;

		rightBorderColor = new OColor((ExcelColors)record.GetRightBorderColorIndex());
		rightBorderColor.AfterChange += OnRightBorderColorChanged;

		diagonalBorderColor = new OColor((ExcelColors)record.GetDiagonalBorderColorIndex());
		diagonalBorderColor.AfterChange += OnDiagonalBorderColorChanged;
	}

	/// <summary>
	/// Each handler converts its color to a known color for the workbook and stores it as an index
	/// in the record.
	/// </summary>
	private void OnForeColorChanged()
	{
		record.SetForeColorIndex((ushort)foreColor.GetKnownColor(workbook));
	}

	private void OnPatternColorChanged()
	{
		record.SetPatternColorIndex((ushort)patternColor.GetKnownColor(workbook));
	}

	private void OnTopBorderColorChanged()
	{
		record.SetTopBorderColorIndex((ushort)topBorderColor.GetKnownColor(workbook));
	}

	private void OnBottomBorderColorChanged()
	{
		record.SetBottomBorderColorIndex((ushort)bottomBorderColor.GetKnownColor(workbook));
	}

	private void OnLeftBorderColorChanged()
	{
		record.SetLeftBorderColorIndex((ushort)leftBorderColor.GetKnownColor(workbook));
	}

	private void OnRightBorderColorChanged()
	{
		record.SetRightBorderColorIndex((ushort)rightBorderColor.GetKnownColor(workbook));
	}

	private void OnDiagonalBorderColorChanged()
	{
		record.SetDiagonalBorderColorIndex((ushort)diagonalBorderColor.GetKnownColor(workbook));
	}

	/// <summary>
	/// A clone of the record is written, not the record itself, so writing the effective fill
	/// colors and defaults leaves this format unchanged; those colors may come from the parent.
	/// </summary>
	public void Serialize(RecordArrayList records)
	{
		FormatRecord2 copy = (FormatRecord2)record.Clone();
		copy.SetForeColorIndex((ushort)GetFillKnownColor());
		copy.SetPatternColorIndex((ushort)GetFillPatternKnownColor());
		ApplyToRecord(copy);
		records.Add(copy);
	}

	protected void ApplyToRecord(FormatRecord2 target)
	{
		// Format 0 of the workbook supplies the default values.
		CellFormat11 defaultFormat = (CellFormat11)workbook.GetExtFormat(0);
		FormatRecord2 source = defaultFormat.record;

		// Defaults are filled only when the parent index is 0, or when the format is not
		// customized and its extended index is above 20. Example: parent 3, extended index 25, not
		// customized, is filled; parent 3 with extended index 15 returns here.
		if (GetXfIndex() != 0 && (IsCustomized() || extendedFormatIndex <= 20))
			return;

		// Flags are read straight from the target record, without the inversion the Include
		// properties apply.
		if (!target.GetIncludeAlignment())
			target.CopyAlignmentFrom(source);

		if (!target.GetIncludeBorder())
			target.CopyBordersFrom(source);

		if (!target.GetIncludeProtection())
			target.CopyProtectionFrom(source);

		if (!target.GetIncludeFont())
			target.SetFontIndex(source.GetFontIndex());

		if (!target.GetIncludeNumberFormat())
			target.SetNumberFormatIndex(source.GetNumberFormatIndex());

		if (!target.GetIncludePatterns())
			target.CopyPatternFrom(source);
	}

	#endregion

	/// <summary>
	/// Function compares two objects.
	/// </summary>
	/// <param name="obj">Object to compare.</param>
	/// <returns>-1, if this instance less than other, 0 if equals, 1 otherwise.</returns>
	public int CompareTo(object obj)
	{
		// Any object that is not a CellFormat11, null included, throws ArgumentException.
		if (!(obj is CellFormat11))
			throw new ArgumentException("Cannot compare. Object is not Format.", "obj");
		CellFormat11 format = (CellFormat11)obj;

		return CompareData(format);
	}

	/// <summary>
	/// Both records first get defaults filled in place by ApplyToRecord, so comparing can change
	/// the records of both formats. Bytes are then compared in order and the first difference
	/// decides; with an equal prefix the shorter record sorts first. Example: bytes 1,2 against 1,3
	/// give a negative result, and 1,2 against 1,2,0 give -1.
	/// </summary>
	public int CompareData(CellFormat11 obj)
	{
		ApplyToRecord(record);
		obj.ApplyToRecord(obj.record);

		byte[] ab1 = record.Data;
		byte[] ab2 = obj.record.Data;
		int length = Math.Min(ab1.Length, ab2.Length);

		int ret;
		for (int i = 0; i < length; i++)
		{
			if ((ret = ab1[i].CompareTo(ab2[i])) != 0)
				return ret;
		}

		return ab1.Length - ab2.Length;
	}

	/// <summary>
	/// Returns only 0 or 1, so it tests equality rather than order: gradients first, then the two
	/// color objects with ==, then the records.
	/// </summary>
	public int CompareFormat(CellFormat11 format)
	{
		int result;

		if (gradient != null)
			result = gradient.CompareTo(format.GetGradient());
		else
			result = format.GetGradient() == null ? 0 : 1;

		if (result == 0)
			result = (foreColor == format.foreColor && patternColor == format.patternColor) ? 0 : 1;

		if (result != 0)
			return 1;

		return record.CompareRecord(format.record) == 0 ? 0 : 1;
	}

	/// <summary>
	/// Uses the same two parts Equals compares, the record and the gradient.
	/// </summary>
	public override int GetHashCode()
	{
		if (gradient == null)
			return record.GetHashCode();

		return record.GetHashCode() ^ gradient.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		CellFormat11 format = obj as CellFormat11;

		if (format == null)
			return false;

		return CompareFormat(format) == 0;
	}

	/// <summary>
	/// Copies all six sections in a fixed order; with resetSource true each section of source is
	/// marked not included right after it is copied, so source falls back to its parent.
	/// </summary>
	public static void CopyFormat(CellFormat11 source, CellFormat11 target, bool resetSource)
	{
		CopyAlignment(source, target, resetSource);
		CopyBorders(source, target, resetSource);
		CopyFont(source, target, resetSource);
		CopyNumberFormat(source, target, resetSource);
		CopyPatterns(source, target, resetSource);
		CopyProtection(source, target, resetSource);
	}

	private static void CopyAlignment(CellFormat11 source, CellFormat11 target, bool resetSource)
	{
		target.SetVerticalAlignment(source.GetVerticalAlignment());
		target.SetHorizontalAlignment(source.GetHorizontalAlignment());
		target.SetWrapText(source.GetWrapText());
		target.SetIndentLevel(source.GetIndentLevel());
		target.SetRotation(source.GetRotation());
		target.SetReadingOrder(source.GetReadingOrder());

		if (resetSource)
			source.SetAlignmentIncluded(false);
	}

	private static void CopyBorders(CellFormat11 source, CellFormat11 target, bool resetSource)
	{
		// Border styles are written straight to the records, bypassing the property setters and
		// their include step; colors are copied with the second argument true.
		target.GetRecord().SetBottomBorderLineStyle(source.GetRecord().GetBottomBorderLineStyle());
		target.GetRecord().SetLeftBorderLineStyle(source.GetRecord().GetLeftBorderLineStyle());
		target.GetRecord().SetRightBorderLineStyle(source.GetRecord().GetRightBorderLineStyle());
		target.GetRecord().SetTopBorderLineStyle(source.GetRecord().GetTopBorderLineStyle());
		target.GetRecord().SetDiagonalUpVisible(source.GetRecord().GetDiagonalUpVisible());
		target.GetRecord().SetDiagonalDownVisible(source.GetRecord().GetDiagonalDownVisible());
		target.GetRecord().SetDiagonalLineStyle(source.GetRecord().GetDiagonalLineStyle());
		target.GetTopBorderColor().CopyFrom(source.GetTopBorderColor(), true);
		target.GetBottomBorderColor().CopyFrom(source.GetBottomBorderColor(), true);
		target.GetLeftBorderColor().CopyFrom(source.GetLeftBorderColor(), true);
		target.GetRightBorderColor().CopyFrom(source.GetRightBorderColor(), true);
		target.GetDiagonalBorderColor().CopyFrom(source.GetDiagonalBorderColor(), true);

		if (resetSource)
			source.SetBorderIncluded(false);
	}

	private static void CopyFont(CellFormat11 source, CellFormat11 target, bool resetSource)
	{
		target.SetFontIndex(source.GetFontIndex());

		if (resetSource)
			source.SetFontIncluded(false);
	}

	private static void CopyNumberFormat(CellFormat11 source, CellFormat11 target, bool resetSource)
	{
		// The number format travels as its local string, not as an index.
		target.SetNumberFormatLocal(source.GetNumberFormatLocal());

		if (resetSource)
			source.SetNumberFormatIncluded(false);
	}

	private static void CopyPatterns(CellFormat11 source, CellFormat11 target, bool resetSource)
	{
		// The target colors come from GetForeOColor and GetPatternOColor, which return the
		// parent's objects when the target does not include patterns.
		target.GetForeOColor().CopyFrom(source.GetForeOColor(), true);
		target.GetPatternOColor().CopyFrom(source.GetPatternOColor(), true);
		target.SetFillPattern(source.GetFillPattern());

		if (resetSource)
			source.SetPatternIncluded(false);
	}

	private static void CopyProtection(CellFormat11 source, CellFormat11 target, bool resetSource)
	{
		target.SetFormulaHidden(source.GetFormulaHidden());
		target.SetLocked(source.GetLocked());

		if (resetSource)
			source.SetProtectionIncluded(false);
	}

	/// <summary>
	/// Copies all seven colors with the second argument false, the same way clones receive theirs.
	/// </summary>
	protected void CopyOColors(CellFormat11 format)
	{
		foreColor.CopyFrom(format.foreColor, false);
		patternColor.CopyFrom(format.patternColor, false);
		topBorderColor.CopyFrom(format.topBorderColor, false);
		bottomBorderColor.CopyFrom(format.bottomBorderColor, false);
		leftBorderColor.CopyFrom(format.leftBorderColor, false);
		rightBorderColor.CopyFrom(format.rightBorderColor, false);
		diagonalBorderColor.CopyFrom(format.diagonalBorderColor, false);
	}

	public object CloneFormat()
	{
		return CloneWithParent(this);
	}

	#region ICloneParent Members

	/// <summary>
	/// Clones this instance.
	/// </summary>
	/// <param name="parent"></param>
	/// <returns></returns>
	public CellFormat11 CloneWithParent(object parent)
	{
		// MemberwiseClone shares every reference field, so the record is cloned here and the
		// colors rebuilt below; otherwise the clone's edits would reach the source's record and
		// colors.
		CellFormat11 format = MemberwiseClone() as CellFormat11;
		format.record = record.Clone() as FormatRecord2;
		// The clone starts with extended index 65535 instead of the source's value.
		format.SetExtendedFormatIndex(65535);

		// Moving to another parent re-resolves the workbook, and InitWorkbook throws if the new
		// parent has no workbook ancestor.
		if (parent != format.Parent)
		{
			format.SetParent(parent);
			format.InitWorkbook();
		}

		if (format.gradient != null)
			format.gradient = gradient.Clone(format);

		// A source marked as not customized through MaxXFCount keeps that mark against the target
		// workbook's MaxXFCount.
		if (GetXfIndex() == workbook.MaxXFCount)
			format.SetXfIndex(format.workbook.MaxXFCount);

		// New color objects bound to the clone's record are created first, then the source's color
		// values are copied into them.
		format.InitColors();
		format.foreColor.CopyFrom(foreColor, false);
		format.patternColor.CopyFrom(patternColor, false);
		format.topBorderColor.CopyFrom(topBorderColor, false);
		format.bottomBorderColor.CopyFrom(bottomBorderColor, false);
		format.leftBorderColor.CopyFrom(leftBorderColor, false);
		format.rightBorderColor.CopyFrom(rightBorderColor, false);
		format.diagonalBorderColor.CopyFrom(diagonalBorderColor, false);

		return format;
	}

	object MellaRio.Core.ICloneParent.Clone(object parent)
	{
		return CloneWithParent(parent);
	}

	#endregion

	/// <summary>
	/// Clears stored objects. Used internal.
	/// </summary>
	public void ReleaseResources()
	{
		// Clears the record and all seven color references; most members read record, so the
		// format cannot be used afterwards.
		record = null;
		foreColor = null;
		patternColor = null;
		topBorderColor = null;
		bottomBorderColor = null;
		leftBorderColor = null;
		rightBorderColor = null;
		diagonalBorderColor = null;

		Dispose();
	}

	#region IDisposable Members

	void IDisposable.Dispose()
	{
		// Only suppresses finalization; no fields are cleared here.
		GC.SuppressFinalize(this);
	}

	#endregion
}
