using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Collections.Generic;
using System.Drawing;

internal partial class XlsExtendedFormat : XlsObject, IInternalAddtionalFormat, IComparable, ICloneParent, IExtendIndex, IDisposable
{
	private const ExcelColors AutomaticColor = (ExcelColors)65;

	int IExtendIndex.ExtendedFormatIndex => GetInternalIndex();

	public int GetXfIndex()
	{
		if (!GetIncludeFont())
		{
			return GetParentRecord().FontIndex;
		}
		return xfRecord.FontIndex;
	}

	public void SetXfIndex(int index)
	{
		if (GetXfIndex() == index)
		{
			return;
		}
		SetIncludeFont(true);
		xfRecord.FontIndex = (ushort)index;
		MarkUnsaved();
	}

	int IExtendedFormat.NumberFormatIndex
	{
		get
		{
			if (!GetIncludeNumberFormat())
			{
				return GetParentRecord().FormatIndex;
			}
			return xfRecord.FormatIndex;
		}
		set
		{
			if (!workbook.InnerFormats.ContainsIndex(value))
			{
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(string.Empty, 7));
			}
			if (GetNumberFormatIndex() != value)
			{
				SetIncludeNumberFormat(true);
				xfRecord.FormatIndex = (ushort)value;
			}
			MarkUnsaved();
		}
	}

	ExcelPatternType IExtendedFormat.FillPattern
	{
		get
		{
			if (!GetIncludePatterns())
			{
				return (ExcelPatternType)GetParentRecord().FillPattern;
			}
			return (ExcelPatternType)xfRecord.FillPattern;
		}
		set
		{
			if (GetFillPattern() == value)
			{
				return;
			}
			SetIncludePatterns(true);
			if (value == ExcelPatternType.None)
			{
				SetKnownColor(AutomaticColor);
				SetPatternKnownColor(ExcelColors.BlackCustom);
			}
			xfRecord.FillPattern = (ushort)value;
			MarkUnsaved();
		}
	}

	public ExcelColors GetBackColorIndex()
	{
		return GetKnownColor();
	}

	public void SetBackColorIndex(ExcelColors color)
	{
		SetKnownColor(color);
	}

	public Color GetBackColor()
	{
		return GetColor();
	}

	public void SetBackColor(Color color)
	{
		SetColor(color);
	}

	public ExcelColors GetForeColorIndex()
	{
		return GetPatternKnownColor();
	}

	public void SetForeColorIndex(ExcelColors color)
	{
		SetPatternKnownColor(color);
	}

	public Color GetForeColor()
	{
		return GetPatternColor();
	}

	public void SetForeColor(Color color)
	{
		SetPatternColor(color);
	}

	HorizontalAlignType IExtendedFormat.HorizontalAlignment
	{
		get
		{
			XfRecord record = (GetIncludeAlignment() ? xfRecord : GetParentRecord());
			return record.HorizontalAlignment;
		}
		set
		{
			if (GetHorizontalAlignment() == value)
			{
				return;
			}
			SetIncludeAlignment(true);
			xfRecord.HorizontalAlignment = value;
			MarkUnsaved();
		}
	}

	int IExtendedFormat.IndentLevel
	{
		get
		{
			return xfRecord.Indent;
		}
		set
		{
			if (GetIndentLevel() == value)
			{
				return;
			}
			if (value > workbook.MaxIndent)
			{
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(string.Empty, 0));
			}
			SetIncludeAlignment(true);
			xfRecord.Indent = (byte)value;
			if (value != 0)
			{
				xfRecord.Rotation = 0;
			}
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.FormulaHidden
	{
		get
		{
			return xfRecord.FormulaHidden;
		}
		set
		{
			xfRecord.FormulaHidden = value;
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.Locked
	{
		get
		{
			return xfRecord.Locked;
		}
		set
		{
			if (GetLocked() == value)
			{
				return;
			}
			SetIncludeProtection(true);
			xfRecord.Locked = value;
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.JustifyLast
	{
		get
		{
			return xfRecord.JustifyLast;
		}
		set
		{
			xfRecord.JustifyLast = value;
			MarkUnsaved();
		}
	}

	string IExtendedFormat.NumberFormat
	{
		get
		{
			return workbook.InnerFormats.GetFormat(GetNumberFormatIndex()).FormatString();
		}
		set
		{
			SetNumberFormatIndex((ushort)workbook.InnerFormats.GetOrAddIndex(value));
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

	bool IExtendedFormat.ShrinkToFit
	{
		get
		{
			return xfRecord.ShrinkToFit;
		}
		set
		{
			if (value == GetShrinkToFit())
			{
				return;
			}
			SetIncludeAlignment(true);
			xfRecord.ShrinkToFit = value;
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.WrapText
	{
		get
		{
			return xfRecord.WrapText;
		}
		set
		{
			if (GetWrapText() == value)
			{
				return;
			}
			SetIncludeAlignment(true);
			xfRecord.WrapText = value;
			MarkUnsaved();
		}
	}

	VerticalAlignType IExtendedFormat.VerticalAlignment
	{
		get
		{
			XfRecord record = (GetIncludeAlignment() ? xfRecord : GetParentRecord());
			return record.VerticalAlignment;
		}
		set
		{
			if (GetVerticalAlignment() == value)
			{
				return;
			}
			SetIncludeAlignment(true);
			xfRecord.VerticalAlignment = value;
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludeAlignment
	{
		get
		{
			bool val = xfRecord.AlignmentUsed;
			if (!IsCustomXf())
			{
				return !val;
			}
			return val;
		}
		set
		{
			if (!IsCustomXf())
			{
				xfRecord.AlignmentUsed = !value;
				MarkUnsaved();
				return;
			}
			if (GetIncludeAlignment() == value)
			{
				return;
			}
			if (value && !workbook.Loading)
			{
				XfRecord parentRecord = GetParentRecord();
				xfRecord.CopyAlignmentFrom(parentRecord);
			}
			xfRecord.AlignmentUsed = value;
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludeBorder
	{
		get
		{
			bool val = xfRecord.BorderUsed;
			if (!IsCustomXf())
			{
				return !val;
			}
			return val;
		}
		set
		{
			if (!IsCustomXf())
			{
				xfRecord.BorderUsed = !value;
				MarkUnsaved();
				return;
			}
			if (GetIncludeBorder() == value)
			{
				return;
			}
			if (value && !workbook.Loading)
			{
				XlsExtendedFormat parentFormat = GetParentFormat();
				CopyBorderFrom(parentFormat);
			}
			xfRecord.BorderUsed = value;
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludeFont
	{
		get
		{
			bool val = xfRecord.FontUsed;
			if (!IsCustomXf())
			{
				return !val;
			}
			return val;
		}
		set
		{
			if (!IsCustomXf())
			{
				xfRecord.FontUsed = !value;
				MarkUnsaved();
				return;
			}
			if (GetIncludeFont() == value)
			{
				return;
			}
			if (value && !workbook.Loading)
			{
				xfRecord.FontIndex = GetParentRecord().FontIndex;
			}
			xfRecord.FontUsed = value;
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludeNumberFormat
	{
		get
		{
			bool val = xfRecord.NumberFormatUsed;
			if (!IsCustomXf())
			{
				return !val;
			}
			return val;
		}
		set
		{
			if (!IsCustomXf())
			{
				xfRecord.NumberFormatUsed = !value;
				MarkUnsaved();
				return;
			}
			if (GetIncludeNumberFormat() == value)
			{
				return;
			}
			if (value && !workbook.Loading)
			{
				xfRecord.FormatIndex = GetParentRecord().FormatIndex;
			}
			xfRecord.NumberFormatUsed = value;
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludePatterns
	{
		get
		{
			bool val = xfRecord.PatternsUsed;
			if (!IsCustomXf())
			{
				return !val;
			}
			return val;
		}
		set
		{
			if (!IsCustomXf())
			{
				xfRecord.PatternsUsed = !value;
				MarkUnsaved();
				return;
			}
			if (GetIncludePatterns() == value)
			{
				return;
			}
			if (value && !workbook.Loading)
			{
				XlsExtendedFormat parentFormat = GetParentFormat();
				CopyPatternFrom(parentFormat);
			}
			xfRecord.PatternsUsed = value;
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludeProtection
	{
		get
		{
			bool val = xfRecord.ProtectionUsed;
			if (!IsCustomXf())
			{
				return !val;
			}
			return val;
		}
		set
		{
			if (!IsCustomXf())
			{
				xfRecord.ProtectionUsed = !value;
				MarkUnsaved();
				return;
			}
			if (GetIncludeProtection() == value)
			{
				return;
			}
			if (value && !workbook.Loading)
			{
				XfRecord parentRecord = GetParentRecord();
				xfRecord.CopyProtectionFrom(parentRecord);
			}
			xfRecord.ProtectionUsed = value;
			MarkUnsaved();
		}
	}

	IFont IExtendedFormat.Font => workbook.InnerFonts[GetXfIndex()];

	IBorders IExtendedFormat.Borders => new XlsBordersCollection(base.ReservedHandle, workbook, this);

	bool IExtendedFormat.IsFirstSymbolApostrophe
	{
		get
		{
			return xfRecord.QuotePrefix;
		}
		set
		{
			xfRecord.QuotePrefix = value;
			MarkUnsaved();
		}
	}

	ExcelColors IExtendedFormat.PatternKnownColor
	{
		get
		{
			return EffectivePatternOColor().ResolveKnownColor(workbook);
		}
		set
		{
			if (value == GetPatternKnownColor())
			{
				return;
			}
			SetIncludePatterns(true);
			EffectivePatternOColor().SetKnownColor(value);
			xfRecord.FillPattern = (ushort)(xfRecord.FillPattern | 1);
			MarkUnsaved();
		}
	}

	Color IExtendedFormat.PatternColor
	{
		get
		{
			return EffectivePatternOColor().ToDrawingColor(workbook);
		}
		set
		{
			SetIncludePatterns(true);
			EffectivePatternOColor().ApplyDrawingColorToBook(value, workbook);
			if (xfRecord.FillPattern == 0)
			{
				xfRecord.FillPattern = (ushort)(xfRecord.FillPattern | 1);
			}
			MarkUnsaved();
		}
	}

	public OColor EffectivePatternOColor()
	{
		XlsExtendedFormat format = (GetIncludePatterns() ? this : GetParentFormat());
		return format.GetPatternOColor();
	}

	ExcelColors IExtendedFormat.KnownColor
	{
		get
		{
			return EffectiveForeOColor().ResolveKnownColor(workbook);
		}
		set
		{
			if (value == GetKnownColor())
			{
				return;
			}
			SetIncludePatterns(true);
			EffectiveForeOColor().ApplyKnownColorToBook(value, true, workbook);
			if (xfRecord.FillPattern == 0)
			{
				xfRecord.FillPattern = 1;
			}
			MarkUnsaved();
		}
	}

	Color IExtendedFormat.Color
	{
		get
		{
			return EffectiveForeOColor().ToDrawingColor(workbook);
		}
		set
		{
			SetIncludePatterns(true);
			EffectiveForeOColor().ApplyDrawingColorToBook(value, workbook);
			if (xfRecord.FillPattern == 0)
			{
				xfRecord.FillPattern = 1;
			}
			MarkUnsaved();
		}
	}

	public OColor EffectiveForeOColor()
	{
		XlsExtendedFormat format = (GetIncludePatterns() ? this : GetParentFormat());
		return format.GetForeOColor();
	}

	bool IExtendedFormat.IsModified
	{
		get
		{
			bool result = false;
			if (IsCustomXf())
			{
				result = GetIncludeAlignment() || GetIncludeBorder() || GetIncludeFont() || GetIncludeNumberFormat() || GetIncludePatterns() || GetIncludeProtection();
			}
			return result;
		}
	}

	ReadingOrderType IExtendedFormat.ReadingOrder
	{
		get
		{
			return (ReadingOrderType)xfRecord.ReadingOrder;
		}
		set
		{
			xfRecord.ReadingOrder = (ushort)value;
			MarkUnsaved();
		}
	}

	int IExtendedFormat.Rotation
	{
		get
		{
			return xfRecord.Rotation;
		}
		set
		{
			if (value == GetRotation())
			{
				return;
			}
			SetIncludeAlignment(true);
			xfRecord.Rotation = (ushort)value;
			if (value != 0)
			{
				xfRecord.Indent = 0;
			}
			MarkUnsaved();
		}
	}

	internal XfRecord.TXFType GetXfType()
	{
		return xfRecord.XfType;
	}

	internal void SetXfType(XfRecord.TXFType type)
	{
		xfRecord.XfType = type;
		MarkUnsaved();
	}

	internal IGradient GetFillGradient()
	{
		return gradientFill;
	}

	internal void SetFillGradient(IGradient gradient)
	{
		gradientFill = (XlsShapeFill)gradient;
	}

	internal int GetInternalIndex()
	{
		return internalIndex;
	}

	internal void SetInternalIndex(int index)
	{
		internalIndex = index;
	}

	internal XfRecord GetRecord()
	{
		return xfRecord;
	}

	internal void SetRecord(XfRecord record)
	{
		if (record == null)
		{
			throw new ArgumentNullException();
		}
		xfRecord = record;
	}

	internal int GetMaxXfIndex()
	{
		return xfRecord.ParentIndex;
	}

	internal void SetDataIndex(int index)
	{
		xfRecord.ParentIndex = (ushort)index;
	}

	XlsWorkbook IInternalAddtionalFormat.Workbook
	{
		get
		{
			return workbook;
		}
	}

// called only by XfCollection.MergeRecord, which nothing built reaches; the workbook holds no XfCollection (its XF list is XfRecordCollection)
#if MELLARIO_XFCOLLECTION_MERGE_UNUSED
	protected internal XfCollection GetExtFormats()
	{
		return workbook.InnerExtFormats;
	}
#endif

	OColor IInternalAddtionalFormat.BottomBorderColor => (GetIncludeBorder() ? this : GetParentFormat()).GetBottomBorderOColor();

	OColor IInternalAddtionalFormat.TopBorderColor => (GetIncludeBorder() ? this : GetParentFormat()).GetTopBorderOColor();

	OColor IInternalAddtionalFormat.LeftBorderColor => (GetIncludeBorder() ? this : GetParentFormat()).GetLeftBorderOColor();

	OColor IInternalAddtionalFormat.RightBorderColor => (GetIncludeBorder() ? this : GetParentFormat()).GetRightBorderOColor();

	OColor IInternalAddtionalFormat.DiagonalBorderColor => (GetIncludeBorder() ? this : GetParentFormat()).GetDiagonalBorderOColor();

	LineStyleType IInternalAddtionalFormat.LeftBorderLineStyle
	{
		get
		{
			return (GetIncludeBorder() ? xfRecord : GetParentRecord()).LeftBorderStyle;
		}
		set
		{
			if (GetLeftBorderLineStyle() == value)
			{
				return;
			}
			SetIncludeBorder(true);
			xfRecord.PrepareBorders(workbook);
			xfRecord.LeftBorderStyle = value;
			GetLeftBorderColor().NotifyChanged();
			MarkUnsaved();
		}
	}

	LineStyleType IInternalAddtionalFormat.RightBorderLineStyle
	{
		get
		{
			return (GetIncludeBorder() ? xfRecord : GetParentRecord()).RightBorderStyle;
		}
		set
		{
			if (GetRightBorderLineStyle() == value)
			{
				return;
			}
			SetIncludeBorder(true);
			xfRecord.PrepareBorders(workbook);
			xfRecord.RightBorderStyle = value;
			GetRightBorderColor().NotifyChanged();
			MarkUnsaved();
		}
	}

	LineStyleType IInternalAddtionalFormat.TopBorderLineStyle
	{
		get
		{
			return (GetIncludeBorder() ? xfRecord : GetParentRecord()).TopBorderStyle;
		}
		set
		{
			if (GetTopBorderLineStyle() == value)
			{
				return;
			}
			SetIncludeBorder(true);
			xfRecord.PrepareBorders(workbook);
			xfRecord.TopBorderStyle = value;
			GetTopBorderColor().NotifyChanged();
			MarkUnsaved();
		}
	}

	LineStyleType IInternalAddtionalFormat.BottomBorderLineStyle
	{
		get
		{
			return (GetIncludeBorder() ? xfRecord : GetParentRecord()).BottomBorderStyle;
		}
		set
		{
			if (GetBottomBorderLineStyle() == value)
			{
				return;
			}
			SetIncludeBorder(true);
			xfRecord.PrepareBorders(workbook);
			xfRecord.BottomBorderStyle = value;
			GetBottomBorderColor().NotifyChanged();
			MarkUnsaved();
		}
	}

	LineStyleType IInternalAddtionalFormat.DiagonalUpBorderLineStyle
	{
		get
		{
			return (LineStyleType)(GetIncludeBorder() ? xfRecord : GetParentRecord()).DiagonalLineStyle;
		}
		set
		{
			if (GetDiagonalUpBorderLineStyle() != value)
			{
				SetIncludeBorder(true);
				xfRecord.DiagonalLineStyle = (ushort)value;
				GetDiagonalBorderColor().NotifyChanged();
				MarkUnsaved();
			}
			if (!xfRecord.DiagonalUpVisible)
			{
				SetIncludeBorder(true);
				xfRecord.DiagonalUpVisible = true;
				MarkUnsaved();
			}
		}
	}

	LineStyleType IInternalAddtionalFormat.DiagonalDownBorderLineStyle
	{
		get
		{
			return (LineStyleType)(GetIncludeBorder() ? xfRecord : GetParentRecord()).DiagonalLineStyle;
		}
		set
		{
			if (GetDiagonalDownBorderLineStyle() != value)
			{
				SetIncludeBorder(true);
				xfRecord.DiagonalLineStyle = (ushort)value;
				GetDiagonalBorderColor().NotifyChanged();
				MarkUnsaved();
			}
			if (!xfRecord.DiagonalDownVisible)
			{
				SetIncludeBorder(true);
				xfRecord.DiagonalDownVisible = true;
				MarkUnsaved();
			}
		}
	}

	bool IInternalAddtionalFormat.DiagonalUpVisible
	{
		get
		{
			return (GetIncludeBorder() ? xfRecord : GetParentRecord()).DiagonalUpVisible;
		}
		set
		{
			if (GetDiagonalUpVisible() == value)
			{
				return;
			}
			SetIncludeBorder(true);
			xfRecord.DiagonalUpVisible = value;
			MarkUnsaved();
		}
	}

	bool IInternalAddtionalFormat.DiagonalDownVisible
	{
		get
		{
			return (GetIncludeBorder() ? xfRecord : GetParentRecord()).DiagonalDownVisible;
		}
		set
		{
			if (GetDiagonalDownVisible() == value)
			{
				return;
			}
			SetIncludeBorder(true);
			xfRecord.DiagonalDownVisible = value;
			MarkUnsaved();
		}
	}

	public bool IsCustomXf()
	{
		return GetMaxXfIndex() != workbook.MaxXFCount;
	}

	public bool HasAutomaticColor()
	{
		return GetKnownColor() == AutomaticColor;
	}

	public bool HasBlackCustomColor()
	{
		return GetPatternKnownColor() == ExcelColors.BlackCustom;
	}

	private XfRecord GetParentRecord()
	{
		if (!IsCustomXf())
		{
			return xfRecord;
		}
		return ((XlsExtendedFormat)workbook.GetExtFormat(GetMaxXfIndex())).GetRecord();
	}

	private XlsExtendedFormat GetParentFormat()
	{
		if (!IsCustomXf())
		{
			return this;
		}
		return (XlsExtendedFormat)workbook.GetExtFormat(GetMaxXfIndex());
	}

	protected OColor GetForeOColor()
	{
		return foreOColor;
	}

	protected OColor GetPatternOColor()
	{
		return patternOColor;
	}

	protected OColor GetTopBorderOColor()
	{
		return topBorderOColor;
	}

	protected OColor GetBottomBorderOColor()
	{
		return bottomBorderOColor;
	}

	protected OColor GetLeftBorderOColor()
	{
		return leftBorderOColor;
	}

	protected OColor GetRightBorderOColor()
	{
		return rightBorderOColor;
	}

	protected OColor GetDiagonalBorderOColor()
	{
		return diagonalBorderOColor;
	}

	internal void MarkUnsaved()
	{
		workbook.Saved = false;
	}

	public void CopyFrom(XlsExtendedFormat format)
	{
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 0));
		}
		format.workbook = workbook;
		xfRecord.CopyFrom(format.xfRecord);
	}

// called by nothing built (ApplyStyle(XlsExtendedFormat) -> CopyXf -> CloneOrSelf); the workbook's XF list holds ExtendedFormat2, not this rendering
#if MELLARIO_XLSEXTFORMAT_APPLYSTYLE_UNUSED
	public XlsExtendedFormat CopyXf()
	{
		return CloneOrSelf(true);
	}

	internal XlsExtendedFormat CloneOrSelf(bool register)
	{
		XlsExtendedFormat format = this;
		if (format.GetRecord().XfType != XfRecord.TXFType.XF_CELL)
		{
			return format;
		}
		format = workbook.a((IExtendedFormat)format);
		format.GetRecord().XfType = XfRecord.TXFType.XF_STYLE;
		format.SetDataIndex(GetInternalIndex());
		if (register)
		{
			format = workbook.a(format);
		}
		return format;
	}

	internal XlsExtendedFormat ApplyStyle(XlsExtendedFormat style)
	{
		XfRecord.TXFType xfType = GetRecord().XfType;
		XlsExtendedFormat result = CopyXf();
		if (xfType != XfRecord.TXFType.XF_CELL)
		{
			return result;
		}
		XlsExtendedFormat format = (XlsExtendedFormat)result.CloneObject();
		bool changed = false;
		if (!GetIncludeAlignment())
		{
			CopyAlignment(style, format, false);
			format.SetIncludeAlignment(true);
			changed = true;
		}
		if (!GetIncludeBorder())
		{
			CopyBorder(style, format, false);
			format.SetIncludeBorder(true);
			changed = true;
		}
		if (!GetIncludeFont())
		{
			CopyFont(style, format, false);
			format.SetIncludeFont(true);
			changed = true;
		}
		if (!GetIncludeNumberFormat())
		{
			CopyNumberFormat(style, format, false);
			format.SetIncludeNumberFormat(true);
			changed = true;
		}
		if (!GetIncludePatterns())
		{
			CopyPattern(style, format, false);
			format.SetIncludePatterns(true);
			changed = true;
		}
		if (!GetIncludeProtection())
		{
			CopyProtection(style, format, false);
			format.SetIncludeProtection(true);
			changed = true;
		}
		if (changed)
		{
			result = workbook.InnerExtFormats.Intern(format);
		}
		return result;
	}
#endif

	internal void SyncRecordFields()
	{
		XfRecord parentRecord = GetParentRecord();
		if (!GetIncludeAlignment())
		{
			xfRecord.CopyAlignmentFrom(parentRecord);
		}
		if (!GetIncludeBorder())
		{
			CopyBorderFrom(GetParentFormat());
		}
		if (!GetIncludeFont())
		{
			xfRecord.FontIndex = parentRecord.FontIndex;
		}
		if (!GetIncludeNumberFormat())
		{
			xfRecord.FormatIndex = parentRecord.FormatIndex;
		}
		if (!GetIncludePatterns())
		{
			CopyPatternFrom(GetParentFormat());
		}
		if (!GetIncludeProtection())
		{
			xfRecord.CopyProtectionFrom(parentRecord);
		}
	}

	private void CopyBorderFrom(XlsExtendedFormat format)
	{
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 12));
		}
		xfRecord.CopyBordersFrom(format.xfRecord);
		topBorderOColor.CopyFrom(format.topBorderOColor, false);
		bottomBorderOColor.CopyFrom(format.bottomBorderOColor, false);
		leftBorderOColor.CopyFrom(format.leftBorderOColor, false);
		rightBorderOColor.CopyFrom(format.rightBorderOColor, false);
		diagonalBorderOColor.CopyFrom(format.diagonalBorderOColor, false);
	}

	private void CopyPatternFrom(XlsExtendedFormat format)
	{
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 18));
		}
		xfRecord.CopyPatternsFrom(format.xfRecord);
		if (foreOColor == null && workbook.Loading)
		{
			return;
		}
		foreOColor.CopyFrom(format.foreOColor, false);
		patternOColor.CopyFrom(format.patternOColor, false);
	}

	public void BeginUpdate()
	{
	}

	public void EndUpdate()
	{
	}

	internal XlsExtendedFormat(IApplicationContext application, object parent)
		: base(application, parent)
	{
		BoldWeight = 700;
		NormalWeight = 400;
		InitWorkbook();
		xfRecord = (XfRecord)RecordFactory.CreateRecord(TBIFFRecord.ExtendedFormat);
		AssignRecord(xfRecord);
	}

	private XlsExtendedFormat(IApplicationContext application, object parent, IRecordReader reader)
		: this(application, parent)
	{
		ReadFrom(reader);
	}

	internal XlsExtendedFormat(IApplicationContext application, object parent, BiffRecordRaw[] records, int index)
		: this(application, parent)
	{
		ReadRecordAt(records, index);
	}

	internal XlsExtendedFormat(IApplicationContext application, object parent, List<BiffRecordRaw> records, int index)
		: this(application, parent)
	{
		ReadRecordAt(records, index);
	}

	internal XlsExtendedFormat(IApplicationContext application, object parent, XfRecord record)
		: this(application, parent, record, true)
	{
	}

	internal XlsExtendedFormat(IApplicationContext application, object parent, XfRecord record, bool initColors)
		: base(application, parent)
	{
		BoldWeight = 700;
		NormalWeight = 400;
		InitWorkbook();
		AssignRecordCore(record, initColors);
	}

	private void InitWorkbook()
	{
		int num = 16;
		workbook = FindParent(typeof(XlsWorkbook)) as XlsWorkbook;
		if (workbook == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, num));
		}
	}

	internal void ReadFrom(IRecordReader reader)
	{
	}

	internal void ReadRecordAt(IList<BiffRecordRaw> records, int index)
	{
		if (records == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 17));
		}
		if (index < 0 || index > records.Count - 1)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(string.Empty, 17), RecordTableEnumerator.b(string.Empty, 17));
		}
		AssignRecord((XfRecord)records[index]);
	}

	internal void AssignRecord(XfRecord record)
	{
		AssignRecordCore(record, true);
	}

	[CLSCompliant(false)]
	protected void AssignRecordCore(XfRecord record, bool initColors)
	{
		xfRecord = record;
		if (xfRecord.FontIndex > workbook.InnerFonts.Count)
		{
			throw new ApplicationException(RecordTableEnumerator.b(string.Empty, 3));
		}
		SetInternalIndex((ushort)workbook.InnerExtFormats.Count);
		if (initColors || !workbook.Loading || workbook.Version != ExcelVersion.Version97to2003 || GetIncludePatterns() || !IsCustomXf())
		{
			CreateColorObjects();
		}
	}

	internal void UpdateColorState()
	{
		XlsExtendedFormat parentFormat = GetParentFormat();
		if (workbook.Version != ExcelVersion.Version97to2003 || GetIncludePatterns() || !IsCustomXf())
		{
			return;
		}
		if ((ushort)parentFormat.GetBackColorIndex() != xfRecord.ForegroundColorIndex || (ushort)parentFormat.GetForeColorIndex() != xfRecord.BackgroundColorIndex)
		{
			ushort patternColor = xfRecord.BackgroundColorIndex;
			ushort backColor = xfRecord.ForegroundColorIndex;
			SetIncludePatterns(true);
			xfRecord.BackgroundColorIndex = patternColor;
			xfRecord.ForegroundColorIndex = backColor;
		}
		CreateColorObjects();
	}

	protected void CreateColorObjects()
	{
		foreOColor = new OColor((ExcelColors)xfRecord.ForegroundColorIndex);
		foreOColor.AfterChange += new OColor.ColorChangeHandler(OnForeColorChanged);
		patternOColor = new OColor((ExcelColors)xfRecord.BackgroundColorIndex);
		patternOColor.AfterChange += new OColor.ColorChangeHandler(OnPatternColorChanged);
		topBorderOColor = new OColor((ExcelColors)xfRecord.TopBorderColorIndex);
		topBorderOColor.AfterChange += new OColor.ColorChangeHandler(OnTopBorderColorChanged);
		bottomBorderOColor = new OColor((ExcelColors)xfRecord.BottomBorderColorIndex);
		bottomBorderOColor.AfterChange += new OColor.ColorChangeHandler(OnBottomBorderColorChanged);
		leftBorderOColor = new OColor((ExcelColors)xfRecord.LeftBorderColorIndex);
		leftBorderOColor.AfterChange += new OColor.ColorChangeHandler(OnLeftBorderColorChanged);
		rightBorderOColor = new OColor((ExcelColors)xfRecord.RightBorderColorIndex);
		rightBorderOColor.AfterChange += new OColor.ColorChangeHandler(OnRightBorderColorChanged);
		diagonalBorderOColor = new OColor((ExcelColors)xfRecord.DiagonalBorderColorIndex);
		diagonalBorderOColor.AfterChange += new OColor.ColorChangeHandler(OnDiagonalBorderColorChanged);
	}

	private void OnForeColorChanged()
	{
		xfRecord.ForegroundColorIndex = (ushort)foreOColor.ResolveKnownColor(workbook);
	}

	private void OnPatternColorChanged()
	{
		xfRecord.BackgroundColorIndex = (ushort)patternOColor.ResolveKnownColor(workbook);
	}

	private void OnTopBorderColorChanged()
	{
		xfRecord.TopBorderColorIndex = (ushort)topBorderOColor.ResolveKnownColor(workbook);
	}

	private void OnBottomBorderColorChanged()
	{
		xfRecord.BottomBorderColorIndex = (ushort)bottomBorderOColor.ResolveKnownColor(workbook);
	}

	private void OnLeftBorderColorChanged()
	{
		xfRecord.LeftBorderColorIndex = (ushort)leftBorderOColor.ResolveKnownColor(workbook);
	}

	private void OnRightBorderColorChanged()
	{
		xfRecord.RightBorderColorIndex = (ushort)rightBorderOColor.ResolveKnownColor(workbook);
	}

	private void OnDiagonalBorderColorChanged()
	{
		xfRecord.DiagonalBorderColorIndex = (ushort)diagonalBorderOColor.ResolveKnownColor(workbook);
	}

	public void AppendRecordTo(RecordArrayList records)
	{
		XfRecord record = (XfRecord)xfRecord.Clone();
		record.ForegroundColorIndex = (ushort)GetKnownColor();
		record.BackgroundColorIndex = (ushort)GetPatternKnownColor();
		ApplyRecordFields(record);
		records.Add(record);
	}

	protected void ApplyRecordFields(XfRecord record)
	{
		if (GetMaxXfIndex() != 0)
		{
			return;
		}
		XlsExtendedFormat defaultFormat = (XlsExtendedFormat)workbook.GetExtFormat(0);
		XfRecord defaultRecord = defaultFormat.xfRecord;
		if (!record.AlignmentUsed)
		{
			record.CopyAlignmentFrom(defaultRecord);
		}
		if (!record.BorderUsed)
		{
			record.CopyBordersFrom(defaultRecord);
		}
		if (!record.ProtectionUsed)
		{
			record.CopyProtectionFrom(defaultRecord);
		}
		if (!record.FontUsed)
		{
			record.FontIndex = defaultRecord.FontIndex;
		}
		if (!record.NumberFormatUsed)
		{
			record.FormatIndex = defaultRecord.FormatIndex;
		}
		if (!record.PatternsUsed)
		{
			record.CopyPatternsFrom(defaultRecord);
		}
	}

	public int CompareTo(object obj)
	{
		int num = 4;
		if (!(obj is XlsExtendedFormat))
		{
			throw new ArgumentException(RecordTableEnumerator.b(string.Empty, num), RecordTableEnumerator.b(string.Empty, num));
		}
		XlsExtendedFormat format = (XlsExtendedFormat)obj;
		return CompareData(format);
	}

	public int CompareData(XlsExtendedFormat format)
	{
		ApplyRecordFields(xfRecord);
		format.ApplyRecordFields(format.xfRecord);
		byte[] data = xfRecord.Data;
		byte[] otherData = format.xfRecord.Data;
		int count = Math.Min(data.Length, otherData.Length);
		for (int i = 0; i < count; i++)
		{
			int result = data[i].CompareTo(otherData[i]);
			if (result != 0)
			{
				return result;
			}
		}
		return data.Length - otherData.Length;
	}

	public int CompareFormat(XlsExtendedFormat format)
	{
		int result;
		if (gradientFill != null)
		{
			result = gradientFill.CompareTo(format.GetFillGradient());
		}
		else
		{
			result = ((format.GetFillGradient() == null) ? 0 : 1);
		}
		if (result != 0)
		{
			return 1;
		}
		if (foreOColor == format.foreOColor && patternOColor == format.patternOColor)
		{
			return (xfRecord.CompareTo(format.xfRecord) == 0) ? 0 : 1;
		}
		return 1;
	}

	public override int GetHashCode()
	{
		if (gradientFill == null)
		{
			return xfRecord.GetHashCode();
		}
		return xfRecord.GetHashCode() ^ gradientFill.GetHashCode();
	}

	public override bool Equals(object obj)
	{
		XlsExtendedFormat format = obj as XlsExtendedFormat;
		if (format == null)
		{
			return false;
		}
		return CompareFormat(format) == 0;
	}

	public static void CopyFormatting(XlsExtendedFormat source, XlsExtendedFormat target, bool clearSource)
	{
		CopyAlignment(source, target, clearSource);
		CopyBorder(source, target, clearSource);
		CopyFont(source, target, clearSource);
		CopyNumberFormat(source, target, clearSource);
		CopyPattern(source, target, clearSource);
		CopyProtection(source, target, clearSource);
	}

	private static void CopyAlignment(XlsExtendedFormat source, XlsExtendedFormat target, bool clearSource)
	{
		target.SetVerticalAlignment(source.GetVerticalAlignment());
		target.SetHorizontalAlignment(source.GetHorizontalAlignment());
		target.SetWrapText(source.GetWrapText());
		target.SetIndentLevel(source.GetIndentLevel());
		target.SetRotation(source.GetRotation());
		target.SetReadingOrder(source.GetReadingOrder());
		if (clearSource)
		{
			source.SetIncludeAlignment(false);
		}
	}

	private static void CopyBorder(XlsExtendedFormat source, XlsExtendedFormat target, bool clearSource)
	{
		target.GetRecord().BottomBorderStyle = source.GetRecord().BottomBorderStyle;
		target.GetRecord().LeftBorderStyle = source.GetRecord().LeftBorderStyle;
		target.GetRecord().RightBorderStyle = source.GetRecord().RightBorderStyle;
		target.GetRecord().TopBorderStyle = source.GetRecord().TopBorderStyle;
		target.GetRecord().DiagonalUpVisible = source.GetRecord().DiagonalUpVisible;
		target.GetRecord().DiagonalDownVisible = source.GetRecord().DiagonalDownVisible;
		target.GetRecord().DiagonalLineStyle = source.GetRecord().DiagonalLineStyle;
		target.GetTopBorderColor().CopyFrom(source.GetTopBorderColor(), true);
		target.GetBottomBorderColor().CopyFrom(source.GetBottomBorderColor(), true);
		target.GetLeftBorderColor().CopyFrom(source.GetLeftBorderColor(), true);
		target.GetRightBorderColor().CopyFrom(source.GetRightBorderColor(), true);
		target.GetDiagonalBorderColor().CopyFrom(source.GetDiagonalBorderColor(), true);
		if (clearSource)
		{
			source.SetIncludeBorder(false);
		}
	}

	private static void CopyFont(XlsExtendedFormat source, XlsExtendedFormat target, bool clearSource)
	{
		target.SetXfIndex(source.GetXfIndex());
		if (clearSource)
		{
			source.SetIncludeFont(false);
		}
	}

	private static void CopyNumberFormat(XlsExtendedFormat source, XlsExtendedFormat target, bool clearSource)
	{
		target.SetNumberFormatLocal(source.GetNumberFormatLocal());
		if (clearSource)
		{
			source.SetIncludeNumberFormat(false);
		}
	}

	private static void CopyPattern(XlsExtendedFormat source, XlsExtendedFormat target, bool clearSource)
	{
		target.EffectiveForeOColor().CopyFrom(source.EffectiveForeOColor(), true);
		target.EffectivePatternOColor().CopyFrom(source.EffectivePatternOColor(), true);
		target.SetFillPattern(source.GetFillPattern());
		if (clearSource)
		{
			source.SetIncludePatterns(false);
		}
	}

	private static void CopyProtection(XlsExtendedFormat source, XlsExtendedFormat target, bool clearSource)
	{
		target.SetFormulaHidden(source.GetFormulaHidden());
		target.SetLocked(source.GetLocked());
		if (clearSource)
		{
			source.SetIncludeProtection(false);
		}
	}

	protected void CopyAllOColors(XlsExtendedFormat format)
	{
		foreOColor.CopyFrom(format.foreOColor, false);
		patternOColor.CopyFrom(format.patternOColor, false);
		topBorderOColor.CopyFrom(format.topBorderOColor, false);
		bottomBorderOColor.CopyFrom(format.bottomBorderOColor, false);
		leftBorderOColor.CopyFrom(format.leftBorderOColor, false);
		rightBorderOColor.CopyFrom(format.rightBorderOColor, false);
		diagonalBorderOColor.CopyFrom(format.diagonalBorderOColor, false);
	}

	public object CloneObject()
	{
		return CloneInternal(this);
	}

	public XlsExtendedFormat CloneInternal(object parent)
	{
		XlsExtendedFormat clone = MemberwiseClone() as XlsExtendedFormat;
		clone.xfRecord = xfRecord.Clone() as XfRecord;
		clone.SetInternalIndex(65535);
		if (parent != clone.Parent)
		{
			clone.SetParent(parent);
			clone.InitWorkbook();
		}
		if (clone.gradientFill != null)
		{
			clone.gradientFill = gradientFill.Clone(clone);
		}
		if (GetMaxXfIndex() == workbook.MaxXFCount)
		{
			clone.SetDataIndex(clone.workbook.MaxXFCount);
		}
		clone.CreateColorObjects();
		clone.foreOColor.CopyFrom(foreOColor, false);
		clone.patternOColor.CopyFrom(patternOColor, false);
		clone.topBorderOColor.CopyFrom(topBorderOColor, false);
		clone.bottomBorderOColor.CopyFrom(bottomBorderOColor, false);
		clone.leftBorderOColor.CopyFrom(leftBorderOColor, false);
		clone.rightBorderOColor.CopyFrom(rightBorderOColor, false);
		clone.diagonalBorderOColor.CopyFrom(diagonalBorderOColor, false);
		return clone;
	}

	object ICloneParent.Clone(object parent)
	{
		return CloneInternal(parent);
	}

	public void ReleaseResources()
	{
		xfRecord = null;
		foreOColor = null;
		patternOColor = null;
		topBorderOColor = null;
		bottomBorderOColor = null;
		leftBorderOColor = null;
		rightBorderOColor = null;
		diagonalBorderOColor = null;
		Dispose();
	}

	void IDisposable.Dispose()
	{
		GC.SuppressFinalize(this);
	}
}
