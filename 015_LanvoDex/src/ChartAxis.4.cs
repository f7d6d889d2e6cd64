/*
 * Models one chart axis: it keeps the axis properties in a keyed attribute bag and derives the
 * tick values used to lay the axis out. Series data enters through RenderNode, which feeds
 * AddItem. AddItem keeps only the smallest and largest item for value-like axes, and keys every
 * item for category, date and series axes. SortedSeries builds the sorted major ticks on first use
 * and keeps them: stepped dates, rounded value ticks that are coarsened until their labels fit, or
 * the data plus one edge tick. ComputedTicks derives minor ticks from those. Crossing-axis lookups
 * and label measurement need SetParentGroup, SetPlotArea and SetChartContext to be called before
 * ticks are first requested.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using AxisPositionType = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition;

internal class ChartAxis : IChartAxis
{
	/// <summary>
	/// Added, together with a default font height, to the measured label extent in MeasureLabels,
	/// in the same units as that font height.
	/// </summary>
	private const float LabelPadding = 153000f;

	/// <summary>
	/// Holds every axis property keyed by DmlChartAxisAttr; the getters cast the stored object
	/// straight to the expected type, so each key must hold a value of that type.
	/// </summary>
	private readonly AxisAttributes attributes;

	private readonly DmlChartAxisType axisType;

	/// <summary>
	/// Cache for ComputedTicks, filled on first call and reused after that.
	/// </summary>
	private ChartItem[] computedTicks;

	/// <summary>
	/// Cache for SortedSeries; MinValue, MaxValue and ValueSpan all read their ends from it.
	/// </summary>
	private ChartItem[] sortedItems;

	private ThemeSource chartContext;

	private AxisGroup parentGroup;

	/// <summary>
	/// BuildValueTicks uses its height (vertical axis) or width as the space available for labels.
	/// </summary>
	private RectangleF plotArea;

	/// <summary>
	/// Read only in BuildValueTicks, where a dirty layout with a maximum of exactly 1.0 treats that
	/// maximum as fixed.
	/// </summary>
	private bool layoutDirty;

	/// <summary>
	/// For value-like axes, key 0 holds the smallest item and key 1 the largest; for category, date
	/// and series axes, items are keyed by Key(), so a later item with the same key replaces the
	/// earlier one.
	/// </summary>
	private readonly Hashtable items = new Hashtable();

	public ChartAxis(DmlChartAxisType axisType)
	{
		this.axisType = axisType;
		attributes = new AxisAttributes();
	}

	internal bool IsAuto()
	{
		return (bool)attributes.GetAttribute(DmlChartAxisAttr.Auto);
	}

	internal void SetAuto(bool value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.Auto, value);
	}

	internal int AxisId()
	{
		return (int)attributes.GetAttribute(DmlChartAxisAttr.AxId);
	}

	internal void SetAxisId(int value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.AxId, value);
	}

	internal AxisPositionType AxisPosition()
	{
		return (AxisPositionType)attributes.GetAttribute(DmlChartAxisAttr.AxPos);
	}

	internal void SetAxisPosition(AxisPositionType value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.AxPos, value);
	}

	internal TimeUnit BaseTimeUnit()
	{
		return (TimeUnit)attributes.GetAttribute(DmlChartAxisAttr.BaseTimeUnit);
	}

	internal void SetBaseTimeUnit(TimeUnit value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.BaseTimeUnit, value);
	}

	internal int CrossAxis()
	{
		return (int)attributes.GetAttribute(DmlChartAxisAttr.CrossAx);
	}

	internal void SetCrossAxis(int value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.CrossAx, value);
	}

	internal CrossBetween BetweenCategories()
	{
		return (CrossBetween)attributes.GetAttribute(DmlChartAxisAttr.CrossBetween);
	}

	internal void SetBetweenCategories(CrossBetween value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.CrossBetween, value);
	}

	internal Crosses CrossesPosition()
	{
		return (Crosses)attributes.GetAttribute(DmlChartAxisAttr.Crosses);
	}

	internal void SetCrossesPosition(Crosses value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.Crosses, value);
	}

	internal double CrossesAt()
	{
		return (double)attributes.GetAttribute(DmlChartAxisAttr.CrossesAt);
	}

	internal void SetCrossesAt(double value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.CrossesAt, value);
	}

	internal bool IsDeleted()
	{
		return (bool)attributes.GetAttribute(DmlChartAxisAttr.Delete);
	}

	internal void SetDeleted(bool value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.Delete, value);
	}

	internal DisplayUnitsModel DisplayUnits()
	{
		return (DisplayUnitsModel)attributes.GetAttribute(DmlChartAxisAttr.DispUnits);
	}

	internal void SetDisplayUnits(DisplayUnitsModel value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.DispUnits, value);
	}

	internal LabelAlignment LabelAlign()
	{
		return (LabelAlignment)attributes.GetAttribute(DmlChartAxisAttr.LblAlgn);
	}

	internal void SetLabelAlign(LabelAlignment value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.LblAlgn, value);
	}

	internal int LabelOffset()
	{
		return (int)attributes.GetAttribute(DmlChartAxisAttr.LblOffset);
	}

	internal void SetLabelOffset(int value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.LblOffset, value);
	}

	internal Buffer MajorGridlines()
	{
		return (Buffer)attributes.GetAttribute(DmlChartAxisAttr.MajorGridlines);
	}

	internal void SetMajorGridlines(Buffer value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.MajorGridlines, value);
	}

	internal TickMark MajorTickMark()
	{
		return (TickMark)attributes.GetAttribute(DmlChartAxisAttr.MajorTickMark);
	}

	internal void SetMajorTickMark(TickMark value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.MajorTickMark, value);
	}

	internal Buffer MinorGridlines()
	{
		return (Buffer)attributes.GetAttribute(DmlChartAxisAttr.MinorGridlines);
	}

	internal void SetMinorGridlines(Buffer value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.MinorGridlines, value);
	}

	internal TickMark MinorTickMark()
	{
		return (TickMark)attributes.GetAttribute(DmlChartAxisAttr.MinorTickMark);
	}

	internal void SetMinorTickMark(TickMark value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.MinorTickMark, value);
	}

	internal TimeUnit MajorTimeUnit()
	{
		return (TimeUnit)attributes.GetAttribute(DmlChartAxisAttr.MajorTimeUnit);
	}

	internal void SetMajorTimeUnit(TimeUnit value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.MajorTimeUnit, value);
	}

	internal double MajorUnit()
	{
		return (double)attributes.GetAttribute(DmlChartAxisAttr.MajorUnit);
	}

	internal void SetMajorUnit(double value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.MajorUnit, value);
	}

	internal TimeUnit MinorTimeUnit()
	{
		return (TimeUnit)attributes.GetAttribute(DmlChartAxisAttr.MinorTimeUnit);
	}

	internal void SetMinorTimeUnit(TimeUnit value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.MinorTimeUnit, value);
	}

	internal double MinorUnit()
	{
		return (double)attributes.GetAttribute(DmlChartAxisAttr.MinorUnit);
	}

	internal void SetMinorUnit(double value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.MinorUnit, value);
	}

	internal bool NoMultiLevelLabels()
	{
		return (bool)attributes.GetAttribute(DmlChartAxisAttr.NoMultiLvlLbl);
	}

	internal void SetNoMultiLevelLabels(bool value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.NoMultiLvlLbl, value);
	}

	internal NumberFormatModel NumberFormat()
	{
		return (NumberFormatModel)attributes.GetAttribute(DmlChartAxisAttr.NumFmt);
	}

	internal void SetNumberFormat(NumberFormatModel value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.NumFmt, value);
	}

	/// <summary>
	/// Creates an empty ScalingModel on first access, so callers get an object rather than null;
	/// ShapeProperties and TextProperties follow the same pattern.
	/// </summary>
	internal ScalingModel Scaling()
	{
		if (attributes.GetAttribute(DmlChartAxisAttr.Scaling) == null)
		{
			attributes.SetAttribute(DmlChartAxisAttr.Scaling, new ScalingModel());
		}
		return (ScalingModel)attributes.GetAttribute(DmlChartAxisAttr.Scaling);
	}

	internal Buffer ShapeProperties()
	{
		if (attributes.GetAttribute(DmlChartAxisAttr.SpPr) == null)
		{
			attributes.SetAttribute(DmlChartAxisAttr.SpPr, new Buffer());
		}
		return (Buffer)attributes.GetAttribute(DmlChartAxisAttr.SpPr);
	}

	internal TickLabelPosition TickLabelLocation()
	{
		return (TickLabelPosition)attributes.GetAttribute(DmlChartAxisAttr.TickLblPos);
	}

	internal void SetTickLabelLocation(TickLabelPosition value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.TickLblPos, value);
	}

	internal int TickLabelSkip()
	{
		return (int)attributes.GetAttribute(DmlChartAxisAttr.TickLblSkip);
	}

	internal void SetTickLabelSkip(int value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.TickLblSkip, value);
	}

	internal int TickMarkSkip()
	{
		return (int)attributes.GetAttribute(DmlChartAxisAttr.TickMarkSkip);
	}

	internal void SetTickMarkSkip(int value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.TickMarkSkip, value);
	}

	internal PropertyLayout TextProperties()
	{
		if (attributes.GetAttribute(DmlChartAxisAttr.TxPr) == null)
		{
			attributes.SetAttribute(DmlChartAxisAttr.TxPr, new PropertyLayout());
		}
		return (PropertyLayout)attributes.GetAttribute(DmlChartAxisAttr.TxPr);
	}

	public void ApplyDefaultTitle()
	{
		// Only a title that exists but has no text gets default text, so explicitly set title text
		// is never overwritten.
		if (Title() != null && Title().Text() == null)
		{
			Title().SetText(ElementWriter.CreateText(PdfNamedAction.DecodeString("", 11)));
		}
	}

	void IChartAxis.ApplyDefaultTitle()
	{
		this.ApplyDefaultTitle();
	}

	public TitleModel Title()
	{
		return (TitleModel)attributes.GetAttribute(DmlChartAxisAttr.Title);
	}

	TitleModel IChartAxis.Title()
	{
		return this.Title();
	}

	public void SetTitle(TitleModel value)
	{
		attributes.SetAttribute(DmlChartAxisAttr.Title, value);
	}

	public TitlePosition TitleLocation()
	{
		// Maps the axis side to the title side; any position outside the four listed falls back to
		// Top.
		switch (AxisPosition())
		{
		case AxisPositionType.Left:
			return TitlePosition.Left;
		case AxisPositionType.Bottom:
			return TitlePosition.Bottom;
		case AxisPositionType.Right:
			return TitlePosition.Right;
		case AxisPositionType.Top:
			return TitlePosition.Top;
		default:
			return TitlePosition.Top;
		}
	}

	TitlePosition IChartAxis.TitleLocation()
	{
		return this.TitleLocation();
	}

	public bool IsOverlay()
	{
		return false;
	}

	bool IChartAxis.IsOverlay()
	{
		return this.IsOverlay();
	}

	public bool IsSmoothed()
	{
		return false;
	}

	bool IChartAxis.IsSmoothed()
	{
		return this.IsSmoothed();
	}

	internal DmlChartAxisType AxisType()
	{
		return axisType;
	}

	internal bool IsVertical()
	{
		// Vertical means placed Left or Right; Top, Bottom and any other position count as
		// horizontal.
		if (AxisPosition() != AxisPositionType.Left)
		{
			return AxisPosition() == AxisPositionType.Right;
		}
		return true;
	}

	internal ChartAxis CrossingAxis()
	{
		// Looks up the partner axis by the CrossAx id, so SetParentGroup must have been called
		// first.
		return parentGroup.FindAxis(CrossAxis());
	}

	/// <summary>
	/// Decides whether AppendEdgeTick adds an extra tick: this requires the crossing axis to be set
	/// to Between and this axis to be a category or date axis.
	/// </summary>
	internal bool IsDateBased()
	{
		if (CrossingAxis().BetweenCategories() != CrossBetween.Between)
		{
			return false;
		}
		if (axisType == DmlChartAxisType.Category)
		{
			return true;
		}
		return axisType == DmlChartAxisType.Date;
	}

	internal ChartItem[] SortedSeries()
	{
		if (sortedItems == null)
		{
			sortedItems = BuildSortedItems();
		}
		return sortedItems;
	}

	internal ChartItem[] ComputedTicks()
	{
		if (computedTicks == null)
		{
			computedTicks = this.BuildMinorTicks();
		}
		return computedTicks;
	}

	internal float ValueSpan()
	{
		return Math.Abs(MaxValue() - MinValue());
	}

	/// <summary>
	/// For value axes these are the rounded limits produced by BuildValueTicks, not the raw data
	/// extremes.
	/// </summary>
	internal float MaxValue()
	{
		return SortedSeries()[SortedSeries().Length - 1].Value();
	}

	internal float MinValue()
	{
		return SortedSeries()[0].Value();
	}

	internal float CrossingValue()
	{
		// A CrossesAt of zero is taken as unset, so the Crosses setting decides the position
		// instead.
		if (AngleMath.IsZero(CrossingAxis().CrossesAt()))
		{
			switch (CrossingAxis().CrossesPosition())
			{
			case Crosses.Max:
				return MaxValue();
			case Crosses.Min:
				return MinValue();
			default:
				return this.GetDefaultCrossing();
			}
		}
		switch (AxisType())
		{
		case DmlChartAxisType.Category:
		case DmlChartAxisType.Series:
			// For category and series axes CrossesAt is a 1-based position, offset from the first
			// value: CrossesAt 3 with MinValue 1 gives 3 + 1 - 1 = 3.
			return (float)CrossingAxis().CrossesAt() + MinValue() - 1f;
		default:
			return (float)CrossingAxis().CrossesAt();
		}
	}

	internal float LabelPosition()
	{
		// The crossing axis decides where labels go: High places them at this axis's maximum, Low
		// at its minimum, and anything else at the crossing value.
		switch (CrossingAxis().TickLabelLocation())
		{
		case TickLabelPosition.High:
			return MaxValue();
		case TickLabelPosition.Low:
			return MinValue();
		default:
			return CrossingValue();
		}
	}

	internal bool HasNoLabels()
	{
		return TickLabelLocation() == TickLabelPosition.None;
	}

	internal bool NeedsLabelGap()
	{
		// Reversed orientation swaps which of High and Low counts as the far end. Example: a Right
		// axis, not reversed, with Low labels returns true; a Left axis, not reversed, with High
		// labels returns false.
		bool isLeftOrBottom = AxisPosition() == AxisPositionType.Left || AxisPosition() == AxisPositionType.Bottom;
		bool labelsAtEnd = IsReversedOrientation() ? TickLabelLocation() == TickLabelPosition.Low : TickLabelLocation() == TickLabelPosition.High;
		bool labelsAtStart = IsReversedOrientation() ? TickLabelLocation() == TickLabelPosition.High : TickLabelLocation() == TickLabelPosition.Low;
		if (isLeftOrBottom && !labelsAtEnd)
		{
			return true;
		}
		return labelsAtStart;
	}

	internal bool IsNextToAxis()
	{
		return TickLabelLocation() == TickLabelPosition.NextTo;
	}

	internal bool IsReversedOrientation()
	{
		return Scaling().Orientation() == Orientation.MaxMin;
	}

	internal bool IsLayoutDirty()
	{
		return layoutDirty;
	}

	internal void SetLayoutDirty(bool value)
	{
		layoutDirty = value;
	}

	private string GetFormatCode()
	{
		// Returns an empty format code when no number format is set, and tick labels are built
		// with it.
		if (NumberFormat() != null)
		{
			return NumberFormat().FormatCode();
		}
		return "";
	}

	internal void SetParentGroup(AxisGroup group)
	{
		parentGroup = group;
	}

	internal void SetPlotArea(RectangleF area)
	{
		plotArea = area;
	}

	internal void SetChartContext(ThemeSource context)
	{
		chartContext = context;
	}

	internal void RenderNode(SeriesNode node, SeriesItem series, int count)
	{
		// The node's first count items are always added; categories and values are added only when
		// a series is given and has them.
		this.AddItems(node, count);
		if (series == null)
		{
			return;
		}
		if (series.HasCategories())
		{
			this.AddItems(series.Categories(), count);
		}
		if (series.HasValues())
		{
			this.AddItems(series.Values(), count);
		}
	}

	private void AddItems(SeriesNode node, int count)
	{
		for (int i = 0; i < count; i++)
		{
			this.AddItem(node.Item(i));
		}
	}

	private void AddItem(ChartItem item)
	{
		if (item == null)
		{
			return;
		}
		DmlChartAxisType type = axisType;
		// Value-like axes track only the extremes. For values 5, 2 and 9, the first item fills
		// both slots, 2 replaces the minimum and 9 replaces the maximum; an equal value keeps the
		// earlier item.
		if (type != DmlChartAxisType.Category && type != DmlChartAxisType.Date && type != DmlChartAxisType.Series)
		{
			if (items[0] == null)
			{
				items[0] = item;
			}
			if (item.Value() < ((ChartItem)items[0]).Value())
			{
				items[0] = item;
			}
			if (items[1] == null)
			{
				items[1] = item;
			}
			if (item.Value() > ((ChartItem)items[1]).Value())
			{
				items[1] = item;
			}
		}
		else
		{
			items[item.Key()] = item;
		}
	}

	private ChartItem[] BuildSortedItems()
	{
		// Array.Sort uses ChartItem's own ordering; the tick builders rely on index 0 being the
		// lowest entry and the last index the highest.
		ChartItem[] array = new ChartItem[items.Count];
		items.Values.CopyTo(array, 0);
		Array.Sort(array);
		switch (axisType)
		{
		case DmlChartAxisType.Date:
			array = BuildDateTicks(array);
			break;
		case DmlChartAxisType.Value:
			array = this.BuildValueTicks(array);
			break;
		default:
			array = AppendEdgeTick(array);
			break;
		}
		return array;
	}

	/// <summary>
	/// On date-based axes, adds one tick a step past the last entry. When reversed, it adds a step
	/// before the first entry instead, at index 0, with the others shifted up by one.
	/// </summary>
	private ChartItem[] AppendEdgeTick(ChartItem[] ticks)
	{
		if (!IsDateBased())
		{
			return ticks;
		}
		ChartItem[] array = new ChartItem[ticks.Length + 1];
		ticks.CopyTo(array, IsReversedOrientation() ? 1 : 0);
		int index = IsReversedOrientation() ? 0 : (array.Length - 1);
		float value = this.GetEdgeValue(ticks);
		array[index] = new AxisTickValue(index, value);
		return array;
	}

	private float GetEdgeValue(ChartItem[] ticks)
	{
		// The step is MajorUnit, or 1 when unset, and is negated when reversed. For dates it moves
		// in MajorTimeUnit through OLE automation dates; otherwise it is plain addition, so 4 plus
		// a step of 1 gives 5.
		ChartItem edge = IsReversedOrientation() ? ticks[0] : ticks[ticks.Length - 1];
		float step = double.IsNaN(MajorUnit()) ? 1f : (float)MajorUnit();
		if (IsReversedOrientation())
		{
			step = 0f - step;
		}
		if (axisType == DmlChartAxisType.Date || (axisType == DmlChartAxisType.Category && edge.IsDate()))
		{
			return (float)this.AddTimeUnits(DateTime.FromOADate(edge.Value()), step).ToOADate();
		}
		return edge.Value() + step;
	}

	private ChartItem[] BuildDateTicks(ChartItem[] values)
	{
		// Scaling limits, when set, override the first and last data values. Because the final
		// date is added after the loop, the last tick lies at or past the end: start Jan 1, end
		// Mar 15 and a 1-month step give Jan 1, Feb 1, Mar 1 and Apr 1.
		string formatCode = NumberFormat().FormatCode();
		DateTime start;
		if (!double.IsNaN(Scaling().Minimum()))
		{
			start = DateTime.FromOADate(Scaling().Minimum());
		}
		else
		{
			start = DateTime.FromOADate(values[0].Value());
		}
		DateTime end;
		if (!double.IsNaN(Scaling().Maximum()))
		{
			end = DateTime.FromOADate(Scaling().Maximum());
		}
		else
		{
			end = DateTime.FromOADate(values[values.Length - 1].Value());
		}
		double step;
		if (!double.IsNaN(MajorUnit()))
		{
			step = (float)MajorUnit();
		}
		else
		{
			step = 1.0;
		}
		ArrayList dates = new ArrayList();
		DateTime current = start;
		while (current < end)
		{
			dates.Add(current);
			current = this.AddTimeUnits(current, step);
		}
		dates.Add(current);
		ChartItem[] array = new ChartItem[dates.Count];
		for (int i = 0; i < array.Length; i++)
		{
			DateTime date = (DateTime)dates[i];
			array[i] = new AxisTick(i, date.ToOADate(), formatCode);
		}
		return AppendEdgeTick(array);
	}

	private DateTime AddTimeUnits(DateTime date, double amount)
	{
		// Days keeps a fractional amount; Months and Years truncate it to an int; any other unit
		// is treated as months.
		return MajorTimeUnit() switch
		{
			TimeUnit.Days => date.AddDays(amount), 
			TimeUnit.Months => date.AddMonths((int)amount), 
			TimeUnit.Years => date.AddYears((int)amount), 
			_ => date.AddMonths((int)amount), 
		};
	}

	private ChartItem[] BuildValueTicks(ChartItem[] values)
	{
		// Limits given in Scaling stay fixed; missing ones are derived from the data and rounded
		// to the step. Up to four passes follow, each coarsening the step until the labels fit or
		// the major unit is explicit.
		bool hasMin = !double.IsNaN(Scaling().Minimum());
		bool hasMax = !double.IsNaN(Scaling().Maximum());
		bool hasMajorUnit = !double.IsNaN(MajorUnit());
		double min;
		if (hasMin)
		{
			min = Scaling().Minimum();
		}
		else
		{
			min = values[0].Value();
			// A positive data minimum is lowered to zero so the axis starts at zero.
			if (min > 0f)
			{
				min = 0.0;
			}
		}
		double max;
		if (hasMax)
		{
			max = Scaling().Maximum();
		}
		else
		{
			max = values[values.Length - 1].Value();
		}
		// Marking the maximum as fixed skips RoundUpMax and lets ComputeMajorUnit return an exact
		// tenth of the range.
		if (IsLayoutDirty() && max == 1.0)
		{
			hasMax = true;
		}
		double step;
		if (hasMajorUnit)
		{
			step = (float)MajorUnit();
		}
		else
		{
			step = ComputeMajorUnit(min, max, hasMax);
		}
		double available = IsVertical() ? plotArea.Height : plotArea.Width;
		ChartItem[] array = null;
		for (int attempt = 0; attempt < 4; attempt++)
		{
			// Only the first pass pads the limits by a quarter step; later passes round to the
			// coarser step without padding.
			bool firstAttempt = attempt == 0;
			if (!hasMin)
			{
				min = RoundDownMin(min, step, firstAttempt);
			}
			if (!hasMax)
			{
				max = RoundUpMax(min, max, step, firstAttempt);
			}
			// Example: min 0, max 100 and step 20 give a count of 6, with ticks at 0, 20, ...,
			// 100.
			int count = (int)Math.Round((max - min) / step) + 1;
			array = new ChartItem[count];
			for (int i = 0; i < count; i++)
			{
				array[i] = new AxisTick(i, min + step * i, GetFormatCode());
			}
			if (hasMajorUnit || available >= this.MeasureLabels(array))
			{
				break;
			}
			step = NextStep(step);
		}
		return array;
	}

	private double MeasureLabels(ChartItem[] ticks)
	{
		// Starts from the default font height as the smallest label size, then measures each tick
		// label as a text block and keeps the largest width and height. That extent times the tick
		// count along the axis direction, plus padding, gives the space the labels need.
		float maxHeight = ElementWriter.GetFontHeight(TextProperties(), chartContext, false);
		float maxWidth = maxHeight;
		AxisLayout layout = chartContext.Chart().Style().Layout();
		float width = plotArea.Width;
		PrintSettings printSettings = chartContext.Chart().PrintSettings();
		ChartItem[] array = ticks;
		for (int i = 0; i < array.Length; i++)
		{
			ChartItem tick = array[i];
			FontDescriptor font = ElementWriter.CreateText(tick.Text());
			TextBlock block = TextBlock.Create(font, TextProperties(), ShapeProperties(), layout, width, chartContext, printSettings, true);
			maxWidth = Math.Max(block.Bounds().Width, maxWidth);
			maxHeight = Math.Max(block.Bounds().Height, maxHeight);
		}
		float padding = ElementWriter.GetFontHeight(new PropertyLayout(), chartContext, false) + LabelPadding;
		if (IsVertical())
		{
			return maxHeight * ticks.Length + padding;
		}
		return maxWidth * ticks.Length + padding;
	}

	private float GetDefaultCrossing()
	{
		// Category and date axes cross at their first value; a value axis crosses at zero when its
		// range spans zero (-10 to 50 gives 0), and otherwise at its minimum (5 to 50 gives 5).
		if (AxisType() == DmlChartAxisType.Category)
		{
			return MinValue();
		}
		if (AxisType() == DmlChartAxisType.Date)
		{
			return MinValue();
		}
		if (MinValue() <= 0f && MaxValue() >= 0f)
		{
			return 0f;
		}
		return MinValue();
	}

	/// <summary>
	/// Walks multiples of step up from min until reaching max plus the margin. With min 0, max 78
	/// and step 20, padding makes the target 83, so the walk passes 80 and returns 100; without
	/// padding it returns 80.
	/// </summary>
	private static double RoundUpMax(double min, double max, double step, bool pad)
	{
		double value = 0.0;
		int index = 0;
		double margin = pad ? (step * 0.25) : 0.0;
		while (value < max + margin)
		{
			value = min + step * index;
			index++;
		}
		return value;
	}

	/// <summary>
	/// Walks down from zero by step until at or below min minus the margin. With min -13, step 5
	/// and padding, the target is -14.25 and the walk goes 0, -5, -10, -15, returning -15. A zero
	/// min is returned unchanged.
	/// </summary>
	private static double RoundDownMin(double min, double step, bool pad)
	{
		double value = 0.0;
		int index = 0;
		double margin = pad ? (step * 0.25) : 0.0;
		while (value > min - margin)
		{
			value = -step * index;
			index++;
		}
		if (AngleMath.IsZero(min))
		{
			return min;
		}
		return value;
	}

	private static double NextStep(double step)
	{
		// Steps through 1, 2, 5 within each decade. For example, 20 becomes 50 and 50 becomes 100;
		// any other leading digit, such as 25, jumps to the next power of ten, 100.
		int exponent = (int)Math.Floor(Math.Log10(step));
		double magnitude = Math.Pow(10.0, exponent);
		double mantissa = step / magnitude;
		if (mantissa == 1.0)
		{
			return 2.0 * magnitude;
		}
		if (mantissa == 2.0)
		{
			return 5.0 * magnitude;
		}
		return 10.0 * magnitude;
	}

	private static double ComputeMajorUnit(double min, double max, bool keepExact)
	{
		// The cast truncates toward zero, so small ranges need the decrement: range 0.05 gives
		// log10 of -1.3, truncated to -1; since 0.05 × 0.1 < 1, the exponent becomes -2 and the
		// mantissa is 5.
		double range = Math.Abs(max - min);
		int exponent = (int)Math.Log10(range);
		if (range * Math.Pow(10.0, exponent) < 1.0)
		{
			exponent--;
		}
		double magnitude = Math.Pow(10.0, exponent);
		double mantissa = range / magnitude;
		// Example: range 100 has mantissa 1, so it gives 20, or 10 when keepExact is set. Range 87
		// (mantissa 8.7) gives 10, and range 30 (mantissa 3) gives 5.
		if (keepExact && (mantissa == 1.0 || mantissa == 2.0 || mantissa == 5.0))
		{
			return range / 10.0;
		}
		if (mantissa >= 1.0 && mantissa < 2.0)
		{
			return 2.0 * (magnitude / 10.0);
		}
		if (mantissa >= 2.0 && mantissa < 5.0)
		{
			return 5.0 * (magnitude / 10.0);
		}
		if (mantissa >= 5.0 && mantissa < 10.0)
		{
			return 10.0 * (magnitude / 10.0);
		}
		return range / 10.0;
	}

	private ChartItem[] BuildMinorTicks()
	{
		// Date axes, and category axes whose first entry is a date, reuse the major ticks as minor
		// ticks.
		if (axisType == DmlChartAxisType.Date)
		{
			return SortedSeries();
		}
		if (axisType == DmlChartAxisType.Category)
		{
			ChartItem first = SortedSeries()[0];
			if (first.IsDate())
			{
				return SortedSeries();
			}
		}
		double step = MinorUnit();
		if (double.IsNaN(step))
		{
			// Without a MinorUnit, the gap between the first two major ticks is halved for
			// category axes and split by five otherwise. Major ticks 0, 20, ..., 100 give a step
			// of 4, a count of 25 and 26 minor ticks.
			double span = Math.Abs(SortedSeries()[1].Value() - SortedSeries()[0].Value());
			step = ((axisType == DmlChartAxisType.Category) ? (span / 2.0) : (span / 5.0));
		}
		int count = (int)Math.Round(ValueSpan() / step);
		ChartItem[] array = new ChartItem[count + 1];
		for (int i = 0; i <= count; i++)
		{
			array[i] = new AxisTick(i, MinValue() + step * i, GetFormatCode());
		}
		return array;
	}
}
