/*
 * Holds the formatting and reference state of one object in a converted sheet. Each colour is
 * stored beside a boolean flag that is kept separately, and each has its own getter and setter.
 * The object also holds a collection of records that it reads, removes and copies through. The
 * full constructor fills the records from text and then applies the default border pattern, while
 * the short one leaves every flag at its default. CopyFrom gives each colour a new copy made by
 * the owner's document, and rebuilds the record collection shape by shape. ColumnRange2 is a
 * spinner-kind drawing object that keeps bounded values and can write its current value into a
 * linked cell.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetContext2
{
	/// <summary>
	/// Owner collection; CloneColor reaches the document through it to create new colour objects.
	/// </summary>
	private ElementCollection workbook;

	/// <summary>
	/// Record collection built with this context as its owner and used by ReadCells, WriteCells and
	/// CopyFrom.
	/// </summary>
	private RangeCollection3 records;

	internal ConverterMode mode;

	private AlignKind options;

	private bool isHidden;

	private bool isLocked = false;

	private CellsColor backgroundColor;

	private bool hasBackground = false;

	private CellsColor fontColor;

	private bool hasFontColor = false;

	private CellsColor borderColor;

	private bool hasBorder = false;

	private CellsColor patternColor;

	private bool hasPattern = false;

	private CellsColor gradientColor;

	private bool hasGradient = false;

	private CellsColor textColor;

	private CellsColor shadowColor;

	private bool hasShadow = false;

	private CellsColor lineColor;

	private bool hasLine = false;

	/// <summary>
	/// Stored unrounded; GetMargin rounds on read.
	/// </summary>
	private double margin = 0.75;

	private CellRangeReference rangeReference;

	private LookupOutcome layout;

	private double scale;

	private LookupOutcome defaultLayout;

	private double offset;

	internal SheetContext2(ElementCollection owner, ConverterMode converterMode, string text, bool append, RangeBounds bounds)
	{
		workbook = owner;
		mode = converterMode;
		// Font mode turns the font-colour flag on before the records are built; other modes leave
		// it false.
		if (converterMode == ConverterMode.Font)
		{
			hasFontColor = true;
		}
		records = new RangeCollection3(this, text, append, bounds);
		// Runs last, once every field and the record collection are set, so the border builder
		// works on a fully built context.
		SetViewMode(BorderPattern.Pattern0);
	}

	/// <summary>
	/// Leaves mode, flags and colours at their defaults and builds an empty record collection; Load
	/// can fill it later.
	/// </summary>
	internal SheetContext2(ElementCollection owner)
	{
		workbook = owner;
		records = new RangeCollection3(this);
	}

	public void Load(string text, bool append, RangeBounds bounds)
	{
		records.Populate(text, append, bounds);
	}

	internal ElementCollection Workbook()
	{
		return workbook;
	}

	public BorderPattern GetViewMode()
	{
		return CellBorderBuilder.ResolveBorderPattern(this);
	}

	public void SetViewMode(BorderPattern value)
	{
		CellBorderBuilder.ApplyBorderPattern(this, value);
	}

	public RangeCollection3 GetRecords()
	{
		return records;
	}

	public ConverterMode GetMode()
	{
		return mode;
	}

	public void SetMode(ConverterMode value)
	{
		mode = value;
	}

	public AlignKind GetOptions()
	{
		return options;
	}

	public void SetOptions(AlignKind value)
	{
		options = value;
	}

	public bool GetIsHidden()
	{
		return isHidden;
	}

	public void SetIsHidden(bool value)
	{
		isHidden = value;
	}

	public bool GetIsLocked()
	{
		return isLocked;
	}

	public void SetIsLocked(bool value)
	{
		isLocked = value;
	}

	public CellsColor GetBackgroundColor()
	{
		return backgroundColor;
	}

	/// <summary>
	/// A null argument is ignored, so a colour that has been set cannot be cleared this way; the
	/// other colour setters behave the same except SetLineColor.
	/// </summary>
	public void SetBackgroundColor(CellsColor value)
	{
		if (value != null)
		{
			backgroundColor = value;
		}
	}

	public bool GetHasBackground()
	{
		return hasBackground;
	}

	public void SetHasBackground(bool value)
	{
		hasBackground = value;
	}

	public CellsColor GetFontColor()
	{
		return fontColor;
	}

	public void SetFontColor(CellsColor value)
	{
		if (value != null)
		{
			fontColor = value;
		}
	}

	public bool GetHasFontColor()
	{
		return hasFontColor;
	}

	public void SetHasFontColor(bool value)
	{
		hasFontColor = value;
	}

	public CellsColor GetBorderColor()
	{
		return borderColor;
	}

	public void SetBorderColor(CellsColor value)
	{
		if (value != null)
		{
			borderColor = value;
		}
	}

	public bool GetHasBorder()
	{
		return hasBorder;
	}

	public void SetHasBorder(bool value)
	{
		hasBorder = value;
	}

	public CellsColor GetPatternColor()
	{
		return patternColor;
	}

	public void SetPatternColor(CellsColor value)
	{
		if (value != null)
		{
			patternColor = value;
		}
	}

	public bool GetHasPattern()
	{
		return hasPattern;
	}

	public void SetHasPattern(bool value)
	{
		hasPattern = value;
	}

	public CellsColor GetGradientColor()
	{
		return gradientColor;
	}

	public void SetGradientColor(CellsColor value)
	{
		if (value != null)
		{
			gradientColor = value;
		}
	}

	public bool GetHasGradient()
	{
		return hasGradient;
	}

	public void SetHasGradient(bool value)
	{
		hasGradient = value;
	}

	public CellsColor GetTextColor()
	{
		return textColor;
	}

	public void SetTextColor(CellsColor value)
	{
		if (value != null)
		{
			textColor = value;
		}
	}

	public CellsColor GetShadowColor()
	{
		return shadowColor;
	}

	public void SetShadowColor(CellsColor value)
	{
		if (value != null)
		{
			shadowColor = value;
		}
	}

	public bool GetHasShadow()
	{
		return hasShadow;
	}

	public void SetHasShadow(bool value)
	{
		hasShadow = value;
	}

	/// <summary>
	/// Rounds to two decimals, for example a stored 0.756 is returned as 0.76.
	/// </summary>
	public double GetMargin()
	{
		return Math.Round(margin, 2);
	}

	public void SetMargin(double value)
	{
		// Zero is accepted; only negative values are rejected.
		if (value < 0.0)
		{
			throw new CriteriaException(StatusCode.InvalidValue, RecordTableEnumerator.b("\u0003u\u0011", 10));
		}
		margin = value;
	}

	public CellsColor GetLineColor()
	{
		return lineColor;
	}

	public void SetLineColor(CellsColor value)
	{
		// Unlike the other colour setters, this one stores null too.
		lineColor = value;
	}

	public bool GetHasLine()
	{
		return hasLine;
	}

	public void SetHasLine(bool value)
	{
		hasLine = value;
	}

	internal CellRangeReference GetRangeDescriptor()
	{
		return rangeReference;
	}

	/// <summary>
	/// Returns null when no range is set; otherwise returns the formula text after
	/// StripFormulaPrefix.
	/// </summary>
	public string RangeText()
	{
		if (rangeReference == null)
		{
			return null;
		}
		return EnumTextConverter2.StripFormulaPrefix(rangeReference.FormulaText);
	}

	/// <summary>
	/// Null clears the range; any other string is parsed against the owner's worksheet and kept
	/// only if it passes the checks below.
	/// </summary>
	public void ApplyRange(string value)
	{
		if (value == null)
		{
			rangeReference = null;
			return;
		}
		Worksheet2 sheet = records.Owner.Workbook().GetOwner();
		CellRangeReference reference = new CellRangeReference(sheet);
		reference.ParseReference(value);
		reference.ApplyFormula();
		// The reference must cover a single column or a single row. With one column the two flags
		// must match, and with several columns the first and last rows must be equal and the row
		// and column range flags must match; anything else throws InvalidRange.
		if (reference.firstColumn == reference.lastColumn)
		{
			if (reference.isSingleCell != reference.isCopy)
			{
				throw new CriteriaException(StatusCode.InvalidRange, RecordTableEnumerator.b("\u0003u\u0011", 15));
			}
		}
		else if (reference.firstRow != reference.lastRow || reference.isRowRange != reference.isColumnRange)
		{
			throw new CriteriaException(StatusCode.InvalidRange, RecordTableEnumerator.b("\u0003u\u0011", 15));
		}
		// Assigned only after every check passes, so a rejected string leaves the earlier
		// reference in place.
		rangeReference = reference;
	}

	public LookupOutcome GetLayout()
	{
		return layout;
	}

	public void SetLayout(LookupOutcome value)
	{
		layout = value;
	}

	public double GetScale()
	{
		return scale;
	}

	public void SetScale(double value)
	{
		scale = value;
	}

	public LookupOutcome GetDefaultLayout()
	{
		return defaultLayout;
	}

	public void SetDefaultLayout(LookupOutcome value)
	{
		defaultLayout = value;
	}

	public double GetOffset()
	{
		return offset;
	}

	public void SetOffset(double value)
	{
		offset = value;
	}

	internal int ReadCells(Allocator allocator, int row, int column, bool flag)
	{
		return records.CountMatching(allocator, row, column, flag);
	}

	internal int WriteCells(Allocator allocator, int row, int column, bool flag)
	{
		return records.RemoveMatching(allocator, row, column, flag);
	}

	/// <summary>
	/// Colours are new objects from CloneColor, while the range reference and layouts are assigned
	/// directly from the other context.
	/// </summary>
	internal void CopyFrom(SheetContext2 other, PropertyBag bag)
	{
		isHidden = other.isHidden;
		patternColor = CloneColor(other.patternColor, bag);
		backgroundColor = CloneColor(other.backgroundColor, bag);
		lineColor = CloneColor(other.lineColor, bag);
		rangeReference = other.rangeReference;
		gradientColor = CloneColor(other.gradientColor, bag);
		margin = other.margin;
		fontColor = CloneColor(other.fontColor, bag);
		textColor = CloneColor(other.textColor, bag);
		borderColor = CloneColor(other.borderColor, bag);
		options = other.options;
		hasShadow = other.hasShadow;
		shadowColor = CloneColor(other.shadowColor, bag);
		hasBorder = other.hasBorder;
		isLocked = other.isLocked;
		hasLine = other.hasLine;
		hasPattern = other.hasPattern;
		hasBackground = other.hasBackground;
		hasGradient = other.hasGradient;
		hasFontColor = other.hasFontColor;
		mode = other.mode;
		scale = other.scale;
		layout = other.layout;
		offset = other.offset;
		defaultLayout = other.defaultLayout;
		// Each shape is created with this collection as its owner and added before its contents
		// are copied from the source.
		for (int i = 0; i < other.records.Count; i++)
		{
			DrawingShape source = other.records[i];
			DrawingShape shape = new DrawingShape(records);
			records.Add(shape);
			shape.CopyFrom(source, bag);
		}
	}

	/// <summary>
	/// Null stays null; otherwise a new colour is created through the owner's document and filled
	/// from the source with the given bag.
	/// </summary>
	private CellsColor CloneColor(CellsColor color, PropertyBag bag)
	{
		if (color == null)
		{
			return null;
		}
		CellsColor copy = workbook.GetOwner().Document().adbf();
		copy.CopyColorFrom(color, bag);
		return copy;
	}
}

internal class ColumnRange2 : DrawingObject
{
	private ushort current = 0;

	private ushort minimum;

	private ushort maximum;

	private ushort step;

	private ushort defaultValue;

	private bool isEnabled;

	/// <summary>
	/// Defaults: current 0, range 0 to 30000, step 1, default value 10, enabled.
	/// </summary>
	internal ColumnRange2(ShapeCollection sheet)
		: base(sheet, ShapeKind.Spinner, sheet)
	{
		current = 0;
		minimum = 0;
		maximum = 30000;
		step = 1;
		defaultValue = 10;
		isEnabled = true;
	}

	public int Current()
	{
		return current;
	}

	/// <summary>
	/// Validate throws for values outside 0 to 30000, and the value is then clamped to the minimum
	/// and maximum. For example, with maximum 100, a call with 150 stores 100.
	/// </summary>
	public void SetCurrent(int value)
	{
		Validate(value);
		if (value < minimum)
		{
			current = minimum;
		}
		else if (value > maximum)
		{
			current = maximum;
		}
		else
		{
			current = (ushort)value;
		}
		// With no image data, only the stored value changes.
		if (GetImageData2() == null)
		{
			return;
		}
		byte[] data = GetImageData2();
		bool isValid = false;
		// Parses the image data into cell bounds; if the parse is not valid, no cell is written.
		RangeBounds bounds = FormulaReaderDispatcher.DispatchParsed(GetColumnInfo(), data, 0, 0, 0, out isValid);
		if (!isValid)
		{
			return;
		}
		if (value < 0)
		{
			GetSheetLayout().Context().GetCellFlagged(bounds.FirstX, bounds.FirstY, false).ParseAndSetText(null);
			return;
		}
		// Writes current plus one into the cell at the first corner of the bounds, so a stored
		// value of 100 puts 101 in the cell.
		GetSheetLayout().Context().GetCellFlagged(bounds.FirstX, bounds.FirstY, false).SetInteger(current + 1);
	}

	/// <summary>
	/// Skips validation and clamping. The ushort cast wraps values outside 0 to 65535, so 70000
	/// becomes 4464.
	/// </summary>
	internal void ForceCurrent(int value)
	{
		current = (ushort)value;
	}

	public int Minimum()
	{
		return minimum;
	}

	/// <summary>
	/// Throws if the new minimum is above the maximum, and raises current when it is below the new
	/// minimum.
	/// </summary>
	public void SetMinimum(int value)
	{
		Validate(value);
		if (value > maximum)
		{
			throw new ArgumentException(RecordTableEnumerator.b("\u0003u\u0011", 2));
		}
		minimum = (ushort)value;
		if (current < value)
		{
			current = (ushort)value;
		}
	}

	public int Maximum()
	{
		return maximum;
	}

	/// <summary>
	/// Throws if the new maximum is below the minimum, and lowers current when it is above the new
	/// maximum.
	/// </summary>
	public void SetMaximum(int value)
	{
		Validate(value);
		if (value < minimum)
		{
			throw new ArgumentException(RecordTableEnumerator.b("\u0003u\u0011", 17));
		}
		maximum = (ushort)value;
		if (current > value)
		{
			current = (ushort)value;
		}
	}

	public int Step()
	{
		return step;
	}

	/// <summary>
	/// Only the 0 to 30000 range is checked, so a step of zero is accepted.
	/// </summary>
	public void SetStep(int value)
	{
		Validate(value);
		step = (ushort)value;
	}

	internal int DefaultValue()
	{
		return defaultValue;
	}

	internal void SetDefaultValue(int value)
	{
		Validate(value);
		defaultValue = (ushort)value;
	}

	/// <summary>
	/// Shared range check for every validated setter; 30000 fits in the ushort fields, so the casts
	/// after it never wrap.
	/// </summary>
	private void Validate(int value)
	{
		if (value < 0 || value > 30000)
		{
			throw new ArgumentException(RecordTableEnumerator.b("\u0003u\u0011", 9));
		}
	}

	public bool IsEnabled()
	{
		return isEnabled;
	}

	public void SetIsEnabled(bool value)
	{
		isEnabled = value;
	}

	/// <summary>
	/// The spinner fields are copied before the base class copies its own state with the same bag.
	/// </summary>
	internal void CopyFrom(ColumnRange2 other, PropertyBag bag)
	{
		minimum = other.minimum;
		maximum = other.maximum;
		defaultValue = other.defaultValue;
		step = other.step;
		current = other.current;
		isEnabled = other.isEnabled;
		base.CopyFrom(other, bag);
	}
}
