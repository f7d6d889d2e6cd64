/*
 * Chart model pieces: a layout record that stores sizes and gaps as rounded integers, a list of
 * gradient colour stops, a chart label node, a factory that picks one of two formula
 * implementations, and a node with bounded edge values. Label formula text goes through
 * WriterFactory into a FormulaBase. Its token bytes are kept in the label's tokens field and
 * reloaded into a fresh formula on each read. Fonts on both node types are built lazily on first
 * request and then reused.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PageLayout3
{
	private int width;

	private int height;

	private ArrowStyle fill;

	/// <summary>
	/// Gaps are held in thousandths, so the default 100000 reads back as 100.0.
	/// </summary>
	private int horizontalGap = 100000;

	private int verticalGap = 100000;

	private RangeFlags alignment = RangeFlags.All;

	public PageLayout3()
	{
	}

	public double Width
	{
		get { return (double)width / (double)ExcelConstants.EmusPerPoint; }
		// Adding 0.5 before the int cast rounds to the nearest unit instead of truncating.
		set { width = (int)(value * ExcelConstants.EmusPerPoint + 0.5); }
	}

	public double Height
	{
		get { return (double)height / (double)ExcelConstants.EmusPerPoint; }
		set { height = (int)(value * ExcelConstants.EmusPerPoint + 0.5); }
	}

	public double HorizontalGap
	{
		get { return horizontalGap / 1000.0; }
		// Example: 2.3456 becomes 2345.6 + 0.5 = 2346.1, stored as 2346, and reads back as 2.346.
		set { horizontalGap = (int)(value * 1000.0 + 0.5); }
	}

	public double VerticalGap
	{
		get { return verticalGap / 1000.0; }
		set { verticalGap = (int)(value * 1000.0 + 0.5); }
	}

	public ArrowStyle Fill
	{
		get { return fill; }
		set { fill = value; }
	}

	public RangeFlags Alignment
	{
		get { return alignment; }
		set { alignment = value; }
	}

	internal void CopyFrom(PageLayout3 source)
	{
		// Raw integer fields are copied, so no rounding takes place here.
		width = source.width;
		horizontalGap = source.horizontalGap;
		height = source.height;
		verticalGap = source.verticalGap;
		fill = source.fill;
		alignment = source.alignment;
	}
}

internal partial class DataPointCollection : CollectionBase
{
	private GradientFill owner;

	internal DataPointCollection(GradientFill owner)
	{
		this.owner = owner;
	}

	internal GradientFill Owner
	{
		get { return owner; }
	}

	public void AddPoint(double position, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color, int percent)
	{
		// The stop's styles come straight from the supplied style colour, whereas the Color
		// overload builds a new ColorValue2.
		ColorTint tint = new ColorTint(this);
		tint.SetSeconds(position);
		tint.Styles = color.bagm;
		tint.SetPercent(percent);
		Append(tint);
	}

	public void AddPoint(double position, Color color, int percent)
	{
		ColorTint tint = new ColorTint(this);
		tint.SetSeconds(position);
		tint.Styles = new ColorValue2(true);
		// The ARGB integer of the system colour is stored tagged as Rgb.
		tint.Styles.SetColor(FormulaErrorKind.Rgb, color.ToArgb());
		tint.SetPercent(percent);
		Append(tint);
	}

	internal void Append(ColorTint tint)
	{
		// There is no sorting or checking, so stops keep the order in which they were added.
		InnerList.Add(tint);
	}

	public ColorTint this[int index]
	{
		get { return (ColorTint)InnerList[index]; }
		set { InnerList[index] = value; }
	}

	internal void InsertAt(int index, ColorTint tint)
	{
		InnerList.Insert(index, tint);
	}

	internal void CopyFrom(DataPointCollection source)
	{
		// The list is cleared, and each source stop is rebuilt as a new ColorTint owned by this
		// collection rather than by the source.
		InnerList.Clear();
		for (int i = 0; i < source.Count; i++)
		{
			ColorTint tint = new ColorTint(this);
			tint.CopyFrom(source[i]);
			InnerList.Add(tint);
		}
	}
}

internal class ChartLabel : ViewNode
{
	private ChartElementFormat element;

	private int rotation;

	private string text;

	internal byte[] tokens;

	private LockMode lockMode;

	private ItemKind labelPosition = ItemKind.Automatic;

	private ItemKind legendPosition = ItemKind.Automatic;

	internal ChartLabel(ChartElementFormat element)
		: base(element.Workbook())
	{
		// The surface is hidden and the layer set to Custom here; IsVisible compares against that
		// Custom setting. IsEnabled is set before BuildDisplay, so whether the font gets a cursor
		// depends on the enabled state copied from pum.
		this.element = element;
		GetSurface().SetVisible(false);
		GetLayer().ColorType(ColorKind.Custom);
		if (!ShapeCollection2.IsArrowType(element.Workbook().puf()))
		{
			Rotation2 = 90;
		}
		if (element.Workbook().pum() != null)
		{
			IsEnabled = element.Workbook().pum().GetIsEnabled();
		}
		BuildDisplay().SetIsBold(true);
		SetStyleSheet(ErrorCode3.Text);
	}

	public ItemKind LabelPosition()
	{ return labelPosition; }

	public void LabelPosition(ItemKind value)
	{
			// Any value not listed is ignored silently and the previous position stays.
			switch (value)
			{
			case ItemKind.Automatic:
			case ItemKind.Center:
			case ItemKind.Below:
			case ItemKind.InsideBase:
			case ItemKind.InsideEnd:
				labelPosition = value;
				break;
			}
		}

	public ItemKind LegendPosition()
	{ return legendPosition; }

	public void LegendPosition(ItemKind value)
	{
			// Same silent filter, but here None and OutsideEnd are accepted and InsideBase and
			// InsideEnd are not.
			switch (value)
			{
			case ItemKind.None:
			case ItemKind.Automatic:
			case ItemKind.Center:
			case ItemKind.Below:
			case ItemKind.OutsideEnd:
				legendPosition = value;
				break;
			}
		}

	public int Rotation()
	{ return rotation; }

	public void Rotation(int value)
	{ Rotation2 = value; }

	public int Rotation2
	{
		get { return rotation; }
		set
		{
			// Accepts -90 to 90 or exactly 255. Any other value throws and leaves rotation
			// unchanged, e.g. 91 throws.
			if ((value < -90 || value > 90) && value != 255)
			{
				throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
			rotation = value;
		}
	}

	internal string RawText()
	{
		return text;
	}

	public string Text()
	{
			// A disabled element always yields an empty string, even when text is set. Otherwise
			// explicit text wins, and only then does the linked series kind decide.
			if (!element.IsEnabled())
			{
				return "";
			}
			if (text != null)
			{
				return text;
			}
			switch (element.LinkedSeries())
			{
			case global::LegendPosition.None:
				return "";
			case global::LegendPosition.Hundreds:
			case global::LegendPosition.Thousands:
			case global::LegendPosition.Millions:
			case global::LegendPosition.Billions:
			case global::LegendPosition.Trillions:
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
			default:
				// Text is null on this path, so null is returned.
				return text;
			}
		}

	public void Text(string value)
	{ text = value; }

	public string Serialized()
	{
			// With no stored tokens there is no formula to print.
			if (tokens == null)
			{
				return null;
			}
			SheetContext context = GetEnvironment();
			FormulaBase formula = WriterFactory.Create(context.Workbook, context.ptj());
			// The tokens are loaded first, then the formula kind is set, before the text is read.
			formula.Load(tokens);
			formula.Load(ValueKind4.Formula);
			return formula.Text;
		}

	public void Serialized(string value)
	{
			SheetContext context = GetEnvironment();
			FormulaBase formula = WriterFactory.Create(context.Workbook, context.ptj(), value);
			// Both the tokens and the display text are replaced, so Text() then returns the parsed
			// display string.
			tokens = formula.Data;
			text = formula.ToDisplayString();
		}

	internal void Refresh(string formulaText)
	{
		SheetContext context = GetEnvironment();
		FormulaBase formula = WriterFactory.Create(context.Workbook, context.ptj(), formulaText);
		// Only the tokens are updated; any existing text is kept.
		tokens = formula.Data;
	}

	public override FontInfo2 BuildDisplay()
	{
		// The font is built once per label. Later calls return the same object until something
		// else replaces Display.
		if (Display == null)
		{
			Display = new FontInfo2(GetEnvironment().Workbook, null, true);
			if (element.Workbook().pum() != null)
			{
				Display.CopyFrom(element.Workbook().pum().BuildDisplay());
				Display.ResetExtraFlags();
			}
			if (GetIsEnabled())
			{
				// The size-10 cursor is attached only if the label is enabled when the font is
				// first built.
				Display.Tag(new LayoutCursor(GetEnvironment(), 10, true));
			}
		}
		return Display;
	}

	public override bool GetIsEnabled()
	{
		return IsEnabled;
	}

	public override void SetIsEnabled(bool value)
	{
		// Returns early when the state is unchanged, so the font tag is not rebuilt needlessly.
		if (IsEnabled == value)
		{
			return;
		}
		if (!value)
		{
			// Disabling clears the cursor, building the font first if none exists yet.
			BuildDisplay().Tag(null);
		}
		else if (Display != null)
		{
			// Enabling reuses the font's current integer size for the new cursor, and only if a
			// font already exists.
			LayoutCursor cursor = new LayoutCursor(GetEnvironment(), Display.IntegerSize(), true);
			Display.Tag(cursor);
		}
		IsEnabled = value;
	}

	public LockMode Format()
	{ return lockMode; }

	public void Format(LockMode value)
	{ lockMode = value; }

	internal void CopyFrom(ChartLabel source)
	{
		CopyFrom((ViewNode)source);
		rotation = source.rotation;
		labelPosition = source.labelPosition;
		legendPosition = source.legendPosition;
		lockMode = source.lockMode;
		text = source.text;
	}

	internal bool IsVisible()
	{
			if (GetSurface().IsVisible())
			{
				return true;
			}
			// The label also counts as visible when the layer colour type has moved away from the
			// Custom value set in the constructor.
			return GetLayer().ColorType() != ColorKind.Custom;
		}
}

internal class WriterFactory
{
	internal static FormulaBase Create(WorkbookContext context, Worksheet2 sheet)
	{
		// Both overloads use the same workbook test, so creating and parsing formulas always go
		// through the same implementation.
		if (context.rgl().adcb())
		{
			return new FormulaBuilder(context, sheet);
		}
		return new ParsedFormula(context, sheet);
	}

	internal static FormulaBase Create(WorkbookContext context, Worksheet2 sheet, string formula)
	{
		if (context.rgl().adcb())
		{
			return new FormulaBuilder(context, sheet, formula);
		}
		return new ParsedFormula(context, sheet, formula);
	}
}

internal class BoundedValue : ViewNode
{
	/// <summary>
	/// -1 is the default until a caller assigns a priority.
	/// </summary>
	private int priority = -1;

	internal BoundedValue(SheetContext context)
		: base(context)
	{
		SetStyleSheet(ErrorCode3.None);
	}

	public override int GetLeft()
	{
		return GetLeftRaw();
	}

	public override void SetLeft(int value)
	{
		// Values outside 0 to 4000 are dropped silently, e.g. 4001 leaves the left edge as it was;
		// the other three setters behave the same.
		if (value < 0 || value > 4000)
		{
			return;
		}
		SetLeftRaw(value);
	}

	public override int GetTop()
	{
		return GetTopRaw();
	}

	public override void SetTop(int value)
	{
		if (value < 0 || value > 4000)
		{
			return;
		}
		SetTopRaw(value);
	}

	public override int GetRight()
	{
		return GetRightRaw();
	}

	public override void SetRight(int value)
	{
		if (value < 0 || value > 4000)
		{
			return;
		}
		SetRightRaw(value);
	}

	public override int GetBottom()
	{
		return GetBottomRaw();
	}

	public override void SetBottom(int value)
	{
		if (value < 0 || value > 4000)
		{
			return;
		}
		SetBottomRaw(value);
	}

	public override FontInfo2 BuildDisplay()
	{
		if (Display == null)
		{
			Display = new FontInfo2(GetEnvironment().Workbook, null, true);
			// Size 10 is the fallback when no indexed font is copied over it.
			Display.SetSize(10.0);
			if (Index != -1)
			{
				// When Index is set, the workbook font at that index is copied and marked
				// theme-based.
				FontInfo2 font = GetEnvironment().Workbook.rgc(Index);
				Display.CopyFrom(font);
				Display.formatData.IsThemeBased = true;
				LayoutCursor cursor = GetEnvironment().pto(Index);
				if (cursor != null)
				{
					LayoutCursor copy = new LayoutCursor(cursor.Host, 0, false);
					copy.CopyFrom(cursor);
					// A copy of the environment's cursor for this index is attached, and the early
					// return skips the default size-10 cursor.
					Display.Tag(copy);
					return Display;
				}
			}
			if (IsEnabled)
			{
				Display.Tag(new LayoutCursor(GetEnvironment(), 10, true));
			}
		}
		return Display;
	}

	internal int Priority
	{
		get { return priority; }
		set { priority = value; }
	}

	internal void CopyFrom(BoundedValue source)
	{
		// Only base node state is copied; Priority is not carried over.
		CopyFrom((ViewNode)source);
	}
}
