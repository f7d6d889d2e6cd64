/// <summary>
/// Maps chart values onto a rectangular plot, draws its gridlines, axis lines, ticks and axis
/// labels, and sizes the margins that hold those labels. MapToPlot turns an (x, y) value into a
/// pixel point, using each axis's minimum, its scale (plot size over axis range) and its reversed
/// flag. LayoutAxes must run before anything that needs margins: it reserves label space for the Y
/// labels and then the X labels, and then adjusts for axes that cross inside the plot. The X and Y
/// label sizes are measured once and cached in fields. Most of the sizing helpers read those cached
/// sizes or the current tick spacing.
/// </summary>
internal class CartesianChartPlane : CartesianPlaneBase
{
	private System.Drawing.SizeF xLabelSize;

	private System.Drawing.SizeF yLabelSize;

	internal CartesianChartPlane(AxisModel primaryAxis, AxisModel secondaryAxis, RenderContext renderContext, System.Drawing.RectangleF area, bool swapAxes) : base(primaryAxis, secondaryAxis, renderContext, area)
	{
		// An empty size marks a label size as not yet measured, so GetXLabelSize and GetYLabelSize
		// measure it on first use.
		xLabelSize = System.Drawing.SizeF.Empty;
		yLabelSize = System.Drawing.SizeF.Empty;
		SetAxesSwapped(swapAxes);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType GetPlaneType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetYScale()
	{
		// Pixels per axis unit. For example, a plot 200 pixels high with a range of 50 gives 4.
		return GetPlotHeight() / yAxis.GetRange();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetXScale()
	{
		return GetPlotWidth() / xAxis.GetRange();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetYCrossOffset()
	{
		// Distance in axis units from the edge where the axis starts to the crossing value. A
		// reversed axis counts from its maximum. With min 0, max 100 and cross 25 this is 25, or
		// 75 when reversed.
		return System.Math.Abs((yAxis.IsReversed() ? (yAxis.GetMaximum() - yAxis.GetCrossValue()) : (yAxis.GetCrossValue() - yAxis.GetMinimum())));
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetYRemainder()
	{
		return yAxis.GetRange() - GetYCrossOffset();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetXCrossOffset()
	{
		return System.Math.Abs((xAxis.IsReversed() ? (xAxis.GetMaximum() - xAxis.GetCrossValue()) : (xAxis.GetCrossValue() - xAxis.GetMinimum())));
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetXRemainder()
	{
		return xAxis.GetRange() - GetXCrossOffset();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool AreXLabelsRotated()
	{
		// Labels rotate when the widest label is wider than the gap between shown labels. With a
		// spacing of 30 and an interval of 2 that gap is 60, so a label 70 wide rotates.
		return GetXLabelWidth() > GetXTickSpacing() * GetXLabelInterval();
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetYLabelWidth()
	{
		return GetYLabelSize().Width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetXLabelWidth()
	{
		return GetXLabelSize().Width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetXLabelHeight()
	{
		// Rotated labels take the vertical extent of their box turned 45 degrees instead of their
		// plain height.
		return (!AreXLabelsRotated() ? GetXLabelSize().Height : GetRotatedExtent(GetXLabelSize()));
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetYTickSpacing()
	{
		// The divisor is the number of gaps between major points, but at least 1, so one point or
		// none does not divide by zero. Five points on a 200-pixel plot give 50.
		return GetPlotHeight() / System.Math.Max(yAxis.GetMajorPoints().Length - 1, 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private int GetYLabelInterval()
	{
		return ChartMath.GetLabelInterval(GetYTickSpacing(), yAxis.GetTextFormat(), context);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetXTickSpacing()
	{
		return GetPlotWidth() / System.Math.Max(xAxis.GetMajorPoints().Length - 1, 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private int GetXLabelInterval()
	{
		return ChartMath.GetLabelInterval(GetXTickSpacing(), xAxis.GetTextFormat(), context);
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetXCategoryOffset()
	{
		// Half a tick spacing moves a value from a tick to the middle of its category slot.
		return (!xAxis.IsBetweenCategories() ? 0f : (GetXTickSpacing() / 2f));
	}

	[System.Runtime.CompilerServices.SpecialName]
	private float GetYCategoryOffset()
	{
		return (!yAxis.IsBetweenCategories() ? 0f : (GetYTickSpacing() / 2f));
	}

	[System.Runtime.CompilerServices.SpecialName]
	private System.Drawing.SizeF GetXLabelSize()
	{
		// SizeF.IsEmpty is true only when both width and height are zero, so labels that measure
		// (0,0) are measured again on every call.
		if (xLabelSize.IsEmpty)
		{
			xLabelSize = MeasureLabels(xAxis.GetMajorPoints(), xAxis);
		}
		return xLabelSize;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private System.Drawing.SizeF GetYLabelSize()
	{
		if (yLabelSize.IsEmpty)
		{
			yLabelSize = MeasureLabels(yAxis.GetMajorPoints(), yAxis);
		}
		return yLabelSize;
	}

	public override System.Drawing.PointF GetOrigin()
	{
		return MapToPlot(xAxis.GetCrossValue(), yAxis.GetCrossValue());
	}

	public override System.Drawing.PointF ToPlotPoint(float first, float second)
	{
		float xValue;
		float yValue;
		// When the axes are not swapped, first goes to Y and second to X.
		if (axesSwapped)
		{
			xValue = first;
			yValue = second;
		}
		else
		{
			xValue = second;
			yValue = first;
		}
		System.Drawing.PointF point = MapToPlot(xValue, yValue);
		// Category offsets move the point right on X and up on Y, because screen Y grows downward.
		return new System.Drawing.PointF(point.X + GetXCategoryOffset(), point.Y - GetYCategoryOffset());
	}

	private System.Drawing.PointF MapToPlot(float xValue, float yValue)
	{
		xValue -= xAxis.GetMinimum();
		yValue -= yAxis.GetMinimum();
		float x;
		float scaledX;
		if (xAxis.IsReversed())
		{
			// A reversed X axis runs from the right edge, so the scaled distance is subtracted
			// from the plot width.
			scaledX = GetPlotWidth() - xValue * GetXScale();
		}
		else
		{
			scaledX = xValue * GetXScale();
		}
		x = scaledX;
		x += leftMargin;
		float scaledY;
		if (yAxis.IsReversed())
		{
			scaledY = yValue * GetYScale();
		}
		else
		{
			// Screen Y grows downward, so an axis that is not reversed counts up from the bottom
			// edge. With min 0, range 100, height 200 and value 25, this gives 200 - 50 = 150
			// before the top margin is added.
			scaledY = GetPlotHeight() - yValue * GetYScale();
		}
		yValue = scaledY;
		yValue += topMargin;
		return new System.Drawing.PointF(x, yValue);
	}

	protected override void DrawPrimaryAxisLines()
	{
		System.Drawing.PointF start = MapToPlot(xAxis.GetCrossValue(), yAxis.GetMinimum());
		System.Drawing.PointF end = MapToPlot(xAxis.GetCrossValue(), yAxis.GetMaximum());
		// Minor gridlines are drawn before major ones, so major lines lie on top of them.
		if (xAxis.GetMinorGridlines() != null)
		{
			DrawGridLines(xAxis, start, end, true, false);
		}
		if (xAxis.GetMajorGridlines() != null)
		{
			DrawGridLines(xAxis, start, end, true, true);
		}
	}

	protected override void DrawSecondaryAxisLines()
	{
		System.Drawing.PointF start = MapToPlot(xAxis.GetMinimum(), yAxis.GetCrossValue());
		System.Drawing.PointF end = MapToPlot(xAxis.GetMaximum(), yAxis.GetCrossValue());
		if (yAxis.GetMinorGridlines() != null)
		{
			DrawGridLines(yAxis, start, end, false, false);
		}
		if (yAxis.GetMajorGridlines() != null)
		{
			DrawGridLines(yAxis, start, end, false, true);
		}
	}

	private void DrawGridLines(AxisModel axis, System.Drawing.PointF start, System.Drawing.PointF end, bool vertical, bool major)
	{
		DataPoint[] points = (major ? axis.GetMajorPoints() : axis.GetMinorPoints());
		SeriesLabelStyle style = (major ? axis.GetMajorGridlines() : axis.GetMinorGridlines());
		for (int i = 0; i < points.Length; i++)
		{
			DataPoint point = points[i];
			// The same value goes into both coordinates, and only the X of the result (vertical
			// lines) or the Y (horizontal lines) is used. The other coordinate comes from start
			// and end.
			System.Drawing.PointF location = MapToPlot(point.GetValue(), point.GetValue());
			System.Drawing.PointF from;
			System.Drawing.PointF to;
			if (vertical)
			{
				from = new System.Drawing.PointF(location.X, start.Y);
				to = new System.Drawing.PointF(location.X, end.Y);
			}
			else
			{
				from = new System.Drawing.PointF(start.X, location.Y);
				to = new System.Drawing.PointF(end.X, location.Y);
			}
			DrawLine(from, to, style, major);
		}
	}

	protected override void DrawPrimaryTicks()
	{
		System.Drawing.PointF start = MapToPlot(xAxis.GetMinimum(), yAxis.GetCrossValue());
		System.Drawing.PointF tickPoint = MapToPlot(xAxis.GetMaximum(), yAxis.GetCrossValue());
		// The axis line spans the full X range at the Y crossing value.
		DrawLine(start, tickPoint, xAxis.GetLineStyle());
		for (int i = 0; i < xAxis.GetMajorPoints().Length; i++)
		{
			DataPoint point = xAxis.GetMajorPoints()[i];
			tickPoint = MapToPlot(point.GetValue(), yAxis.GetCrossValue());
			// Ticks point down by xTickLength unless the axis sits at the top, in which case they
			// point up.
			System.Drawing.PointF tickEnd = new System.Drawing.PointF(tickPoint.X, tickPoint.Y + ((xAxis.GetPosition() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top) ? xTickLength : (0f - xTickLength)));
			DrawLine(tickEnd, tickPoint, xAxis.GetLineStyle());
			// A label is drawn on index 0 and on every GetXLabelInterval-th major point after it.
			if (i % GetXLabelInterval() == 0)
			{
				DrawAxisLabel(point, false);
			}
		}
	}

	protected override void DrawSecondaryTicks()
	{
		System.Drawing.PointF tickPoint = MapToPlot(xAxis.GetCrossValue(), yAxis.GetMinimum());
		System.Drawing.PointF end = MapToPlot(xAxis.GetCrossValue(), yAxis.GetMaximum());
		DrawLine(tickPoint, end, yAxis.GetLineStyle());
		DataPoint[] points = yAxis.GetMajorPoints();
		for (int i = 0; i < points.Length; i++)
		{
			DataPoint point = points[i];
			tickPoint = MapToPlot(xAxis.GetCrossValue(), point.GetValue());
			// Ticks point right by yTickLength unless the axis sits on the left, in which case
			// they point left.
			float x = tickPoint.X + ((yAxis.GetPosition() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left) ? yTickLength : (0f - yTickLength));
			DrawLine(new System.Drawing.PointF(x, tickPoint.Y), tickPoint, yAxis.GetLineStyle());
			if (i % GetYLabelInterval() == 0)
			{
				DrawAxisLabel(point, true);
			}
		}
	}

	protected override void DrawSeriesLabel(DataPoint point, bool onVerticalAxis)
	{
		// The label is anchored at the label crossing value of the other axis.
		float xValue = (onVerticalAxis ? xAxis.GetLabelCrossValue() : point.GetValue());
		float yValue = (onVerticalAxis ? point.GetValue() : yAxis.GetLabelCrossValue());
		AxisModel axis = (onVerticalAxis ? yAxis : xAxis);
		System.Drawing.PointF anchor = MapToPlot(xValue, yValue);
		TextLayout layout = point.CreateLabelLayout(context.GetMeasurer(), axis.GetTextFormat(), axis.GetLineStyle(), context);
		float top = anchor.Y;
		float left = anchor.X;
		if (onVerticalAxis)
		{
			float height = layout.GetBounds().Height;
			// Vertical-axis labels are centred on their value and raised by the category offset.
			top += -GetYCategoryOffset() - height / 2f;
			// Flipped labels sit to the left of the anchor, their whole width plus the gap;
			// otherwise they sit one gap to the right.
			left += (axis.HasFlippedLabels() ? (0f - (layout.GetBounds().Width + yLabelGap)) : yLabelGap);
		}
		else
		{
			// Unflipped labels sit above the anchor, their height plus the gap; flipped labels sit
			// one gap below.
			top += (axis.HasFlippedLabels() ? xLabelGap : (0f - (layout.GetBounds().Height + xLabelGap)));
			if (AreXLabelsRotated())
			{
				// A rotated label starts at the category point, or ends there when flipped, so the
				// rotation pivot lands on it. Unrotated labels are centred on the point.
				left += (axis.HasFlippedLabels() ? (GetXCategoryOffset() - layout.GetBounds().Width) : GetXCategoryOffset());
			}
			else
			{
				left += GetXCategoryOffset() - layout.GetBounds().Width / 2f;
			}
		}
		System.Drawing.PointF position = new System.Drawing.PointF(left, top);
		layout.GetShape().GetTransform().Translate(position.X, position.Y);
		ChartShape shape;
		shape = new ChartShape();
		shape.Add((ShapeElement)layout.GetShape());
		if (!onVerticalAxis && AreXLabelsRotated())
		{
			// The pivot is the label's bottom-left corner, or its top-right corner when flipped.
			// The -45 degree turn is made about that pivot.
			float pivotX = (axis.HasFlippedLabels() ? (position.X + layout.GetBounds().Width) : position.X);
			float y = position.Y;
			float y2 = y + layout.GetBounds().Height;
			float pivotY = (axis.HasFlippedLabels() ? y : y2);
			shape.SetFormat(new ShapeFormat());

			shape.GetTransform().RotateAt(-45f, new System.Drawing.PointF(pivotX, pivotY));
		}
		context.GetShapes().Add((ShapeElement)shape);
	}

	internal float GetSpacingRatio(int whole, int hundredths)
	{
		// Tick spacing of the axis picked by axesSwapped, divided by whole plus hundredths. For
		// example, spacing 50 with 2 and 50 gives 50 / 2.5 = 20.
		return (axesSwapped ? GetXTickSpacing() : GetYTickSpacing()) / (whole + hundredths / 100f);
	}

	protected override void LayoutAxes()
	{
		// The order matters: the crossing adjustment and the minimums read the margins set by the
		// two reservations.
		ReserveYLabelSpace();
		ReserveXLabelSpace();
		AdjustMarginsForCrossing();
	}

	private void AdjustMarginsForCrossing()
	{
		// When an axis crosses inside the plot, its label band may overlap the part of the plot
		// past the crossing, so FitMargin can shrink the reserved margin.
		if (xAxis.IsCrossingInPlot())
		{
			if (xAxis.HasFlippedLabels())
			{
				bottomMargin = FitMargin(bottomMargin, plotBounds.Height, GetYCrossOffset(), yAxis.GetRange(), minVerticalMargin);
			}
			else
			{
				topMargin = FitMargin(topMargin, plotBounds.Height, GetYRemainder(), yAxis.GetRange(), minVerticalMargin);
			}
		}
		if (yAxis.IsCrossingInPlot())
		{
			if (yAxis.HasFlippedLabels())
			{
				leftMargin = FitMargin(leftMargin, plotBounds.Width, GetXCrossOffset(), xAxis.GetRange(), GetLabelOverhang(true));
			}
			else
			{
				rightMargin = FitMargin(rightMargin, plotBounds.Width, GetXRemainder(), xAxis.GetRange(), GetLabelOverhang(false));
			}
		}
		ApplyMinimumMargins();
	}

	private void ApplyMinimumMargins()
	{
		leftMargin = System.Math.Max(leftMargin, minHorizontalMargin);
		rightMargin = System.Math.Max(rightMargin, minHorizontalMargin);
		topMargin = System.Math.Max(topMargin, minVerticalMargin);
		bottomMargin = System.Math.Max(bottomMargin, minVerticalMargin);
	}

	private static float FitMargin(float margin, float extent, float part, float range, float fallback)
	{
		float marginRatio = margin / extent;
		float partRatio = part / range;
		// If the margin takes a larger share of the extent than the part takes of the range, the
		// margin is scaled down by the rest of the range. Margin 80 of 400 (0.2) against part 10
		// of 100 (0.1) gives 0.9 × 80 = 72. Margin 40 of 400 (0.1) against part 30 of 100 (0.3)
		// returns the fallback.
		if (!(marginRatio <= partRatio))
		{
			return (1f - partRatio) * margin;
		}
		return fallback;
	}

	private void ReserveXLabelSpace()
	{
		if (!xAxis.IsDeleted() && !xAxis.AreLabelsHidden())
		{
			float space = GetXLabelHeight();
			space += xLabelGap;
			// Labels reserve their height plus the gap on one side and the minimum on the other. A
			// deleted axis or hidden labels leave the margins unchanged.
			topMargin = (xAxis.HasFlippedLabels() ? minVerticalMargin : space);
			bottomMargin = (xAxis.HasFlippedLabels() ? space : minVerticalMargin);
		}
	}

	private void ReserveYLabelSpace()
	{
		if (!yAxis.IsDeleted() && !yAxis.AreLabelsHidden())
		{
			float space = GetYLabelWidth();
			space += yLabelGap;
			leftMargin = (yAxis.HasFlippedLabels() ? space : minHorizontalMargin);
			rightMargin = (yAxis.HasFlippedLabels() ? minHorizontalMargin : space);
		}
		float leftOverhang = GetLabelOverhang(true);
		float rightOverhang = GetLabelOverhang(false);
		// Widens the side margins until they cover the overhang of the edge X labels. The
		// overhangs are read again on each pass because they use GetXTickSpacing, which is derived
		// from GetPlotWidth.
		while (leftMargin < leftOverhang || rightMargin < rightOverhang)
		{
			leftMargin = System.Math.Max(leftMargin, leftOverhang);
			rightMargin = System.Math.Max(rightMargin, rightOverhang);
			leftOverhang = GetLabelOverhang(true);
			rightOverhang = GetLabelOverhang(false);
		}
	}

	private float GetLabelOverhang(bool leftSide)
	{
		if (xAxis.AreLabelsHidden())
		{
			return 0f;
		}
		if (xAxis.IsDeleted())
		{
			return 0f;
		}
		// The left edge holds the axis start unless the axis is reversed.
		bool fromStart = (leftSide ? !xAxis.IsReversed() : xAxis.IsReversed());
		System.Drawing.SizeF size = GetEdgeLabelSize(fromStart);
		if (AreXLabelsRotated())
		{
			float extent = GetRotatedExtent(size);
			// Rotated labels lean to one side only, so only the side that matches the flipped
			// state gets an overhang.
			if (xAxis.HasFlippedLabels() != leftSide)
			{
				return 0f;
			}
			if (!xAxis.IsBetweenCategories())
			{
				return extent;
			}
			// Between categories, the label already sits half a spacing inside the edge, so that
			// much is subtracted.
			return extent - GetXTickSpacing() / 2f;
		}
		if (xAxis.IsBetweenCategories())
		{
			return 0f;
		}
		// An unrotated label centred on the edge tick hangs out by half its width.
		return size.Width / 2f;
	}

	private System.Drawing.SizeF GetEdgeLabelSize(bool fromStart)
	{
		int index = (fromStart ? 0 : (xAxis.GetMajorPoints().Length - 1));
		DataPoint point = xAxis.GetMajorPoints()[index];
		// Walks inward from the chosen end, passing over points whose label position is None.
		if (fromStart)
		{
			while (point.GetLabelPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.None && index < xAxis.GetMajorPoints().Length)
			{
				point = xAxis.GetMajorPoints()[index++];
			}
		}
		else
		{
			while (point.GetLabelPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickLabelPosition.None && index >= 0)
			{
				point = xAxis.GetMajorPoints()[index--];
			}
		}
		TextLayout layout = point.CreateLabelLayout(context.GetMeasurer(), xAxis.GetTextFormat(), xAxis.GetLineStyle(), context);
		System.Drawing.RectangleF labelBounds = layout.GetBounds();
		return labelBounds.Size;
	}

	private System.Drawing.SizeF MeasureLabels(DataPoint[] points, AxisModel axis)
	{
		float width = 0f;
		float height = 0f;
		for (int i = 0; i < points.Length; i++)
		{
			DataPoint point = points[i];
			TextLayout layout = point.CreateLabelLayout(context.GetMeasurer(), axis.GetTextFormat(), axis.GetLineStyle(), context);
			// Width and height are maximised separately, so they may come from different labels.
			// No points give (0,0).
			width = System.Math.Max(width, layout.GetBounds().Width);
			height = System.Math.Max(height, layout.GetBounds().Height);
		}
		return new System.Drawing.SizeF(width, height);
	}

	private static float GetRotatedExtent(System.Drawing.SizeF size)
	{
		// Each side of a box turned 45 degrees spans its length divided by √2. A 40×10 box gives
		// 28.28 + 7.07 = 35.36.
		float widthPart = (float)System.Math.Sqrt(size.Width * size.Width / 2f);
		float heightPart = (float)System.Math.Sqrt(size.Height * size.Height / 2f);
		return widthPart + heightPart;
	}
}
