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
			return GetParentRecord().ab();
		}
		return xfRecord.ab();
	}

	public void SetXfIndex(int index)
	{
		if (GetXfIndex() == index)
		{
			return;
		}
		SetIncludeFont(true);
		xfRecord.i((ushort)index);
		MarkUnsaved();
	}

	int IExtendedFormat.NumberFormatIndex
	{
		get
		{
			if (!GetIncludeNumberFormat())
			{
				return GetParentRecord().b();
			}
			return xfRecord.b();
		}
		set
		{
			if (!workbook.InnerFormats.a(value))
			{
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(string.Empty, 7));
			}
			if (GetNumberFormatIndex() != value)
			{
				SetIncludeNumberFormat(true);
				xfRecord.h((ushort)value);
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
				return (ExcelPatternType)GetParentRecord().al();
			}
			return (ExcelPatternType)xfRecord.al();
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
			xfRecord.l((ushort)value);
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
			return record.j();
		}
		set
		{
			if (GetHorizontalAlignment() == value)
			{
				return;
			}
			SetIncludeAlignment(true);
			xfRecord.a(value);
			MarkUnsaved();
		}
	}

	int IExtendedFormat.IndentLevel
	{
		get
		{
			return xfRecord.p();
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
			xfRecord.a((byte)value);
			if (value != 0)
			{
				xfRecord.a((ushort)0);
			}
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.FormulaHidden
	{
		get
		{
			return xfRecord.d();
		}
		set
		{
			xfRecord.c(value);
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.Locked
	{
		get
		{
			return xfRecord.ad();
		}
		set
		{
			if (GetLocked() == value)
			{
				return;
			}
			SetIncludeProtection(true);
			xfRecord.o(value);
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.JustifyLast
	{
		get
		{
			return xfRecord.af();
		}
		set
		{
			xfRecord.e(value);
			MarkUnsaved();
		}
	}

	string IExtendedFormat.NumberFormat
	{
		set
		{
			SetNumberFormatIndex((ushort)workbook.InnerFormats.j(value));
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
			return xfRecord.i();
		}
		set
		{
			if (value == GetShrinkToFit())
			{
				return;
			}
			SetIncludeAlignment(true);
			xfRecord.m(value);
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.WrapText
	{
		get
		{
			return xfRecord.ak();
		}
		set
		{
			if (GetWrapText() == value)
			{
				return;
			}
			SetIncludeAlignment(true);
			xfRecord.i(value);
			MarkUnsaved();
		}
	}

	VerticalAlignType IExtendedFormat.VerticalAlignment
	{
		get
		{
			XfRecord record = (GetIncludeAlignment() ? xfRecord : GetParentRecord());
			return record.ag();
		}
		set
		{
			if (GetVerticalAlignment() == value)
			{
				return;
			}
			SetIncludeAlignment(true);
			xfRecord.a(value);
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludeAlignment
	{
		get
		{
			bool val = xfRecord.f();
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
				xfRecord.n(!value);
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
				xfRecord.e(parentRecord);
			}
			xfRecord.n(value);
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludeBorder
	{
		get
		{
			bool val = xfRecord.aj();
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
				xfRecord.g(!value);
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
			xfRecord.g(value);
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludeFont
	{
		get
		{
			bool val = xfRecord.c();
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
				xfRecord.d(!value);
				MarkUnsaved();
				return;
			}
			if (GetIncludeFont() == value)
			{
				return;
			}
			if (value && !workbook.Loading)
			{
				xfRecord.i(GetParentRecord().ab());
			}
			xfRecord.d(value);
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludeNumberFormat
	{
		get
		{
			bool val = xfRecord.v();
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
				xfRecord.b(!value);
				MarkUnsaved();
				return;
			}
			if (GetIncludeNumberFormat() == value)
			{
				return;
			}
			if (value && !workbook.Loading)
			{
				xfRecord.h(GetParentRecord().b());
			}
			xfRecord.b(value);
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludePatterns
	{
		get
		{
			bool val = xfRecord.g();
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
				xfRecord.l(!value);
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
			xfRecord.l(value);
			MarkUnsaved();
		}
	}

	bool IExtendedFormat.IncludeProtection
	{
		get
		{
			bool val = xfRecord.w();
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
				xfRecord.f(!value);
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
				xfRecord.f(parentRecord);
			}
			xfRecord.f(value);
			MarkUnsaved();
		}
	}

	IFont IExtendedFormat.Font => workbook.InnerFonts[GetXfIndex()];

	IBorders IExtendedFormat.Borders => new XlsBordersCollection(base.ReservedHandle, workbook, this);

	bool IExtendedFormat.IsFirstSymbolApostrophe
	{
		get
		{
			return xfRecord.ap();
		}
		set
		{
			xfRecord.h(value);
			MarkUnsaved();
		}
	}

	ExcelColors IExtendedFormat.PatternKnownColor
	{
		get
		{
			return EffectivePatternOColor().c(workbook);
		}
		set
		{
			if (value == GetPatternKnownColor())
			{
				return;
			}
			SetIncludePatterns(true);
			EffectivePatternOColor().SetKnownColor(value);
			xfRecord.l((ushort)(xfRecord.al() | 1));
			MarkUnsaved();
		}
	}

	Color IExtendedFormat.PatternColor
	{
		get
		{
			return EffectivePatternOColor().b((IWorkbook)workbook);
		}
		set
		{
			SetIncludePatterns(true);
			EffectivePatternOColor().a(value, (IWorkbook)workbook);
			if (xfRecord.al() == 0)
			{
				xfRecord.l((ushort)(xfRecord.al() | 1));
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
			return EffectiveForeOColor().c(workbook);
		}
		set
		{
			if (value == GetKnownColor())
			{
				return;
			}
			SetIncludePatterns(true);
			EffectiveForeOColor().a(value, true, workbook);
			if (xfRecord.al() == 0)
			{
				xfRecord.l((ushort)1);
			}
			MarkUnsaved();
		}
	}

	Color IExtendedFormat.Color
	{
		get
		{
			return EffectiveForeOColor().b((IWorkbook)workbook);
		}
		set
		{
			SetIncludePatterns(true);
			EffectiveForeOColor().a(value, (IWorkbook)workbook);
			if (xfRecord.al() == 0)
			{
				xfRecord.l((ushort)1);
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
			return (ReadingOrderType)xfRecord.ac();
		}
		set
		{
			xfRecord.k((ushort)value);
			MarkUnsaved();
		}
	}

	int IExtendedFormat.Rotation
	{
		get
		{
			return xfRecord.ah();
		}
		set
		{
			if (value == GetRotation())
			{
				return;
			}
			SetIncludeAlignment(true);
			xfRecord.a((ushort)value);
			if (value != 0)
			{
				xfRecord.a((byte)0);
			}
			MarkUnsaved();
		}
	}

	internal XfRecord.TXFType GetXfType()
	{
		return xfRecord.o();
	}

	internal void SetXfType(XfRecord.TXFType type)
	{
		xfRecord.a(type);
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
		return xfRecord.t();
	}

	internal void SetDataIndex(int index)
	{
		xfRecord.g((ushort)index);
	}

	XlsWorkbook IInternalAddtionalFormat.Workbook
	{
		get
		{
			return workbook;
		}
	}

	protected internal XfCollection GetExtFormats()
	{
		return workbook.InnerExtFormats;
	}

	OColor IInternalAddtionalFormat.BottomBorderColor => (GetIncludeBorder() ? this : GetParentFormat()).GetBottomBorderOColor();

	OColor IInternalAddtionalFormat.TopBorderColor => (GetIncludeBorder() ? this : GetParentFormat()).GetTopBorderOColor();

	OColor IInternalAddtionalFormat.LeftBorderColor => (GetIncludeBorder() ? this : GetParentFormat()).GetLeftBorderOColor();

	OColor IInternalAddtionalFormat.RightBorderColor => (GetIncludeBorder() ? this : GetParentFormat()).GetRightBorderOColor();

	OColor IInternalAddtionalFormat.DiagonalBorderColor => (GetIncludeBorder() ? this : GetParentFormat()).GetDiagonalBorderOColor();

	LineStyleType IInternalAddtionalFormat.LeftBorderLineStyle
	{
		get
		{
			return (GetIncludeBorder() ? xfRecord : GetParentRecord()).h();
		}
		set
		{
			if (GetLeftBorderLineStyle() == value)
			{
				return;
			}
			SetIncludeBorder(true);
			xfRecord.a(workbook);
			xfRecord.d(value);
			GetLeftBorderColor().b();
			MarkUnsaved();
		}
	}

	LineStyleType IInternalAddtionalFormat.RightBorderLineStyle
	{
		get
		{
			return (GetIncludeBorder() ? xfRecord : GetParentRecord()).ar();
		}
		set
		{
			if (GetRightBorderLineStyle() == value)
			{
				return;
			}
			SetIncludeBorder(true);
			xfRecord.a(workbook);
			xfRecord.c(value);
			GetRightBorderColor().b();
			MarkUnsaved();
		}
	}

	LineStyleType IInternalAddtionalFormat.TopBorderLineStyle
	{
		get
		{
			return (GetIncludeBorder() ? xfRecord : GetParentRecord()).q();
		}
		set
		{
			if (GetTopBorderLineStyle() == value)
			{
				return;
			}
			SetIncludeBorder(true);
			xfRecord.a(workbook);
			xfRecord.b(value);
			GetTopBorderColor().b();
			MarkUnsaved();
		}
	}

	LineStyleType IInternalAddtionalFormat.BottomBorderLineStyle
	{
		get
		{
			return (GetIncludeBorder() ? xfRecord : GetParentRecord()).k();
		}
		set
		{
			if (GetBottomBorderLineStyle() == value)
			{
				return;
			}
			SetIncludeBorder(true);
			xfRecord.a(workbook);
			xfRecord.a(value);
			GetBottomBorderColor().b();
			MarkUnsaved();
		}
	}

	LineStyleType IInternalAddtionalFormat.DiagonalUpBorderLineStyle
	{
		get
		{
			return (LineStyleType)(GetIncludeBorder() ? xfRecord : GetParentRecord()).ai();
		}
		set
		{
			if (GetDiagonalUpBorderLineStyle() != value)
			{
				SetIncludeBorder(true);
				xfRecord.f((ushort)value);
				GetDiagonalBorderColor().b();
				MarkUnsaved();
			}
			if (!xfRecord.u())
			{
				SetIncludeBorder(true);
				xfRecord.j(true);
				MarkUnsaved();
			}
		}
	}

	LineStyleType IInternalAddtionalFormat.DiagonalDownBorderLineStyle
	{
		get
		{
			return (LineStyleType)(GetIncludeBorder() ? xfRecord : GetParentRecord()).ai();
		}
		set
		{
			if (GetDiagonalDownBorderLineStyle() != value)
			{
				SetIncludeBorder(true);
				xfRecord.f((ushort)value);
				GetDiagonalBorderColor().b();
				MarkUnsaved();
			}
			if (!xfRecord.y())
			{
				SetIncludeBorder(true);
				xfRecord.k(true);
				MarkUnsaved();
			}
		}
	}

	bool IInternalAddtionalFormat.DiagonalUpVisible
	{
		get
		{
			return (GetIncludeBorder() ? xfRecord : GetParentRecord()).u();
		}
		set
		{
			if (GetDiagonalUpVisible() == value)
			{
				return;
			}
			SetIncludeBorder(true);
			xfRecord.j(value);
			MarkUnsaved();
		}
	}

	bool IInternalAddtionalFormat.DiagonalDownVisible
	{
		get
		{
			return (GetIncludeBorder() ? xfRecord : GetParentRecord()).y();
		}
		set
		{
			if (GetDiagonalDownVisible() == value)
			{
				return;
			}
			SetIncludeBorder(true);
			xfRecord.k(value);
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
		xfRecord.d(format.xfRecord);
	}

	public XlsExtendedFormat CopyXf()
	{
		return CloneOrSelf(true);
	}

	internal XlsExtendedFormat CloneOrSelf(bool register)
	{
		XlsExtendedFormat format = this;
		if (format.GetRecord().o() != XfRecord.TXFType.XF_CELL)
		{
			return format;
		}
		format = workbook.a((IExtendedFormat)format);
		format.GetRecord().a(XfRecord.TXFType.XF_STYLE);
		format.SetDataIndex(GetInternalIndex());
		if (register)
		{
			format = workbook.a(format);
		}
		return format;
	}

	internal XlsExtendedFormat ApplyStyle(XlsExtendedFormat style)
	{
		XfRecord.TXFType xfType = GetRecord().o();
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

	internal void SyncRecordFields()
	{
		XfRecord parentRecord = GetParentRecord();
		if (!GetIncludeAlignment())
		{
			xfRecord.e(parentRecord);
		}
		if (!GetIncludeBorder())
		{
			CopyBorderFrom(GetParentFormat());
		}
		if (!GetIncludeFont())
		{
			xfRecord.i(parentRecord.ab());
		}
		if (!GetIncludeNumberFormat())
		{
			xfRecord.h(parentRecord.b());
		}
		if (!GetIncludePatterns())
		{
			CopyPatternFrom(GetParentFormat());
		}
		if (!GetIncludeProtection())
		{
			xfRecord.f(parentRecord);
		}
	}

	private void CopyBorderFrom(XlsExtendedFormat format)
	{
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 12));
		}
		xfRecord.b(format.xfRecord);
		topBorderOColor.a(format.topBorderOColor, false);
		bottomBorderOColor.a(format.bottomBorderOColor, false);
		leftBorderOColor.a(format.leftBorderOColor, false);
		rightBorderOColor.a(format.rightBorderOColor, false);
		diagonalBorderOColor.a(format.diagonalBorderOColor, false);
	}

	private void CopyPatternFrom(XlsExtendedFormat format)
	{
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b(string.Empty, 18));
		}
		xfRecord.c(format.xfRecord);
		if (foreOColor == null && workbook.Loading)
		{
			return;
		}
		foreOColor.a(format.foreOColor, false);
		patternOColor.a(format.patternOColor, false);
	}

	public void BeginUpdate()
	{
	}

	public void EndUpdate()
	{
	}

	internal XlsExtendedFormat(CollectionOwner application, object parent)
		: base(application, parent)
	{
		BoldWeight = 700;
		NormalWeight = 400;
		InitWorkbook();
		xfRecord = (XfRecord)RecordFactory.CreateRecord(TBIFFRecord.ExtendedFormat);
		AssignRecord(xfRecord);
	}

	private XlsExtendedFormat(CollectionOwner application, object parent, IRecordReader reader)
		: this(application, parent)
	{
		ReadFrom(reader);
	}

	internal XlsExtendedFormat(CollectionOwner application, object parent, BiffRecordRaw[] records, int index)
		: this(application, parent)
	{
		ReadRecordAt(records, index);
	}

	internal XlsExtendedFormat(CollectionOwner application, object parent, List<BiffRecordRaw> records, int index)
		: this(application, parent)
	{
		ReadRecordAt(records, index);
	}

	internal XlsExtendedFormat(CollectionOwner application, object parent, XfRecord record)
		: this(application, parent, record, true)
	{
	}

	internal XlsExtendedFormat(CollectionOwner application, object parent, XfRecord record, bool initColors)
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
		if (xfRecord.ab() > workbook.InnerFonts.Count)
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
		if ((ushort)parentFormat.GetBackColorIndex() != xfRecord.s() || (ushort)parentFormat.GetForeColorIndex() != xfRecord.aq())
		{
			ushort patternColor = xfRecord.aq();
			ushort backColor = xfRecord.s();
			SetIncludePatterns(true);
			xfRecord.j(patternColor);
			xfRecord.n(backColor);
		}
		CreateColorObjects();
	}

	protected void CreateColorObjects()
	{
		foreOColor = new OColor((ExcelColors)xfRecord.s());
		foreOColor.AfterChange += new OColor.iw(OnForeColorChanged);
		patternOColor = new OColor((ExcelColors)xfRecord.aq());
		patternOColor.AfterChange += new OColor.iw(OnPatternColorChanged);
		topBorderOColor = new OColor((ExcelColors)xfRecord.e());
		topBorderOColor.AfterChange += new OColor.iw(OnTopBorderColorChanged);
		bottomBorderOColor = new OColor((ExcelColors)xfRecord.am());
		bottomBorderOColor.AfterChange += new OColor.iw(OnBottomBorderColorChanged);
		leftBorderOColor = new OColor((ExcelColors)xfRecord.aa());
		leftBorderOColor.AfterChange += new OColor.iw(OnLeftBorderColorChanged);
		rightBorderOColor = new OColor((ExcelColors)xfRecord.an());
		rightBorderOColor.AfterChange += new OColor.iw(OnRightBorderColorChanged);
		diagonalBorderOColor = new OColor((ExcelColors)xfRecord.l());
		diagonalBorderOColor.AfterChange += new OColor.iw(OnDiagonalBorderColorChanged);
	}

	private void OnForeColorChanged()
	{
		xfRecord.n((ushort)foreOColor.c(workbook));
	}

	private void OnPatternColorChanged()
	{
		xfRecord.j((ushort)patternOColor.c(workbook));
	}

	private void OnTopBorderColorChanged()
	{
		xfRecord.e((ushort)topBorderOColor.c(workbook));
	}

	private void OnBottomBorderColorChanged()
	{
		xfRecord.c((ushort)bottomBorderOColor.c(workbook));
	}

	private void OnLeftBorderColorChanged()
	{
		xfRecord.d((ushort)leftBorderOColor.c(workbook));
	}

	private void OnRightBorderColorChanged()
	{
		xfRecord.m((ushort)rightBorderOColor.c(workbook));
	}

	private void OnDiagonalBorderColorChanged()
	{
		xfRecord.b((ushort)diagonalBorderOColor.c(workbook));
	}

	public void AppendRecordTo(RecordArrayList records)
	{
		XfRecord record = (XfRecord)xfRecord.Clone();
		record.n((ushort)GetKnownColor());
		record.j((ushort)GetPatternKnownColor());
		ApplyRecordFields(record);
		records.a((IRecordStorage)record);
	}

	protected void ApplyRecordFields(XfRecord record)
	{
		if (GetMaxXfIndex() != 0)
		{
			return;
		}
		XlsExtendedFormat defaultFormat = (XlsExtendedFormat)workbook.GetExtFormat(0);
		XfRecord defaultRecord = defaultFormat.xfRecord;
		if (!record.f())
		{
			record.e(defaultRecord);
		}
		if (!record.aj())
		{
			record.b(defaultRecord);
		}
		if (!record.w())
		{
			record.f(defaultRecord);
		}
		if (!record.c())
		{
			record.i(defaultRecord.ab());
		}
		if (!record.v())
		{
			record.h(defaultRecord.b());
		}
		if (!record.g())
		{
			record.c(defaultRecord);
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
			return (xfRecord.a(format.xfRecord) == 0) ? 0 : 1;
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
		target.GetRecord().a(source.GetRecord().k());
		target.GetRecord().d(source.GetRecord().h());
		target.GetRecord().c(source.GetRecord().ar());
		target.GetRecord().b(source.GetRecord().q());
		target.GetRecord().j(source.GetRecord().u());
		target.GetRecord().k(source.GetRecord().y());
		target.GetRecord().f(source.GetRecord().ai());
		target.GetTopBorderColor().a(source.GetTopBorderColor(), true);
		target.GetBottomBorderColor().a(source.GetBottomBorderColor(), true);
		target.GetLeftBorderColor().a(source.GetLeftBorderColor(), true);
		target.GetRightBorderColor().a(source.GetRightBorderColor(), true);
		target.GetDiagonalBorderColor().a(source.GetDiagonalBorderColor(), true);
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
		target.EffectiveForeOColor().a(source.EffectiveForeOColor(), true);
		target.EffectivePatternOColor().a(source.EffectivePatternOColor(), true);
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
		foreOColor.a(format.foreOColor, false);
		patternOColor.a(format.patternOColor, false);
		topBorderOColor.a(format.topBorderOColor, false);
		bottomBorderOColor.a(format.bottomBorderOColor, false);
		leftBorderOColor.a(format.leftBorderOColor, false);
		rightBorderOColor.a(format.rightBorderOColor, false);
		diagonalBorderOColor.a(format.diagonalBorderOColor, false);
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
		clone.foreOColor.a(foreOColor, false);
		clone.patternOColor.a(patternOColor, false);
		clone.topBorderOColor.a(topBorderOColor, false);
		clone.bottomBorderOColor.a(bottomBorderOColor, false);
		clone.leftBorderOColor.a(leftBorderOColor, false);
		clone.rightBorderOColor.a(rightBorderOColor, false);
		clone.diagonalBorderOColor.a(diagonalBorderOColor, false);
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
