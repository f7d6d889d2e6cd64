using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Represents the class that is used to render cartesian plane of a chart.
/// </summary>

internal class CartesianPlaneRenderer : 
	ChartPlaneRenderer
{
	#region Fields

	/// <summary>
	/// The cached maximum size of the horizontal axis labels.
	/// </summary>
	private SizeF mHzLabelSize;

	/// <summary>
	/// The cached maximum size of the vertical axis labels.
	/// </summary>
	private SizeF mVzLabelSize;

	#endregion

	#region Constructors
	
	/// <summary>
	/// Initializes a new instance of the <see cref="CartesianPlaneRenderer"/> class 
	/// using the specified horizontal, vertical axis, render context, bounds and flag.
	/// </summary>
	/// <param name="horzAxis">The horizontal axis.</param>
	/// <param name="verzAxis">The vertical axis.</param>
	/// <param name="chartPanel">The render context.</param>
	/// <param name="bounds">The plane bounds.</param>
	/// <param name="fixedSize">The flag passed to the base renderer.</param>
	internal CartesianPlaneRenderer(Axis horzAxis, Axis verzAxis, ChartRenderContext chartPanel, RectangleF bounds, bool fixedSize)
		: base(horzAxis, verzAxis,chartPanel,bounds)
	{
		// Empty means the label sizes are measured on first use.
		mHzLabelSize = SizeF.Empty;
		mVzLabelSize = SizeF.Empty;
		
		FixedMetersSize = fixedSize;
	}
	
	#endregion
	
	#region Methods
	
	/// <summary>
	/// Gets the type of the cartesian plane. In this case - always <see cref="DmlChartPlaneType.Cartesian"/>.
	/// </summary>
	public override DmlChartPlaneType GetPlaneType()
	{
		return DmlChartPlaneType.Cartesian;
	}
	
	/// <summary>
	/// Gets the vertical length of one value on the vertical axis.
	/// </summary>
	private float OneValueHeight
	{
		get
		{
			return MetersHeight / VerticalAxis.ValueRange;
		}
	}

	/// <summary>
	/// Gets the horizontal length of one value on the horizontal axis.
	/// </summary>
	private float OneValueWidth
	{
		get
		{
			return MetersWidth / HorizontalAxis.ValueRange;
		}
	}

	/// <summary>
	/// Gets the part of the vertical value range that lies below the cross point.
	/// </summary>
	private float VerticalRangeBelowCross
	{
		get
		{
			float distance;
			// On a reversed axis the part below the cross point runs from the cross point to the
			// maximum.
			if (!VerticalAxis.IsReversed)
				distance = VerticalAxis.CrossPointValue - VerticalAxis.MinimumValue;
			else
				distance = VerticalAxis.MaximumValue - VerticalAxis.CrossPointValue;
			return Math.Abs(distance);
		}
	}

	/// <summary>
	/// Gets the part of the vertical value range that lies above the cross point.
	/// </summary>
	private float VerticalRangeAboveCross
	{
		get
		{
			return VerticalAxis.ValueRange - VerticalRangeBelowCross;
		}
	}

	/// <summary>
	/// Gets the part of the horizontal value range that lies left of the cross point.
	/// </summary>
	private float HorizontalRangeBeforeCross
	{
		get
		{
			float distance;
			// On a reversed axis the part before the cross point runs from the cross point to the
			// maximum.
			if (!HorizontalAxis.IsReversed)
				distance = HorizontalAxis.CrossPointValue - HorizontalAxis.MinimumValue;
			else
				distance = HorizontalAxis.MaximumValue - HorizontalAxis.CrossPointValue;
			return Math.Abs(distance);
		}
	}

	/// <summary>
	/// Gets the part of the horizontal value range that lies right of the cross point.
	/// </summary>
	private float HorizontalRangeAfterCross
	{
		get
		{
			return HorizontalAxis.ValueRange - HorizontalRangeBeforeCross;
		}
	}

	/// <summary>
	/// Gets a value indicating whether the horizontal axis labels do not fit and are drawn tilted.
	/// </summary>
	private bool HorizontalLabelsRotated
	{
		get
		{
			// Labels are tilted when the widest label is wider than the space between labelled
			// ticks. Example: tick spacing 20 with interval 2 leaves 40, so a 45-wide label is
			// tilted.
			return HorizontalLabelsWidth > HorizontalTickSpacing * HorizontalLabelInterval;
		}
	}

	/// <summary>
	/// Gets the width of the widest vertical axis label.
	/// </summary>
	private float VerticalLabelsWidth
	{
		get
		{
			return VerticalLabelsSize.Width;
		}
	}

	/// <summary>
	/// Gets the width of the widest horizontal axis label.
	/// </summary>
	private float HorizontalLabelsWidth
	{
		get
		{
			return HorizontalLabelsSize.Width;
		}
	}

	/// <summary>
	/// Gets the height taken by the horizontal axis labels.
	/// </summary>
	private float HorizontalLabelsHeight
	{
		get
		{
			if (!HorizontalLabelsRotated)
				return HorizontalLabelsSize.Height;
			// Tilted labels take their diagonal extent, not their upright height.
			return GetRotatedExtent(HorizontalLabelsSize);
		}
	}

	/// <summary>
	/// Gets the distance between two major ticks of the vertical axis.
	/// </summary>
	private float VerticalTickSpacing
	{
		get
		{
			// n major ticks bound n - 1 gaps. Example: 5 ticks over a height of 200 are 50 apart.
			return MetersHeight / Math.Max(VerticalAxis.MajorTickMarks.Length - 1, 1);
		}
	}

	/// <summary>
	/// Gets the step between labelled ticks of the vertical axis.
	/// </summary>
	private int VerticalLabelInterval
	{
		get
		{
			return CommonRoutines.GetMajorUnitInPoints(VerticalTickSpacing, VerticalAxis.TextProperties, Context);
		}
	}

	/// <summary>
	/// Gets the distance between two major ticks of the horizontal axis.
	/// </summary>
	private float HorizontalTickSpacing
	{
		get
		{
			// n major ticks bound n - 1 gaps across the plot width.
			return MetersWidth / Math.Max(HorizontalAxis.MajorTickMarks.Length - 1, 1);
		}
	}

	/// <summary>
	/// Gets the step between labelled ticks of the horizontal axis.
	/// </summary>
	private int HorizontalLabelInterval
	{
		get
		{
			return CommonRoutines.GetMajorUnitInPoints(HorizontalTickSpacing, HorizontalAxis.TextProperties, Context);
		}
	}

	/// <summary>
	/// Gets the horizontal shift applied when values are drawn between categories.
	/// </summary>
	private float HorizontalHalfStep
	{
		get
		{
			if (HorizontalAxis.IsBetweenCategories)
				return HorizontalTickSpacing / 2f;
			return 0f;
		}
	}

	/// <summary>
	/// Gets the vertical shift applied when values are drawn between categories.
	/// </summary>
	private float VerticalHalfStep
	{
		get
		{
			if (!VerticalAxis.IsBetweenCategories)
				return 0f;
			return VerticalTickSpacing / 2f;
		}
	}

	/// <summary>
	/// Gets the maximum size of the horizontal axis labels.
	/// </summary>
	private SizeF HorizontalLabelsSize
	{
		get
		{
			// An empty size marks a size not yet measured. If every label measures zero, the
			// labels are measured again on each call.
			if (mHzLabelSize.IsEmpty)
				mHzLabelSize = GetAxisDrawSize(HorizontalAxis.MajorTickMarks, HorizontalAxis);
			return mHzLabelSize;
		}
	}

	/// <summary>
	/// Gets the maximum size of the vertical axis labels.
	/// </summary>
	private SizeF VerticalLabelsSize
	{
		get
		{
			if (mVzLabelSize.IsEmpty)
				mVzLabelSize = GetAxisDrawSize(VerticalAxis.MajorTickMarks, VerticalAxis);
			return mVzLabelSize;
		}
	}
	
	/// <summary>
	/// Gets the position of the point where the axes cross.
	/// </summary>
	/// <returns>The location of the cross point.</returns>
	public override PointF OriginPoint()
	{
		return PointF(HorizontalAxis.CrossPointValue, VerticalAxis.CrossPointValue);
	}
	
	/// <summary>
	/// Converts a data point to its position on the plane.
	/// </summary>
	/// <param name="x">The first value of the data point.</param>
	/// <param name="y">The second value of the data point.</param>
	/// <returns>The position on the plane.</returns>
	public override PointF TransformPoint(float x, float y)
	{
		// The flag decides which argument goes to the horizontal axis.
		float horizontal = IsByInversedAxix ? x : y;
		float vertical = IsByInversedAxix ? y : x;
		PointF p = PointF(horizontal, vertical);
		// Between categories, points move half a tick step right and up; up subtracts because page
		// y grows downward.
		return new PointF(p.X + HorizontalHalfStep, p.Y - VerticalHalfStep);
	}

	/// <summary>
	/// Locats the true position of render chart data point.
	/// </summary>
	/// <param name="x">The value on the horizontal axis.</param>
	/// <param name="y">The value on the vertical axis.</param>
	/// <returns>The true position of actual render.</returns>
	private PointF PointF(float x, float y)
	{
		// Values are made relative to the axis minimum before scaling. Example: minimum 0, maximum
		// 10, width 200, x = 2 gives 40, or 200 - 40 = 160 when the axis is reversed.
		x -= HorizontalAxis.MinimumValue;
		y -= VerticalAxis.MinimumValue;

		float left = HorizontalAxis.IsReversed ? MetersWidth - x * OneValueWidth : x * OneValueWidth;
		left += MetersDrawOffset1;

		// Page y grows downward, so a non-reversed vertical axis counts from the bottom of the
		// plot.
		float top = VerticalAxis.IsReversed ? y * OneValueHeight : MetersHeight - y * OneValueHeight;
		top += SecondMetersOffset;

		return new PointF(left, top);
	}
	
	/// <summary>
	/// Draws the minor and major gridlines of the horizontal axis.
	/// </summary>
	protected override void LayoutFirstAxisLabels()
	{
		PointF l1 = PointF(HorizontalAxis.CrossPointValue, VerticalAxis.MinimumValue);
		PointF l2 = PointF(HorizontalAxis.CrossPointValue, VerticalAxis.MaximumValue);

		if (HorizontalAxis.MinorGridLines != null)
			DrawGridlines(HorizontalAxis, l1, l2, true, false);

		if (HorizontalAxis.GridLines != null)
			DrawGridlines(HorizontalAxis, l1, l2, true, true);
	}
	
	/// <summary>
	/// Draws the minor and major gridlines of the vertical axis.
	/// </summary>
	protected override void LayoutSecondAxisLabels()
	{
		PointF l1 = PointF(HorizontalAxis.MinimumValue, VerticalAxis.CrossPointValue);
		PointF l2 = PointF(HorizontalAxis.MaximumValue, VerticalAxis.CrossPointValue);

		if (VerticalAxis.MinorGridLines != null)
			DrawGridlines(VerticalAxis, l1, l2, false, false);

		if (VerticalAxis.GridLines != null)
			DrawGridlines(VerticalAxis, l1, l2, false, true);
	}

	/// <summary>
	/// Draws one gridline for every tick mark of the axis.
	/// </summary>
	/// <param name="axis">The axis.</param>
	/// <param name="start">The start of the axis line.</param>
	/// <param name="end">The end of the axis line.</param>
	/// <param name="vertical"><b>true</b> to draw vertical gridlines.</param>
	/// <param name="major"><b>true</b> to use the major tick marks, otherwise the minor ones.</param>
	private void DrawGridlines(Axis axis, PointF start, PointF end, bool vertical, bool major)
	{
		AxisTickMark[] marks = major ? axis.MajorTickMarks : axis.MinorTickMarks;
		AxisTitle format = major ? axis.GridLines : axis.MinorGridLines;

		for (int i = 0; i < marks.Length; i++)
		{
			AxisTickMark tk = marks[i];
			// The same value is passed for both coordinates; only the one matching the gridline
			// direction is used below.
			PointF p = PointF(tk.Value, tk.Value);
			PointF l1 = vertical ? new PointF(p.X, start.Y) : new PointF(start.X, p.Y);
			PointF l2 = vertical ? new PointF(p.X, end.Y) : new PointF(end.X, p.Y);
			DrawGridline(l1, l2, format, major);
		}
	}

	/// <summary>
	/// Draws the horizontal axis line, its tick marks and labels.
	/// </summary>
	protected override void LayoutHorizontalTicks()
	{
		PointF l1 = PointF(HorizontalAxis.MinimumValue, VerticalAxis.CrossPointValue);
		PointF l2 = PointF(HorizontalAxis.MaximumValue, VerticalAxis.CrossPointValue);
		DrawLine(l1, l2, HorizontalAxis.LineFormat);

		for (int index = 0; index < HorizontalAxis.MajorTickMarks.Length; index++)
		{
			AxisTickMark tk = HorizontalAxis.MajorTickMarks[index];
			PointF l = PointF(tk.Value, VerticalAxis.CrossPointValue);
			// Tick marks point away from the plot, upward when the axis sits at the top.
			float newY = HorizontalAxis.Position == AxisPosition.Top
				? l.Y - HorizontalTickLength
				: l.Y + HorizontalTickLength;
			PointF p = new PointF(l.X, newY);
			DrawLine(p, l, HorizontalAxis.LineFormat);

			// Only every interval-th tick gets a label, starting with the first tick; the tick
			// marks themselves are always drawn.
			if (index % HorizontalLabelInterval == 0)
				AddTickLabel(tk, false);
		}
	}

	/// <summary>
	/// Draws the vertical axis line, its tick marks and labels.
	/// </summary>
	protected override void LayoutVerticalTicks()
	{
		PointF l1 = PointF(HorizontalAxis.CrossPointValue, VerticalAxis.MinimumValue);
		PointF l2 = PointF(HorizontalAxis.CrossPointValue, VerticalAxis.MaximumValue);
		DrawLine(l1, l2, VerticalAxis.LineFormat);

		for (int index = 0; index < VerticalAxis.MajorTickMarks.Length; index++)
		{
			AxisTickMark tk = VerticalAxis.MajorTickMarks[index];
			PointF l = PointF(HorizontalAxis.CrossPointValue, tk.Value);
			// Tick marks point away from the plot, leftward when the axis sits on the left.
			float newX = VerticalAxis.Position == AxisPosition.Left
				? l.X - VerticalTickLength
				: l.X + VerticalTickLength;
			PointF p = new PointF(newX, l.Y);
			DrawLine(p, l, VerticalAxis.LineFormat);

			// Labels are thinned out the same way on the vertical axis.
			if (index % VerticalLabelInterval == 0)
				AddTickLabel(tk, true);
		}
	}

	/// <summary>
	/// Places the label of a tick mark next to its axis.
	/// </summary>
	/// <param name="tick">The tick mark.</param>
	/// <param name="vertical"><b>true</b> for a label of the vertical axis.</param>
	protected override void LayoutDataLabel(AxisTickMark tick, bool vertical)
	{
		float x = vertical ? HorizontalAxis.LabelCrossValue : tick.Value;
		float y = vertical ? tick.Value : VerticalAxis.LabelCrossValue;
		Axis axis = vertical ? VerticalAxis : HorizontalAxis;

		PointF l = PointF(x, y);
		LabelLayout layout = tick.CreateLabelLayout(Context.Measurer, axis.TextProperties, axis.LineFormat, Context);
		float top = l.Y;
		float left = l.X;

		if (vertical)
		{
			// Labels are centred vertically on their tick, and shifted up by the half step between
			// categories.
			top += -VerticalHalfStep - layout.Bounds.Height / 2f;
			left += axis.LabelsAtStart ? -(layout.Bounds.Width + VerticalLabelsOffset) : VerticalLabelsOffset;
		}
		else
		{
			top += axis.LabelsAtStart ? HorizontalLabelsOffset : -(layout.Bounds.Height + HorizontalLabelsOffset);

			if (!HorizontalLabelsRotated)
				left += HorizontalHalfStep - layout.Bounds.Width / 2f;
			else
				left += axis.LabelsAtStart ? HorizontalHalfStep - layout.Bounds.Width : HorizontalHalfStep;
		}

		PointF p = new PointF(left, top);
		layout.Element.Transform.Translate(p.X, p.Y);

		ShapeElement shape = new ShapeElement();
		shape.AddElement((RenderElement)layout.Element);

		// The rotation turns the label about the corner nearest the axis: top-right when labels
		// sit at the start, otherwise bottom-left.
		if (!vertical && HorizontalLabelsRotated)
		{
			float pivotX = axis.LabelsAtStart ? p.X + layout.Bounds.Width : p.X;
			float pivotY = axis.LabelsAtStart ? p.Y : p.Y + layout.Bounds.Height;
			shape.Transform = new ElementTransform();
			shape.Transform.Rotate(-45f, new PointF(pivotX, pivotY));
		}

		Context.Canvas.AddElement(shape);
	}

	/// <summary>
	/// Gets the length of one data item along the category direction.
	/// </summary>
	/// <param name="count">The number of items per category.</param>
	/// <param name="percent">The gap in percent of one item.</param>
	/// <returns>The length of one item.</returns>
	internal float GetScaledLength(int count, int percent)
	{
		float spacing = IsByInversedAxix ? HorizontalTickSpacing : VerticalTickSpacing;
		// The gap counts as a fraction of one item. Example: count 3, percent 50 gives spacing /
		// 3.5.
		return spacing / (count + percent / 100f);
	}

	/// <summary>
	/// Calculates the margins that the axes and their labels need.
	/// </summary>
	protected override void LayoutAxes()
	{
		// Horizontal margins come first: the vertical margins use HorizontalLabelsHeight, which
		// depends on whether labels are tilted, which depends on the plot width those margins
		// leave. Shrinking near the cross point runs only after both sides are set.
		CalculateHorizontalMargins();
		CalculateVerticalMargins();
		CalculateMetersOffsets();
	}

	/// <summary>
	/// Calculates the left and right margins.
	/// </summary>
	private void CalculateHorizontalMargins()
	{
		if (!VerticalAxis.IsHidden && !VerticalAxis.HasNoLabels)
		{
			float labelsWidth = VerticalLabelsWidth + VerticalLabelsOffset;
			// Labels at the start sit left of the plot and take the left margin; otherwise they
			// take the right one.
			MetersDrawOffset1 = VerticalAxis.LabelsAtStart ? labelsWidth : MinimumMetersDrawOffset;
			MetersDrawOffset2 = VerticalAxis.LabelsAtStart ? MinimumMetersDrawOffset : labelsWidth;
		}

		float leftOverflow = GetLabelOverflow(true);
		float rightOverflow = GetLabelOverflow(false);

		// Widening a margin narrows the plot, which can tilt the labels and change how far they
		// overflow, so the overflow is measured again until both margins cover it. Math.Max keeps
		// each margin from ever shrinking inside the loop.
		while (MetersDrawOffset1 < leftOverflow || MetersDrawOffset2 < rightOverflow)
		{
			MetersDrawOffset1 = Math.Max(MetersDrawOffset1, leftOverflow);
			MetersDrawOffset2 = Math.Max(MetersDrawOffset2, rightOverflow);
			leftOverflow = GetLabelOverflow(true);
			rightOverflow = GetLabelOverflow(false);
		}
	}

	/// <summary>
	/// Calculates the top and bottom margins.
	/// </summary>
	private void CalculateVerticalMargins()
	{
		if (HorizontalAxis.IsHidden || HorizontalAxis.HasNoLabels)
			return;

		float labelsHeight = HorizontalLabelsHeight + HorizontalLabelsOffset;
		// Labels at the start sit below the plot and take the bottom margin; otherwise they take
		// the top one.
		SecondMetersOffset = HorizontalAxis.LabelsAtStart ? MinimumMetersOffset : labelsHeight;
		FirstMetersOffset = HorizontalAxis.LabelsAtStart ? labelsHeight : MinimumMetersOffset;
	}

	/// <summary>
	/// Shrinks the margins when the labels are drawn next to an axis that crosses inside the plane.
	/// </summary>
	private void CalculateMetersOffsets()
	{
		if (HorizontalAxis.LabelsNextToAxis)
		{
			if (HorizontalAxis.LabelsAtStart)
				FirstMetersOffset = GetMetersOffset(FirstMetersOffset, Bounds.Height, VerticalRangeBelowCross, VerticalAxis.ValueRange, MinimumMetersOffset);
			else
				SecondMetersOffset = GetMetersOffset(SecondMetersOffset, Bounds.Height, VerticalRangeAboveCross, VerticalAxis.ValueRange, MinimumMetersOffset);
		}

		if (VerticalAxis.LabelsNextToAxis)
		{
			if (VerticalAxis.LabelsAtStart)
				MetersDrawOffset1 = GetMetersOffset(MetersDrawOffset1, Bounds.Width, HorizontalRangeBeforeCross, HorizontalAxis.ValueRange, GetLabelOverflow(true));
			else
				MetersDrawOffset2 = GetMetersOffset(MetersDrawOffset2, Bounds.Width, HorizontalRangeAfterCross, HorizontalAxis.ValueRange, GetLabelOverflow(false));
		}

		// Each margin is kept at least at its minimum after shrinking.
		UpdateMetersDrawOffsets();
	}

	/// <summary>
	/// Updates the metrs draw offsets.
	/// </summary>
	private void UpdateMetersDrawOffsets()
	{
		MetersDrawOffset1 = Math.Max(MetersDrawOffset1, MinimumMetersDrawOffset);
		MetersDrawOffset2 = Math.Max(MetersDrawOffset2, MinimumMetersDrawOffset);
		SecondMetersOffset = Math.Max(SecondMetersOffset, MinimumMetersOffset);
		FirstMetersOffset = Math.Max(FirstMetersOffset, MinimumMetersOffset);
	}

	/// <summary>
	/// Gets the meters offset.
	/// </summary>
	/// <param name="offset">The current margin.</param>
	/// <param name="size">The size of the plane bounds.</param>
	/// <param name="partRange">The part of the value range outside the cross point.</param>
	/// <param name="range">The whole value range.</param>
	/// <param name="minimum">The value used when the margin is small enough.</param>
	/// <returns>The margin to use.</returns>
	private static float GetMetersOffset(float offset, float size, float partRange, float range, float minimum)
	{
		// The margin is compared with the share of the plane that lies outside the cross point.
		// Example: offset 30 on size 300 is 0.1 against a range share 20/100 = 0.2, so the minimum
		// is returned. With offset 60 the share is 0.2 against 0.1, giving (1 - 0.1) * 60 = 54.
		float offsetRatio = offset / size;
		float rangeRatio = partRange / range;
		if (offsetRatio <= rangeRatio)
			return minimum;
		return (1f - rangeRatio) * offset;
	}

	/// <summary>
	/// Gets how far the first or last horizontal axis label reaches beyond the plane.
	/// </summary>
	/// <param name="leftSide"><b>true</b> for the left side of the plane.</param>
	/// <returns>The needed margin.</returns>
	private float GetLabelOverflow(bool leftSide)
	{
		if (HorizontalAxis.IsHidden || HorizontalAxis.HasNoLabels)
			return 0f;

		bool fromStart = leftSide ? !HorizontalAxis.IsReversed : HorizontalAxis.IsReversed;
		SizeF size = GetEdgeLabelSize(fromStart);

		// An upright label is centred on its tick, so the end labels reach half their width past
		// the plot. Between categories the labels sit inside the plot and reach nothing.
		if (!HorizontalLabelsRotated)
		{
			if (HorizontalAxis.IsBetweenCategories)
				return 0f;
			return size.Width / 2f;
		}

		float extent = GetRotatedExtent(size);
		// A tilted label leans toward one side only, so only the side the labels are drawn at
		// needs the margin.
		if (HorizontalAxis.LabelsAtStart != leftSide)
			return 0f;

		// Between categories the end tick is half a step inside the edge, which absorbs that much
		// of the overflow.
		if (HorizontalAxis.IsBetweenCategories)
			return extent - HorizontalTickSpacing / 2f;
		return extent;
	}

	/// <summary>
	/// Gets the size of the first or last horizontal axis label that has content.
	/// </summary>
	/// <param name="fromStart"><b>true</b> to search from the first tick mark.</param>
	/// <returns>The label size.</returns>
	private SizeF GetEdgeLabelSize(bool fromStart)
	{
		AxisTickMark[] marks = HorizontalAxis.MajorTickMarks;
		int index = fromStart ? 0 : marks.Length - 1;
		AxisTickMark tk = marks[index];

		if (fromStart)
		{
			// Ticks without a label are skipped, so the size comes from the nearest labelled tick
			// at that end.
			while (tk.LabelState == TickLabelState.None && index < marks.Length)
				tk = marks[index++];
		}
		else
		{
			while (tk.LabelState == TickLabelState.None && index >= 0)
				tk = marks[index--];
		}

		LabelLayout layout = tk.CreateLabelLayout(Context.Measurer, HorizontalAxis.TextProperties, HorizontalAxis.LineFormat, Context);
		return layout.Bounds.Size;
	}

	/// <summary>
	/// Gets the size of the axis draw.
	/// </summary>
	/// <param name="marks">The tick marks.</param>
	/// <param name="axis">The axis.</param>
	/// <returns>The largest width and height of the labels.</returns>
	private SizeF GetAxisDrawSize(AxisTickMark[] marks, Axis axis)
	{
		float width = 0f;
		float height = 0f;

		for (int i = 0; i < marks.Length; i++)
		{
			LabelLayout layout = marks[i].CreateLabelLayout(Context.Measurer, axis.TextProperties, axis.LineFormat, Context);
			width = Math.Max(width, layout.Bounds.Width);
			height = Math.Max(height, layout.Bounds.Height);
		}

		return new SizeF(width, height);
	}

	/// <summary>
	/// Gets the extent of a label tilted by 45 degrees.
	/// </summary>
	/// <param name="size">The label size.</param>
	/// <returns>The extent of the tilted label.</returns>
	private static float GetRotatedExtent(SizeF size)
	{
		// A label tilted by 45 degrees spans w/√2 + h/√2 along each axis. Example: a 40 x 10 label
		// gives 28.28 + 7.07 = 35.36.
		float width = (float)Math.Sqrt((double)(size.Width * size.Width / 2f));
		float height = (float)Math.Sqrt((double)(size.Height * size.Height / 2f));
		return width + height;
	}

	#endregion
}
