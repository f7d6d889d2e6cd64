/*
 * Turns chart data into positions on a rectangular plot and draws gridlines, axis lines, tick
 * marks and tick labels from those positions. MapToPlot is the shared conversion: every drawing
 * method and every label placement passes category and value coordinates through it, so all of
 * them depend on the current insets and axis ranges. CalculateInsets sizes the margins in a fixed
 * order: value-label space first, then category-label space, then cuts for axes that cross inside
 * the plot, then minimum margins. Label sizes are measured once and cached in two fields for later
 * reads.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class CartesianPlaneRenderer : ChartPlane
{
	/// <summary>
	/// Widest and tallest category label, measured lazily by CategoryLabelSize.
	/// </summary>
	private SizeF cachedCategorySize;

	private SizeF cachedValueSize;

	/// <summary>
	/// Both caches start empty, so the first read of either label size measures the labels.
	/// </summary>
	internal CartesianPlaneRenderer(ChartAxis categoryAxis, ChartAxis valueAxis, ChartContext context, RectangleF plotBounds, bool rotated) : base(categoryAxis, valueAxis, context, plotBounds)
	{
		cachedCategorySize = SizeF.Empty;
		cachedValueSize = SizeF.Empty;
		Initialize(rotated);
	}

	public override DmlChartPlaneType PlaneType
	{
		get
		{
			return DmlChartPlaneType.Cartesian;
		}
	}

	private float ValueScale
	{
		get
		{
			return GetPlotHeight() / ValueAxis.ValueExtent;
		}
	}

	private float CategoryScale
	{
		get
		{
			return GetPlotWidth() / CategoryAxis.ValueExtent;
		}
	}

	private float ValueCrossingOffset
	{
		get
		{
			// Distance from the start of the axis to the crossing point, counted from MaxValue
			// when the axis is reversed; for example, min 0, crossing 25 and not reversed gives
			// 25.
			float num = (!ValueAxis.IsReversed) ? (ValueAxis.CrossingPosition - ValueAxis.MinValue) : (ValueAxis.MaxValue - ValueAxis.CrossingPosition);
			return Math.Abs(num);
		}
	}

	private float ValueCrossingRemainder
	{
		get
		{
			// Part of the value range on the far side of the crossing; with extent 100 and offset
			// 25 this is 75.
			return ValueAxis.ValueExtent - ValueCrossingOffset;
		}
	}

	private float CategoryCrossingOffset
	{
		get
		{
			float num = (!CategoryAxis.IsReversed) ? (CategoryAxis.CrossingPosition - CategoryAxis.MinValue) : (CategoryAxis.MaxValue - CategoryAxis.CrossingPosition);
			return Math.Abs(num);
		}
	}

	private float CategoryCrossingRemainder
	{
		get
		{
			return CategoryAxis.ValueExtent - CategoryCrossingOffset;
		}
	}

	private bool CategoryLabelsRotated
	{
		get
		{
			// Labels are treated as rotated when the widest one is wider than the space between
			// the labels actually shown; for example, width 50 against interval 20 and skip 2 (40)
			// rotates them.
			return CategoryLabelWidth > CategoryInterval * CategoryLabelSkip;
		}
	}

	private float ValueLabelWidth
	{
		get
		{
			return ValueLabelSize.Width;
		}
	}

	private float CategoryLabelWidth
	{
		get
		{
			return CategoryLabelSize.Width;
		}
	}

	private float CategoryLabelHeight
	{
		get
		{
			float result;
			if (CategoryLabelsRotated)
			{
				// A rotated label takes its projected height at 45 degrees rather than its own
				// height.
				result = GetRotatedExtent(CategoryLabelSize);
			}
			else
			{
				result = CategoryLabelSize.Height;
			}
			return result;
		}
	}

	private float ValueInterval
	{
		get
		{
			// Fewer than two keep the divisor at one.
			return GetPlotHeight() / Math.Max(ValueAxis.SeriesPoints.Length - 1, 1);
		}
	}

	private int ValueLabelSkip
	{
		get
		{
			return ShapeStyler.GetLabelSkip(ValueInterval, ValueAxis.TextProperties, ChartContext2);
		}
	}

	private float CategoryInterval
	{
		get
		{
			return GetPlotWidth() / Math.Max(CategoryAxis.SeriesPoints.Length - 1, 1);
		}
	}

	private int CategoryLabelSkip
	{
		get
		{
			return ShapeStyler.GetLabelSkip(CategoryInterval, CategoryAxis.TextProperties, ChartContext2);
		}
	}

	private float CategoryOffset
	{
		get
		{
			float result;
			if (!CategoryAxis.HasDateAxis)
			{
				result = 0f;
			}
			else
			{
				// On a date axis, points sit half an interval in from the tick, in the middle of
				// their slot.
				result = CategoryInterval / 2f;
			}
			return result;
		}
	}

	private float ValueOffset
	{
		get
		{
			float result;
			if (!ValueAxis.HasDateAxis)
			{
				result = 0f;
			}
			else
			{
				result = ValueInterval / 2f;
			}
			return result;
		}
	}

	private SizeF CategoryLabelSize
	{
		get
		{
			// SizeF.IsEmpty is true only for 0 by 0, so if every label measures zero the labels
			// are measured again on each read.
			if (cachedCategorySize.IsEmpty)
			{
				cachedCategorySize = MeasureLabels(CategoryAxis.SeriesPoints, CategoryAxis);
			}
			return cachedCategorySize;
		}
	}

	private SizeF ValueLabelSize
	{
		get
		{
			if (cachedValueSize.IsEmpty)
			{
				cachedValueSize = MeasureLabels(ValueAxis.SeriesPoints, ValueAxis);
			}
			return cachedValueSize;
		}
	}

	public override PointF GetOrigin()
	{
		return MapToPlot(CategoryAxis.CrossingPosition, ValueAxis.CrossingPosition);
	}

	public override PointF TransformPoint(float first, float second)
	{
		// Unrotated charts pass the value first and the category second; rotated charts pass them
		// the other way round.
		float x = isRotated ? first : second;
		float y = isRotated ? second : first;
		PointF value = MapToPlot(x, y);
		// Shifts right and up by half an interval on date axes, so points land between ticks.
		return new PointF(value.X + CategoryOffset, value.Y - ValueOffset);
	}

	private PointF MapToPlot(float categoryValue, float valueValue)
	{
		// Coordinates are made relative to each axis minimum before scaling.
		categoryValue -= CategoryAxis.MinValue;
		valueValue -= ValueAxis.MinValue;
		float x = CategoryAxis.IsReversed ? (GetPlotWidth() - categoryValue * CategoryScale) : (categoryValue * CategoryScale);
		x += leftInset;
		// Screen y grows downward, so an unreversed value axis is flipped: with min 0, max 100 and
		// plot height 200, value 25 gives 200 - 25 * 2 = 150, before the inset is added.
		float y = ValueAxis.IsReversed ? (valueValue * ValueScale) : (GetPlotHeight() - valueValue * ValueScale);
		y += bottomInset;
		return new PointF(x, y);
	}

	protected override void DrawCategoryGridlines()
	{
		PointF fromPoint = MapToPlot(CategoryAxis.CrossingPosition, ValueAxis.MinValue);
		PointF toPoint = MapToPlot(CategoryAxis.CrossingPosition, ValueAxis.MaxValue);
		// Minor lines are drawn before major ones, so major lines are painted over them.
		if (CategoryAxis.MinorGridlines != null)
		{
			DrawGridlines(CategoryAxis, fromPoint, toPoint, true, false);
		}
		if (CategoryAxis.MajorGridlines != null)
		{
			DrawGridlines(CategoryAxis, fromPoint, toPoint, true, true);
		}
	}

	protected override void DrawValueGridlines()
	{
		PointF fromPoint = MapToPlot(CategoryAxis.MinValue, ValueAxis.CrossingPosition);
		PointF toPoint = MapToPlot(CategoryAxis.MaxValue, ValueAxis.CrossingPosition);
		if (ValueAxis.MinorGridlines != null)
		{
			DrawGridlines(ValueAxis, fromPoint, toPoint, false, false);
		}
		if (ValueAxis.MajorGridlines != null)
		{
			DrawGridlines(ValueAxis, fromPoint, toPoint, false, true);
		}
	}

	private void DrawGridlines(ChartAxis axis, PointF start, PointF end, bool isCategory, bool isMajor)
	{
		ChartLines chartLines = (!isMajor) ? axis.MinorGridlines : axis.MajorGridlines;
		// Minor lines fall on AxisPoints and major lines on SeriesPoints.
		DataValue[] array = (!isMajor) ? axis.AxisPoints : axis.SeriesPoints;
		for (int i = 0; i < array.Length; i++)
		{
			DataValue dataValue = array[i];
			// The same number is mapped as both coordinates; only X is used for category lines and
			// only Y for value lines, and the other end comes from start or end.
			PointF pointF = MapToPlot(dataValue.GetValue(), dataValue.GetValue());
			PointF fromPoint = (!isCategory) ? new PointF(start.X, pointF.Y) : new PointF(pointF.X, start.Y);
			PointF toPoint = (!isCategory) ? new PointF(end.X, pointF.Y) : new PointF(pointF.X, end.Y);
			DrawGridline(fromPoint, toPoint, chartLines, isMajor);
		}
	}

	protected override void DrawCategoryAxis()
	{
		PointF pointF = MapToPlot(CategoryAxis.MinValue, ValueAxis.CrossingPosition);
		PointF toPoint = MapToPlot(CategoryAxis.MaxValue, ValueAxis.CrossingPosition);
		DrawLine(pointF, toPoint, CategoryAxis.ShapeProperties);
		for (int i = 0; i < CategoryAxis.SeriesPoints.Length; i++)
		{
			DataValue dataValue = CategoryAxis.SeriesPoints[i];
			PointF pointF2 = MapToPlot(dataValue.GetValue(), ValueAxis.CrossingPosition);
			// Ticks point upward from an axis at the top and downward otherwise.
			float y = (CategoryAxis.Position == AxisPosition.Top) ? (pointF2.Y - verticalTickOffset) : (pointF2.Y + verticalTickOffset);
			PointF toPoint2 = new PointF(pointF2.X, y);
			DrawLine(toPoint2, pointF2, CategoryAxis.ShapeProperties);
			// Labels go on indices 0, skip, 2 * skip and so on; with skip 3 that is 0, 3, 6.
			if (i % CategoryLabelSkip == 0)
			{
				DrawTickLabel(dataValue, false);
			}
		}
	}

	protected override void DrawValueAxis()
	{
		PointF pointF = MapToPlot(CategoryAxis.CrossingPosition, ValueAxis.MinValue);
		PointF toPoint = MapToPlot(CategoryAxis.CrossingPosition, ValueAxis.MaxValue);
		DrawLine(pointF, toPoint, ValueAxis.ShapeProperties);
		for (int i = 0; i < ValueAxis.SeriesPoints.Length; i++)
		{
			DataValue dataValue = ValueAxis.SeriesPoints[i];
			PointF pointF2 = MapToPlot(CategoryAxis.CrossingPosition, dataValue.GetValue());
			// Ticks point left for an axis on the left and right otherwise.
			float x = (ValueAxis.Position == AxisPosition.Left) ? (pointF2.X - horizontalTickOffset) : (pointF2.X + horizontalTickOffset);
			PointF toPoint2 = new PointF(x, pointF2.Y);
			DrawLine(toPoint2, pointF2, ValueAxis.ShapeProperties);
			if (i % ValueLabelSkip == 0)
			{
				DrawTickLabel(dataValue, true);
			}
		}
	}

	/// <summary>
	/// Places a label by mapping the tick value with the other axis's LabelPosition, then moving
	/// the label relative to that point according to the axis and ShouldOffsetLabels, and rotating
	/// category labels when they are too wide.
	/// </summary>
	protected override void RenderTickLabel(DataValue value, bool isValueAxis)
	{
		float categoryValue = (!isValueAxis) ? value.GetValue() : CategoryAxis.LabelPosition;
		float valueValue = (!isValueAxis) ? ValueAxis.LabelPosition : value.GetValue();
		ChartAxis chartAxis = (!isValueAxis) ? CategoryAxis : ValueAxis;
		PointF pointF = MapToPlot(categoryValue, valueValue);
		ChartLabel chartLabel = value.CreateLabel(ChartContext2.GetTextRenderer(), chartAxis.TextProperties, chartAxis.ShapeProperties, ChartContext2);
		float num = pointF.Y;
		float num2 = pointF.X;
		if (isValueAxis)
		{
			// Centres the label vertically on its tick, and includes the half-interval shift used
			// for date axes.
			num += -ValueOffset - chartLabel.GetBounds().Height / 2f;
			float num4;
			if (!chartAxis.ShouldOffsetLabels)
			{
				num4 = labelGap;
			}
			else
			{
				// With offset labels, the label ends labelGap before the point; otherwise it
				// starts labelGap after it.
				num4 = 0f - (chartLabel.GetBounds().Width + labelGap);
			}
			num2 += num4;
		}
		else
		{
			float num9;
			if (!chartAxis.ShouldOffsetLabels)
			{
				num9 = 0f - (chartLabel.GetBounds().Height + titleGap);
			}
			else
			{
				num9 = titleGap;
			}
			num += num9;
			if (!CategoryLabelsRotated)
			{
				// Unrotated category labels are centred on their point.
				num2 += CategoryOffset - chartLabel.GetBounds().Width / 2f;
			}
			else
			{
				float num6;
				if (!chartAxis.ShouldOffsetLabels)
				{
					num6 = CategoryOffset;
				}
				else
				{
					// Rotated offset labels end at the point, so they can turn about their
					// trailing corner.
					num6 = CategoryOffset - chartLabel.GetBounds().Width;
				}
				num2 += num6;
			}
		}
		PointF pointF2 = new PointF(num2, num);
		chartLabel.GetElement().GetTransform().Translate(pointF2.X, pointF2.Y);
		ContentStream contentStream = new ContentStream();
		contentStream.Add(chartLabel.GetElement());
		if (!isValueAxis && CategoryLabelsRotated)
		{
			// Rotation pivot is (x + width, y) for offset labels and (x, y + height) otherwise,
			// the corner nearest the axis point.
			float num11 = chartAxis.ShouldOffsetLabels ? (pointF2.X + chartLabel.GetBounds().Width) : pointF2.X;
			float num13 = chartAxis.ShouldOffsetLabels ? pointF2.Y : (pointF2.Y + chartLabel.GetBounds().Height);
			contentStream.SetTransform(new TransformMatrix2());
			contentStream.GetTransform().RotateAt(-45f, new PointF(num11, num13));
		}
		ChartContext2.GetContent().Add(contentStream);
	}

	internal float GetItemWidth(int count, int gapPercent)
	{
		float num;
		if (isRotated)
		{
			num = CategoryInterval;
		}
		else
		{
			num = ValueInterval;
		}
		// Splits one interval among count items plus a gap given in percent of an item; interval
		// 60, count 2 and gap 150 give 60 / 3.5, about 17.1.
		return num / ((float)count + (float)gapPercent / 100f);
	}

	protected override void CalculateInsets()
	{
		CalculateValueLabelInsets();
		CalculateCategoryLabelInsets();
		// Must run last: it reads the label insets set by the two calls before it and then
		// enforces the minimums.
		AdjustForAxisCrossing();
	}

	private void AdjustForAxisCrossing()
	{
		if (CategoryAxis.IsLabelNextToAxis)
		{
			if (CategoryAxis.ShouldOffsetLabels)
			{
				// Category-label space is cut in proportion to where the value axis crosses, or
				// dropped to the minimum.
				rightInset = AdjustInset(rightInset, bounds.Height, ValueCrossingOffset, ValueAxis.ValueExtent, minVerticalInset);
			}
			else
			{
				bottomInset = AdjustInset(bottomInset, bounds.Height, ValueCrossingRemainder, ValueAxis.ValueExtent, minVerticalInset);
			}
		}
		if (ValueAxis.IsLabelNextToAxis)
		{
			if (ValueAxis.ShouldOffsetLabels)
			{
				leftInset = AdjustInset(leftInset, bounds.Width, CategoryCrossingOffset, CategoryAxis.ValueExtent, GetCategoryLabelOverhang(true));
			}
			else
			{
				topInset = AdjustInset(topInset, bounds.Width, CategoryCrossingRemainder, CategoryAxis.ValueExtent, GetCategoryLabelOverhang(false));
			}
		}
		ApplyMinimumInsets();
	}

	private void ApplyMinimumInsets()
	{
		leftInset = Math.Max(leftInset, minHorizontalInset);
		topInset = Math.Max(topInset, minHorizontalInset);
		bottomInset = Math.Max(bottomInset, minVerticalInset);
		rightInset = Math.Max(rightInset, minVerticalInset);
	}

	/// <summary>
	/// Compares the inset's share of the total size with the crossing's share of the axis range;
	/// current 120 of 400 (0.3) against 25 of 100 (0.25) gives 0.75 * 120 = 90, while current 40
	/// (0.1) gives the minimum.
	/// </summary>
	private static float AdjustInset(float current, float total, float crossingOffset, float extent, float minimum)
	{
		float num = current / total;
		float num4 = crossingOffset / extent;
		float result;
		if (num > num4)
		{
			result = (1f - num4) * current;
		}
		else
		{
			result = minimum;
		}
		return result;
	}

	private void CalculateCategoryLabelInsets()
	{
		if (!CategoryAxis.HasNoLabels && !CategoryAxis.Delete)
		{
			// Category labels reserve their height plus titleGap on the right with offset labels,
			// and at the bottom otherwise.
			float num = CategoryLabelHeight + titleGap;
			rightInset = ((!CategoryAxis.ShouldOffsetLabels) ? minVerticalInset : num);
			bottomInset = ((!CategoryAxis.ShouldOffsetLabels) ? num : minVerticalInset);
		}
	}

	private void CalculateValueLabelInsets()
	{
		if (!ValueAxis.HasNoLabels && !ValueAxis.Delete)
		{
			// Value labels reserve their width plus labelGap on the left with offset labels, and
			// at the top otherwise.
			float num = ValueLabelWidth + labelGap;
			leftInset = ((!ValueAxis.ShouldOffsetLabels) ? minHorizontalInset : num);
			topInset = ((!ValueAxis.ShouldOffsetLabels) ? num : minHorizontalInset);
		}
		float num2 = GetCategoryLabelOverhang(true);
		float num3 = GetCategoryLabelOverhang(false);
		// Raises both insets to cover the overhang of the first and last category labels.
		// Overhangs are read again after each raise because they go through CategoryInterval,
		// which divides GetPlotWidth; the loop stops only when a pass finds both insets already
		// covering them.
		do
		{
			if (leftInset >= num2 && topInset >= num3)
			{
				break;
			}
			leftInset = Math.Max(leftInset, num2);
			topInset = Math.Max(topInset, num3);
			num2 = GetCategoryLabelOverhang(true);
			num3 = GetCategoryLabelOverhang(false);
		}
		while (true);
	}

	private float GetCategoryLabelOverhang(bool isLeading)
	{
		float result;
		if (CategoryAxis.Delete || CategoryAxis.HasNoLabels)
		{
			result = 0f;
		}
		else
		{
			// The leading edge shows the first label unless the axis is reversed.
			bool fromStart = isLeading ? !CategoryAxis.IsReversed : CategoryAxis.IsReversed;
			SizeF sizeF = GetEdgeCategoryLabelSize(fromStart);
			if (!CategoryLabelsRotated)
			{
				// Unrotated labels stick out by half their width; date-axis labels sit inside
				// their slots and stick out by nothing.
				result = CategoryAxis.HasDateAxis ? 0f : (sizeF.Width / 2f);
			}
			else if (isLeading != CategoryAxis.ShouldOffsetLabels)
			{
				// Rotated labels lean toward one side only, which depends on ShouldOffsetLabels;
				// the other side gets no overhang.
				result = 0f;
			}
			else
			{
				float extent = GetRotatedExtent(sizeF);
				result = CategoryAxis.HasDateAxis ? (extent - CategoryInterval / 2f) : extent;
			}
		}
		return result;
	}

	private SizeF GetEdgeCategoryLabelSize(bool fromStart)
	{
		// Needs at least one series point, because the starting index is read before any check.
		DataValue[] points = CategoryAxis.SeriesPoints;
		int i = fromStart ? 0 : (points.Length - 1);
		DataValue dataValue = points[i];
		// Scans inward for the first point with non-empty text; if all are empty, the scan stops
		// at the far end and that point is measured.
		if (fromStart)
		{
			while ((int)dataValue.GetTextLength() == 0 && i < points.Length)
			{
				dataValue = points[i++];
			}
		}
		else
		{
			while ((int)dataValue.GetTextLength() == 0 && i >= 0)
			{
				dataValue = points[i--];
			}
		}
		ChartLabel chartLabel = dataValue.CreateLabel(ChartContext2.GetTextRenderer(), CategoryAxis.TextProperties, CategoryAxis.ShapeProperties, ChartContext2);
		return chartLabel.GetBounds().Size;
	}

	private SizeF MeasureLabels(DataValue[] values, ChartAxis axis)
	{
		float num = 0f;
		float num2 = 0f;
		for (int i = 0; i < values.Length; i++)
		{
			DataValue dataValue = values[i];
			ChartLabel chartLabel = dataValue.CreateLabel(ChartContext2.GetTextRenderer(), axis.TextProperties, axis.ShapeProperties, ChartContext2);
			// Width and height are maximised separately, so they may come from different labels;
			// no values gives 0 by 0.
			num = Math.Max(num, chartLabel.GetBounds().Width);
			num2 = Math.Max(num2, chartLabel.GetBounds().Height);
		}
		return new SizeF(num, num2);
	}

	private static float GetRotatedExtent(SizeF size)
	{
		// Height of a box turned 45 degrees: width and height each add their length divided by the
		// square root of two; 20 by 10 gives about 14.14 + 7.07 = 21.21.
		float num = (float)Math.Sqrt(size.Width * size.Width / 2f);
		float num2 = (float)Math.Sqrt(size.Height * size.Height / 2f);
		return num + num2;
	}
}
