/*
 * Holds one chart axis's settings and uses them to work out where the axis and its labels go. Most
 * members are plain get/set pairs. The layout methods need three things set first: SetChart,
 * SetBounds and SetAxisCollection. Without them they throw a NullReferenceException. The
 * counterpart axis is looked up in the collection by the tick mark skip value. Its crossing point
 * and scaling orientation decide the effective side and whether the labels are drawn. The label
 * height is cached from the text properties, and the spacing, offset and fit checks are all built
 * on it.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.Actions;
using System;
using System.Drawing;

internal class ChartAxis : IContentBlock
{
	/// <summary>
	/// Added with the default text-option sum to every MeasureLabels total, in the same units as
	/// the label bounds.
	/// </summary>
	private const float LabelPadding = 153000f;

	private readonly DmlChartAxisType axisType;

	/// <summary>
	/// Created lazily by GetRenderer. Clone clears it so the copy gets its own.
	/// </summary>
	private sprᾦ renderer;

	private ChartSeriesRenderer axisCollection;

	private RectangleF bounds;

	private RenderContext3 chart;

	private bool isAutoScaled;

	private bool isMajorUnitAuto;

	private bool isMinorUnitAuto;

	/// <summary>
	/// NaN means not yet measured. GetLabelHeight fills it on first use and never recomputes it, so
	/// later changes to the text properties or chart are not reflected.
	/// </summary>
	private float labelHeight = float.NaN;

	private bool isHidden;

	private int tickLabelSkip;

	private AxisPosition position;

	private TimeUnit baseTimeUnit;

	/// <summary>
	/// Also used as the index passed to axisCollection.GetSeries when GetCounterpart looks up the
	/// other axis.
	/// </summary>
	private int tickMarkSkip;

	private CrossBetween crossBetween;

	private Crosses crosses;

	private double crossesAt;

	private bool isAutoTitled;

	private CrossingAxis crossAxis;

	private LabelAlignment labelAlignment = LabelAlignment.Left;

	/// <summary>
	/// Read as a percentage of half the label height in GetOffsetHeight, so the default of 100 adds
	/// half a label height.
	/// </summary>
	private int labelOffset = 100;

	private AxisGroup majorGridlines;

	private TickMark majorTickMark = TickMark.Outside;

	private AxisGroup minorGridlines;

	private TickMark minorTickMark = TickMark.Outside;

	private TimeUnit majorTimeUnit;

	/// <summary>
	/// NaN until a unit is assigned.
	/// </summary>
	private double majorUnit = double.NaN;

	private TimeUnit minorTimeUnit;

	private double minorUnit = double.NaN;

	private bool isDeleted;

	private NumberFormat2 title;

	private readonly AxisScaling scaling = new AxisScaling();

	private readonly AxisGroup outline = new AxisGroup();

	private TickLabelPosition tickLabelPosition = TickLabelPosition.NextTo;

	private int rotation;

	private int index;

	private readonly ChartOptions textProperties = new ChartOptions();

	private ShapeDescriptor group;

	public ChartAxis(DmlChartAxisType axisType)
	{
		this.axisType = axisType;
	}

	internal bool GetIsHidden()
	{
		return isHidden;
	}

	internal void SetIsHidden(bool value)
	{
		isHidden = value;
	}

	internal int GetTickLabelSkip()
	{
		return tickLabelSkip;
	}

	internal void SetTickLabelSkip(int value)
	{
		tickLabelSkip = value;
	}

	internal AxisPosition GetPosition()
	{
		return position;
	}

	internal void SetPosition(AxisPosition value)
	{
		position = value;
	}

	internal TimeUnit GetBaseTimeUnit()
	{
		return baseTimeUnit;
	}

	internal void SetBaseTimeUnit(TimeUnit value)
	{
		baseTimeUnit = value;
	}

	/// <summary>
	/// Returns the tick mark skip value, which GetCounterpart uses as a lookup index.
	/// </summary>
	internal int IsLocked()
	{
		return tickMarkSkip;
	}

	internal void SetTickMarkSkip(int value)
	{
		tickMarkSkip = value;
	}

	internal CrossBetween GetCrossBetween()
	{
		return crossBetween;
	}

	internal void SetCrossBetween(CrossBetween value)
	{
		crossBetween = value;
	}

	internal Crosses GetCrosses()
	{
		return crosses;
	}

	internal void SetCrosses(Crosses value)
	{
		crosses = value;
	}

	internal double GetCrossesAt()
	{
		return crossesAt;
	}

	internal void SetCrossesAt(double value)
	{
		crossesAt = value;
	}

	internal bool GetIsAutoTitled()
	{
		return isAutoTitled;
	}

	internal void SetIsAutoTitled(bool value)
	{
		isAutoTitled = value;
	}

	internal CrossingAxis GetCrossAxis()
	{
		return crossAxis;
	}

	/// <summary>
	/// A null argument is ignored and the previous cross axis stays. Otherwise the new axis gets
	/// this axis through ᜀ before it is stored.
	/// </summary>
	internal void SetCrossAxis(CrossingAxis value)
	{
		if (value != null)
		{
			value.ᜀ(this);
			crossAxis = value;
		}
	}

	internal LabelAlignment GetLabelAlignment()
	{
		return labelAlignment;
	}

	internal void SetLabelAlignment(LabelAlignment value)
	{
		labelAlignment = value;
	}

	internal int GetLabelOffset()
	{
		return labelOffset;
	}

	internal void SetLabelOffset(int value)
	{
		labelOffset = value;
	}

	internal AxisGroup GetMajorGridlines()
	{
		return majorGridlines;
	}

	internal void SetMajorGridlines(AxisGroup value)
	{
		majorGridlines = value;
	}

	internal TickMark GetMajorTickMark()
	{
		return majorTickMark;
	}

	internal void SetMajorTickMark(TickMark value)
	{
		majorTickMark = value;
	}

	internal AxisGroup GetMinorGridlines()
	{
		return minorGridlines;
	}

	internal void SetMinorGridlines(AxisGroup value)
	{
		minorGridlines = value;
	}

	internal TickMark GetMinorTickMark()
	{
		return minorTickMark;
	}

	internal void SetMinorTickMark(TickMark value)
	{
		minorTickMark = value;
	}

	internal TimeUnit GetMajorTimeUnit()
	{
		return majorTimeUnit;
	}

	internal void SetMajorTimeUnit(TimeUnit value)
	{
		majorTimeUnit = value;
	}

	internal double GetMajorUnit()
	{
		return majorUnit;
	}

	internal void SetMajorUnit(double value)
	{
		majorUnit = value;
	}

	/// <summary>
	/// Returns the minor time unit.
	/// </summary>
	internal TimeUnit IsVisible()
	{
		return minorTimeUnit;
	}

	internal void SetMinorTimeUnit(TimeUnit value)
	{
		minorTimeUnit = value;
	}

	internal double GetMinorUnit()
	{
		return minorUnit;
	}

	internal void SetMinorUnit(double value)
	{
		minorUnit = value;
	}

	internal bool GetIsDeleted()
	{
		return isDeleted;
	}

	internal void SetIsDeleted(bool value)
	{
		isDeleted = value;
	}

	internal NumberFormat2 GetTitle()
	{
		return title;
	}

	internal void SetTitle(NumberFormat2 value)
	{
		title = value;
	}

	internal AxisScaling GetScaling()
	{
		return scaling;
	}

	internal AxisGroup GetOutline()
	{
		return outline;
	}

	internal TickLabelPosition GetTickLabelPosition()
	{
		return tickLabelPosition;
	}

	internal void SetTickLabelPosition(TickLabelPosition value)
	{
		tickLabelPosition = value;
	}

	internal int GetRotation()
	{
		return rotation;
	}

	internal void SetRotation(int value)
	{
		rotation = value;
	}

	/// <summary>
	/// Returns the axis index set by SetIndex.
	/// </summary>
	internal int Position()
	{
		return index;
	}

	internal void SetIndex(int value)
	{
		index = value;
	}

	internal ChartOptions GetTextProperties()
	{
		return textProperties;
	}

	/// <summary>
	/// Gives an existing group a default text layout only when it has none. A group with a layout,
	/// or no group at all, is left untouched.
	/// </summary>
	public void Reset()
	{
		if (GetGroup() != null && GetGroup().Layout() == null)
		{
			GetGroup().SetLayout(ChartGeometry.CreateTextBlock(PdfNamedAction.DecodeString("", 7)));
		}
	}

	public ShapeDescriptor GetGroup()
	{
		return group;
	}

	ShapeDescriptor IContentBlock.Content()
	{
		return GetGroup();
	}

	public void Content(ShapeDescriptor value)
	{
		group = value;
	}

	/// <summary>
	/// Maps the stored position (not the effective one) to the same-named title side. Any unlisted
	/// value falls back to Top.
	/// </summary>
	public TitlePosition ComputeTitlePosition()
	{
		LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition axisPosition = GetPosition();
		switch (axisPosition)
		{
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom:
			return TitlePosition.Bottom;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Left;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Right;
		case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Top;
		default:
			return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition.Top;
		}
	}

	LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TitlePosition IContentBlock.Position()
	{
		return ComputeTitlePosition();
	}

	/// <summary>
	/// Always false, so IContentBlock.IsVisible also reports false for every axis.
	/// </summary>
	public bool GetOverlay()
	{
		return false;
	}

	bool IContentBlock.IsVisible()
	{
		return GetOverlay();
	}

	bool IContentBlock.IsLocked()
	{
		return false;
	}

	/// <summary>
	/// MemberwiseClone copies references, so the clone shares scaling, outline, text properties,
	/// title and gridline objects with the original. Only renderer is cleared, which makes
	/// clone.GetRenderer() build a fresh one for the clone before the original's renderer is handed
	/// it.
	/// </summary>
	internal ChartAxis Clone()
	{
		ChartAxis clone = (ChartAxis)MemberwiseClone();
		clone.renderer = null;
		GetRenderer().ᜀ(clone.GetRenderer());
		return clone;
	}

	internal void SetAxisCollection(ChartSeriesRenderer value)
	{
		axisCollection = value;
	}

	internal void SetBounds(RectangleF value)
	{
		bounds = value;
	}

	internal void SetChart(RenderContext3 value)
	{
		chart = value;
	}

	/// <summary>
	/// Compares the total label extent with the bounds height for a left or right axis, and with
	/// the width otherwise. This needs SetBounds and SetChart called first.
	/// </summary>
	internal bool FitsWithin(DataPoint2[] points)
	{
		return MeasureLabels(points) <= (double)((!IsVertical()) ? bounds.Width : bounds.Height);
	}

	/// <summary>
	/// Lays out each point's label at the bounds width and keeps the largest width and height, both
	/// starting from the text-option sum. It then multiplies the largest along-axis size by the
	/// point count and adds the padding. Example: for a vertical axis with 3 points and a tallest
	/// label of 200000, the result is 600000 plus the padding. An empty array returns the padding
	/// alone.
	/// </summary>
	private double MeasureLabels(DataPoint2[] points)
	{
		float maxHeight = ChartGeometry.GetChartSum(GetTextProperties(), chart, false);
		float maxWidth = maxHeight;
		sprᤢ textStyle = chart.ᜄ().ᜑ().ᜁ();
		CellStyle cellStyle = chart.ᜄ().ᜑ().ᜀ();
		float width = bounds.Width;
		FillStyle fillStyle = chart.ᜄ().ᜁ();
		DataPoint2[] array = points;
		foreach (DataPoint2 point in array)
		{
			Layout2 layout = ChartGeometry.CreateTextBlock(point.ᜁ());
			PlacedShape shape = PlacedShape.Create(layout, GetTextProperties(), GetOutline(), textStyle, cellStyle, width, chart, fillStyle, true);
			maxWidth = Math.Max(shape.Bounds().Width, maxWidth);
			maxHeight = Math.Max(shape.Bounds().Height, maxHeight);
		}
		// The padding is the sum for default options plus the constant, independent of this axis's
		// own text properties.
		float padding = ChartGeometry.GetChartSum(new ChartOptions(), chart, false) + LabelPadding;
		if (IsVertical())
		{
			return maxHeight * (float)points.Length + padding;
		}
		return maxWidth * (float)points.Length + padding;
	}

	internal sprᾦ GetRenderer()
	{
		if (renderer == null)
		{
			renderer = sprᾦ.ᜀ(this);
		}
		return renderer;
	}

	internal DmlChartAxisType GetAxisType()
	{
		return axisType;
	}

	/// <summary>
	/// Only Left and Right count as vertical. Top, Bottom and any other value are horizontal.
	/// </summary>
	internal bool IsVertical()
	{
		if (GetPosition() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left)
		{
			return GetPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right;
		}
		return true;
	}

	/// <summary>
	/// Throws if SetAxisCollection has not been called.
	/// </summary>
	internal ChartAxis GetCounterpart()
	{
		return axisCollection.GetSeries(IsLocked());
	}

	/// <summary>
	/// True only when the counterpart crosses between categories and this axis is a Category or
	/// Date axis. Any other cross-between setting returns false whatever the type.
	/// </summary>
	internal bool IsDateAxis()
	{
		if (GetCounterpart().GetCrossBetween() != CrossBetween.Between)
		{
			return false;
		}
		if (axisType == DmlChartAxisType.Category)
		{
			return true;
		}
		return axisType == DmlChartAxisType.Date;
	}

	/// <summary>
	/// True when the tick labels are turned off (position None).
	/// </summary>
	internal bool Content()
	{
		return GetTickLabelPosition() == TickLabelPosition.None;
	}

	/// <summary>
	/// On the low side (effective Left or Bottom), labels are drawn unless they are placed at the
	/// high end. On the other side, they are drawn only when placed at the low end. Reversed order
	/// swaps High and Low. Example: effective Right, normal order and Low gives true, while NextTo
	/// gives false.
	/// </summary>
	internal bool ShouldDrawLabels()
	{
		bool atLowSide = GetEffectivePosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left || GetEffectivePosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom;
		bool labelsAtHigh = IsReversedOrder() ? GetTickLabelPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.Low : GetTickLabelPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.High;
		bool labelsAtLow = IsReversedOrder() ? GetTickLabelPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.High : GetTickLabelPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.Low;
		if (!atLowSide)
		{
			return labelsAtLow;
		}
		if (!labelsAtHigh)
		{
			return true;
		}
		return labelsAtLow;
	}

	/// <summary>
	/// Crossing at the counterpart's far end moves a Left axis to Right and a Bottom axis to Top.
	/// Crossing at its near end moves Right to Left and Top to Bottom. Far means Max on a MinMax
	/// counterpart or Min on a MaxMin one. Other crossings, such as a crossesAt value, keep the
	/// stored position.
	/// </summary>
	internal AxisPosition GetEffectivePosition()
	{
		if ((GetCrosses() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses.Max && GetCounterpart().GetScaling().ᜁ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation.MinMax)
			|| (GetCrosses() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses.Min && GetCounterpart().GetScaling().ᜁ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation.MaxMin))
		{
			if (GetPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left)
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right;
			}
			if (GetPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom)
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top;
			}
		}
		if ((GetCrosses() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses.Min && GetCounterpart().GetScaling().ᜁ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation.MinMax)
			|| (GetCrosses() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Crosses.Max && GetCounterpart().GetScaling().ᜁ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation.MaxMin))
		{
			if (GetPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right)
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left;
			}
			if (GetPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top)
			{
				return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom;
			}
		}
		return GetPosition();
	}

	internal bool IsNextToLabels()
	{
		return GetTickLabelPosition() == TickLabelPosition.NextTo;
	}

	internal bool IsReversedOrder()
	{
		return GetScaling().ᜁ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Orientation.MaxMin;
	}

	internal bool GetIsAutoScaled()
	{
		return isAutoScaled;
	}

	internal void SetIsAutoScaled(bool value)
	{
		isAutoScaled = value;
	}

	internal bool GetIsMajorUnitAuto()
	{
		return isMajorUnitAuto;
	}

	internal void SetIsMajorUnitAuto(bool value)
	{
		isMajorUnitAuto = value;
	}

	internal bool GetIsMinorUnitAuto()
	{
		return isMinorUnitAuto;
	}

	internal void SetIsMinorUnitAuto(bool value)
	{
		isMinorUnitAuto = value;
	}

	/// <summary>
	/// Needs SetChart before the first call, since the value is measured from the chart and cached.
	/// </summary>
	internal float GetLabelHeight()
	{
		if (float.IsNaN(labelHeight))
		{
			labelHeight = ChartGeometry.GetChartSum(GetTextProperties(), chart, false);
		}
		return labelHeight;
	}

	/// <summary>
	/// A quarter of the label height, e.g. 5 for a height of 20.
	/// </summary>
	internal float GetLabelSpacing()
	{
		return GetLabelHeight() / 4f;
	}

	/// <summary>
	/// Spacing plus the offset share of the label height. Example: height 20 and offset 100 give 5
	/// + 20 × 0.5 = 15, while offset 200 gives 25.
	/// </summary>
	internal float GetOffsetHeight()
	{
		return GetLabelSpacing() + GetLabelHeight() * ((float)GetLabelOffset() / 200f);
	}

	/// <summary>
	/// Returns an empty string rather than null when no title is set.
	/// </summary>
	internal string GetTitleText()
	{
		if (GetTitle() != null)
		{
			return GetTitle().ᜁ();
		}
		return "";
	}

	/// <summary>
	/// Falls back to 1.0 when no cross axis has been set, otherwise returns the cross axis's ᜊ
	/// value.
	/// </summary>
	internal double GetCrossAxisScale()
	{
		double num = 1.0;
		if (GetCrossAxis() != null)
		{
			return GetCrossAxis().ᜊ();
		}
		return num;
	}
}
