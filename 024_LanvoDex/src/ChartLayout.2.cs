/*
 * Turns category and value coordinates into pixel positions inside a two-axis plot, and uses that
 * mapping to draw gridlines, axis lines, tick marks, axis labels and an optional data table.
 * LayoutChart first sets the four margins in a fixed order: value-label space, category-label
 * fitting (which can wrap or rotate those labels), data table, crossing adjustments, then
 * minimums. MapPoint then reads LeftMargin and TopMargin to place every drawn element. Scale
 * factors, step widths and label intervals are computed from PlotWidth and PlotHeight on every
 * read rather than stored. IsColumnLayout decides which incoming coordinate is the category one
 * and which axis the data table follows.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartLayout : BasePlane
{
	/// <summary>
	/// Returns the pixel point where the axes meet, taken from each scale's cross value.
	/// </summary>
	public override PointF OriginPoint()
	{
		return MapPoint(CategoryAxis.Scale().CrossValue(), ValueAxis.Scale().CrossValue());
	}

	/// <summary>
	/// With column layout x is the category coordinate and y the value one; otherwise they swap.
	/// The half steps move the point right and up into the middle of a slot when an axis sits
	/// between categories.
	/// </summary>
	public override PointF TransformPoint(float x, float y)
	{
		float categoryValue = IsColumnLayout ? x : y;
		float valueValue = IsColumnLayout ? y : x;
		PointF point = MapPoint(categoryValue, valueValue);
		return new PointF(point.X + CategoryHalfStep, point.Y - ValueHalfStep);
	}

	/// <summary>
	/// Each coordinate is shifted by its scale minimum and multiplied by pixels per unit. Example:
	/// category minimum 0, range 4, PlotWidth 200, LeftMargin 30. Value 1 gives 1 * 50 = 50, so x =
	/// 80. With the axis reversed it gives 200 - 50 = 150, so x = 180.
	/// </summary>
	protected PointF MapPoint(float categoryValue, float valueValue)
	{
		categoryValue -= CategoryAxis.Scale().Minimum();
		valueValue -= ValueAxis.Scale().Minimum();
		float x;
		if (CategoryAxis.IsReversed())
		{
			x = PlotWidth() - categoryValue * CategoryScaleFactor;
		}
		else
		{
			x = categoryValue * CategoryScaleFactor;
		}
		x += LeftMargin;
		float y;
		if (ValueAxis.IsReversed())
		{
			y = valueValue * ValueScaleFactor;
		}
		else
		{
			// Screen y grows downward, so an unreversed value axis measures up from the bottom of
			// the plot.
			y = PlotHeight() - valueValue * ValueScaleFactor;
		}
		y += TopMargin;
		return new PointF(x, y);
	}

	/// <summary>
	/// Vertical gridlines at category positions run from the value minimum to the value maximum.
	/// Minor lines are drawn before major lines, and each set is drawn only when its format exists.
	/// </summary>
	protected override void DrawCategoryAxis()
	{
		PointF startPoint = MapPoint(CategoryAxis.Scale().CrossValue(), ValueAxis.Scale().Minimum());
		PointF endPoint = MapPoint(CategoryAxis.Scale().CrossValue(), ValueAxis.Scale().Maximum());
		if (CategoryAxis.MinorGridLines() != null)
		{
			DrawAxisSegment(CategoryAxis, startPoint, endPoint, true, false);
		}
		if (CategoryAxis.MajorGridLines() != null)
		{
			DrawAxisSegment(CategoryAxis, startPoint, endPoint, true, true);
		}
	}

	/// <summary>
	/// Horizontal gridlines at value positions run across the whole category range, minor first,
	/// then major.
	/// </summary>
	protected override void DrawValueAxis()
	{
		PointF startPoint = MapPoint(CategoryAxis.Scale().Minimum(), ValueAxis.Scale().CrossValue());
		PointF endPoint = MapPoint(CategoryAxis.Scale().Maximum(), ValueAxis.Scale().CrossValue());
		if (ValueAxis.MinorGridLines() != null)
		{
			DrawAxisSegment(ValueAxis, startPoint, endPoint, false, false);
		}
		if (ValueAxis.MajorGridLines() != null)
		{
			DrawAxisSegment(ValueAxis, startPoint, endPoint, false, true);
		}
	}

	protected virtual void DrawAxisSegment(AxisBase axis, PointF startPoint, PointF endPoint, bool isCategoryAxis, bool isMajor)
	{
		PlaneSeriesItem[] items = isMajor ? axis.Scale().MajorItems() : axis.Scale().MinorItems();
		SeriesData gridLines = isMajor ? axis.MajorGridLines() : axis.MinorGridLines();
		int counter = 0;
		while (counter < items.Length)
		{
			PlaneSeriesItem item = items[counter];
			// The item value is passed as both coordinates. Only the X part (category) or the Y
			// part (value) of the result is used; the other end of the line comes from startPoint
			// and endPoint.
			PointF point = MapPoint(item.Value(), item.Value());
			PointF lineStart = isCategoryAxis ? new PointF(point.X, startPoint.Y) : new PointF(startPoint.X, point.Y);
			PointF lineEnd = isCategoryAxis ? new PointF(point.X, endPoint.Y) : new PointF(endPoint.X, point.Y);
			DrawGridLine(lineStart, lineEnd, gridLines, isMajor);
			counter++;
		}
	}

	/// <summary>
	/// Opens a renderer group, draws the category axis line at the value cross value, then its
	/// ticks and labels, and closes the group. BeginGroup and EndGroup must stay paired around
	/// every drawing call.
	/// </summary>
	protected override AxisLabel CreateCategoryAxisGroup()
	{
		PointF startPoint = MapPoint(CategoryAxis.Scale().Minimum(), ValueAxis.Scale().CrossValue());
		PointF endPoint = MapPoint(CategoryAxis.Scale().Maximum(), ValueAxis.Scale().CrossValue());
		AxisLabel group = new AxisLabel();
		Renderer.BeginGroup(group);
		DrawLine(startPoint, endPoint, CategoryAxis.LineFormat());
		int counter = 0;
		while (counter < CategoryAxis.Scale().MajorItems().Length)
		{
			PlaneSeriesItem item = CategoryAxis.Scale().MajorItems()[counter];
			if (item.IsVisible())
			{
				PointF point = MapPoint(item.Value(), ValueAxis.Scale().CrossValue());
				if (CategoryAxis.MajorTickMark() != TickMark.None)
				{
					float startY = point.Y;
					float endY = point.Y;
					// Cross ticks extend both ways. Inside and Outside move only startY, one tick
					// length away from the axis, so endY stays on the axis line.
					switch (CategoryAxis.MajorTickMark())
					{
						case TickMark.Cross:
							startY += CategoryAxis.TickLength();
							endY -= CategoryAxis.TickLength();
							break;
						case TickMark.Inside:
							startY += CategoryAxis.Position() == AxisPosition.Top ? CategoryAxis.TickLength() : -CategoryAxis.TickLength();
							break;
						case TickMark.Outside:
							startY += CategoryAxis.Position() == AxisPosition.Bottom ? CategoryAxis.TickLength() : -CategoryAxis.TickLength();
							break;
					}
					// The first tick is always drawn, and a skip of 0 draws every tick. Otherwise
					// only every n-th tick is drawn: a skip of 3 draws counters 0, 3, 6.
					if (counter == 0 || CategoryAxis.TickMarkSkip() == 0 || counter % CategoryAxis.TickMarkSkip() == 0)
					{
						DrawLine(new PointF(point.X, startY), new PointF(point.X, endY), CategoryAxis.LineFormat());
					}
				}
				// With a data table in column layout no category labels are drawn. Otherwise every
				// CategoryLabelInterval-th item is labelled, for example 0, 2, 4 for an interval
				// of 2. Hidden items still advance the counter.
				if ((DataTableLayout == null || !IsColumnLayout) && counter % CategoryLabelInterval == 0)
				{
					RenderAxisLabel(item, false);
				}
			}
			counter++;
		}
		Renderer.EndGroup();
		return group;
	}

	/// <summary>
	/// Same structure as the category group, but the axis line runs vertically at the category
	/// cross value and the ticks are horizontal.
	/// </summary>
	protected override AxisLabel CreateValueAxisGroup()
	{
		PointF startPoint = MapPoint(CategoryAxis.Scale().CrossValue(), ValueAxis.Scale().Minimum());
		PointF endPoint = MapPoint(CategoryAxis.Scale().CrossValue(), ValueAxis.Scale().Maximum());
		AxisLabel group = new AxisLabel();
		Renderer.BeginGroup(group);
		DrawLine(startPoint, endPoint, ValueAxis.LineFormat());
		int counter = 0;
		while (counter < ValueAxis.Scale().MajorItems().Length)
		{
			PlaneSeriesItem item = ValueAxis.Scale().MajorItems()[counter];
			if (item.IsVisible())
			{
				PointF point = MapPoint(CategoryAxis.Scale().CrossValue(), item.Value());
				if (ValueAxis.MajorTickMark() != TickMark.None)
				{
					float startX = point.X;
					float endX = point.X;
					switch (ValueAxis.MajorTickMark())
					{
						case TickMark.Cross:
							startX += ValueAxis.TickLength();
							endX -= ValueAxis.TickLength();
							break;
						case TickMark.Inside:
							startX += ValueAxis.Position() == AxisPosition.Left ? ValueAxis.TickLength() : -ValueAxis.TickLength();
							break;
						case TickMark.Outside:
							startX += ValueAxis.Position() == AxisPosition.Right ? ValueAxis.TickLength() : -ValueAxis.TickLength();
							break;
					}
					// Value ticks have no skip rule; every visible major item gets one.
					DrawLine(new PointF(startX, point.Y), new PointF(endX, point.Y), ValueAxis.LineFormat());
				}
				if (counter % ValueLabelInterval == 0)
				{
					RenderAxisLabel(item, true);
				}
			}
			counter++;
		}
		Renderer.EndGroup();
		return group;
	}

	/// <summary>
	/// Anchors the label at the item's value on its own axis and at LabelCrossValue on the other
	/// axis. It then sizes the label to the axis width limit, offsets it, and adds it to whatever
	/// group is current at call time.
	/// </summary>
	protected override void RenderSeriesPoint(PlaneSeriesItem item, bool isValueAxis)
	{
		float categoryValue = isValueAxis ? CategoryAxis.Scale().LabelCrossValue() : item.Value();
		float valueValue = isValueAxis ? item.Value() : ValueAxis.Scale().LabelCrossValue();
		AxisBase axis = isValueAxis ? ValueAxis : CategoryAxis;
		PointF anchor = MapPoint(categoryValue, valueValue);
		float maxWidth = isValueAxis ? ValueLabelMaxWidth : CategoryLabelWidth;
		LabelFormat2 label = item.CreateLabel(maxWidth, axis.TextFormat(), axis.LineFormat(), Renderer);
		PointF position = isValueAxis ? PlaceValueLabel(axis, label, anchor) : PlaceCategoryLabel(axis, label, anchor);
		label.Element().Transform().Translate(position.X, position.Y);
		Renderer.CurrentGroup().Add(label.Element());
	}

	/// <summary>
	/// Draws only when LayoutDataTable created a table. With manual layout the table's top sits at
	/// the bottom-margin line; otherwise its top is one table height above the plot bottom.
	/// </summary>
	protected override void RenderPlotArea()
	{
		if (DataTableLayout == null)
		{
			return;
		}
		float left = IsColumnLayout ? LeftMargin : 0f;
		float right = IsColumnLayout ? RightMargin : 0f;
		AxisLabel group = DataTableLayout.Render(left, right);
		float top;
		if (IsManualLayout)
		{
			top = PlotBounds.Height - BottomMargin;
		}
		else
		{
			top = PlotBounds.Height - DataTableLayout.Height();
		}
		// Shifting left by the table width puts the table's header column left of the plot.
		// Automatic bar layout starts the table at x = 0 instead.
		float offsetX = LeftMargin - DataTableLayout.Width();
		if (!IsManualLayout && !IsColumnLayout)
		{
			offsetX = 0f;
		}
		group.SetPaint(new IPaint());
		group.Transform().Translate(offsetX, top);
		Renderer.CurrentGroup().Add(group);
	}

	/// <summary>
	/// Centres the label vertically on its tick, raised by half a step when between categories. On
	/// the low side it sits left of the anchor: a width of 40 and a gap of 5 move it 45 left.
	/// Otherwise it starts one gap to the right.
	/// </summary>
	private PointF PlaceValueLabel(AxisBase axis, LabelFormat2 label, PointF anchor)
	{
		float x = anchor.X;
		float y = anchor.Y;
		y += -ValueHalfStep - label.Bounds().Height / 2f;
		float addition;
		if (axis.IsLowSide())
		{
			addition = -(label.Bounds().Width + ValueAxis.LabelGap());
		}
		else
		{
			addition = ValueAxis.LabelGap();
		}
		x += addition;
		return new PointF(x, y);
	}

	/// <summary>
	/// Low-side labels start one gap below the axis; others end one gap above it. Positive angles
	/// start the label at the slot, negative angles end it there, with the sides swapped for the
	/// high side. Other angles centre it: width 60 and half step 10 give x += -20.
	/// </summary>
	private PointF PlaceCategoryLabel(AxisBase axis, LabelFormat2 label, PointF anchor)
	{
		float x = anchor.X;
		float y = anchor.Y;
		float addition;
		if (axis.IsLowSide())
		{
			addition = CategoryAxis.LabelGap();
		}
		else
		{
			addition = -(label.Bounds().Height + CategoryAxis.LabelGap());
		}
		y += addition;
		double angle = CategoryAxis.TextFormat().BodyProperties().Rotation().Angle();
		double tilt = CategoryAxis.TextFormat().BodyProperties().Rotation().Tilt();
		float labelHeight = GeometryHelper.MeasureTextHeight(CategoryAxis.TextFormat(), Renderer, false);
		// Half the text height times the sine of the tilt shifts rotated labels sideways.
		float shift = (float)(labelHeight / 2f * Math.Sin(tilt));
		if (angle > 0d && angle < 90d)
		{
			if (axis.IsLowSide())
			{
				x += CategoryHalfStep + shift;
			}
			else
			{
				x += CategoryHalfStep - label.Bounds().Width + shift;
			}
		}
		else if (angle < 0d && angle > -90d)
		{
			if (axis.IsLowSide())
			{
				x += CategoryHalfStep - label.Bounds().Width + shift;
			}
			else
			{
				x += CategoryHalfStep + shift;
			}
		}
		else
		{
			x += CategoryHalfStep - label.Bounds().Width / 2f;
		}
		return new PointF(x, y);
	}

	/// <summary>
	/// Divides one step by the series count, plus the gap as a fraction, minus the overlap shared
	/// across the series. Example: step 100, 3 series, gap 150, overlap 0 gives 100 / 4.5 = 22.2.
	/// With overlap 100 it gives 100 / 2.5 = 40.
	/// </summary>
	internal float ComputeBarWidth(int seriesCount, int gapWidth, int overlap)
	{
		float step = IsColumnLayout ? CategoryStepWidth : ValueStepHeight;
		return step / (seriesCount + gapWidth / 100f - overlap / 100f * (seriesCount - 1));
	}

	/// <summary>
	/// Later steps read and overwrite margins set by earlier ones. EnsureMinimumMargins runs last,
	/// so no margin ends below its minimum.
	/// </summary>
	protected override void LayoutChart()
	{
		ComputeAxisOffsets();
		MeasureTitleArea();
		LayoutDataTable();
		AdjustMarginsForCrossing();
		EnsureMinimumMargins();
	}

	/// <summary>
	/// For an axis with a custom crossing, only the margin on that axis's side is recomputed.
	/// FitMargin gets the crossing's share of the scale range, and its fallback is the vertical
	/// minimum or the category edge overflow.
	/// </summary>
	private void AdjustMarginsForCrossing()
	{
		if (CategoryAxis.HasCustomCrossing())
		{
			if (CategoryAxis.IsLowSide())
			{
				BottomMargin = FitMargin(BottomMargin, PlotBounds.Height, ValueCrossDistance, ValueAxis.Scale().Range(), MinimumVerticalMargin());
			}
			else
			{
				TopMargin = FitMargin(TopMargin, PlotBounds.Height, ValueRemainingDistance, ValueAxis.Scale().Range(), MinimumVerticalMargin());
			}
		}
		if (ValueAxis.HasCustomCrossing())
		{
			if (ValueAxis.IsLowSide())
			{
				LeftMargin = FitMargin(LeftMargin, PlotBounds.Width, CategoryCrossDistance, CategoryAxis.Scale().Range(), MeasureCategoryEdgeOverflow(true));
			}
			else
			{
				RightMargin = FitMargin(RightMargin, PlotBounds.Width, CategoryRemainingDistance, CategoryAxis.Scale().Range(), MeasureCategoryEdgeOverflow(false));
			}
		}
	}

	private void EnsureMinimumMargins()
	{
		EnsureHorizontalMargins();
		EnsureVerticalMargins();
	}

	private void EnsureHorizontalMargins()
	{
		LeftMargin = Math.Max(LeftMargin, MinimumHorizontalMargin());
		RightMargin = Math.Max(RightMargin, MinimumHorizontalMargin());
	}

	private void EnsureVerticalMargins()
	{
		TopMargin = Math.Max(TopMargin, MinimumVerticalMargin());
		BottomMargin = Math.Max(BottomMargin, MinimumVerticalMargin());
	}

	/// <summary>
	/// When the margin's share of the extent is larger than the distance's share of the range, the
	/// margin is scaled by (1 - distanceRatio). Example: margin 100, extent 400, distance 2, range
	/// 10 give 0.25 &gt; 0.2, so the result is 80. With margin 40 the ratio is 0.1, and the
	/// fallback is returned.
	/// </summary>
	private static float FitMargin(float margin, float extent, float distance, float range, float fallback)
	{
		float marginRatio = margin / extent;
		float distanceRatio = distance / range;
		if (!(marginRatio <= distanceRatio))
		{
			return (1f - distanceRatio) * margin;
		}
		return fallback;
	}

	/// <summary>
	/// When value labels are shown, their width plus the gap goes on the axis's side and the
	/// minimum on the other side. Both margins are clamped to the minimum afterwards.
	/// </summary>
	protected virtual void ComputeAxisOffsets()
	{
		if (!ValueAxis.IsDeleted() && !ValueAxis.IsLabelHidden())
		{
			float space = ValueLabelWidth + ValueAxis.LabelGap();
			LeftMargin = ValueAxis.IsLowSide() ? space : MinimumHorizontalMargin();
			RightMargin = ValueAxis.IsLowSide() ? MinimumHorizontalMargin() : space;
		}
		EnsureHorizontalMargins();
	}

	/// <summary>
	/// Category labels are fitted first, which can change their width and rotation. The tallest
	/// resulting label plus the gap is then reserved below or above the plot. A deleted or hidden
	/// axis leaves the margins untouched.
	/// </summary>
	protected virtual void MeasureTitleArea()
	{
		if (CategoryAxis.IsDeleted() || CategoryAxis.IsLabelHidden())
		{
			return;
		}
		FitCategoryLabels();
		SizeF labelSize = MeasureCategoryLabels(CategoryLabelWidth);
		float space = labelSize.Height + CategoryAxis.LabelGap();
		TopMargin = CategoryAxis.IsLowSide() ? MinimumVerticalMargin() : space;
		BottomMargin = CategoryAxis.IsLowSide() ? space : MinimumVerticalMargin();
	}

	/// <summary>
	/// Column layout widens the left margin to the table width before measuring. Bar layout adds
	/// the table height and a gap below the plot. Column layout replaces the top and bottom margins
	/// with the minimum and the table height.
	/// </summary>
	private void LayoutDataTable()
	{
		if (Chart.PlotArea().DataTable() == null)
		{
			return;
		}
		AxisBase axis = IsColumnLayout ? CategoryAxis : ValueAxis;
		DataTableLayout = new ChartDataTableLayout(Chart.PlotArea(), axis, Renderer, PlotBounds, IsManualLayout);
		if (IsColumnLayout)
		{
			LeftMargin = Math.Max(LeftMargin, DataTableLayout.Width());
		}
		float left = IsColumnLayout ? LeftMargin : 0f;
		float right = IsColumnLayout ? RightMargin : 0f;
		DataTableLayout.Measure(left, right);
		if (!IsColumnLayout)
		{
			BottomMargin += DataTableLayout.Height() + CategoryAxis.LabelGap();
		}
		else
		{
			TopMargin = MinimumVerticalMargin();
			BottomMargin = DataTableLayout.Height();
		}
	}

	/// <summary>
	/// Rotated text gets the smaller plot dimension as its width. Otherwise full-width labels are
	/// tried, then labels wrapped to the slot width. If neither fits, the labels turn to -45
	/// degrees, and then to -90 when their height still fills a slot. Under manual layout the
	/// rotation is skipped when the page lacks room.
	/// </summary>
	private void FitCategoryLabels()
	{
		CategoryLabelWidth = PlotWidth();
		if (!MathHelper.IsZero(CategoryAxis.TextFormat().BodyProperties().Rotation().Angle()))
		{
			CategoryLabelWidth = Math.Min(PlotWidth(), PlotHeight());
			return;
		}
		float slotWidth = MeasureCategorySlotWidth();
		SizeF labelSize = MeasureCategoryLabels(CategoryLabelWidth);
		if (labelSize.Width <= slotWidth)
		{
			FitCategoryEdges();
			return;
		}
		CategoryLabelWidth = slotWidth;
		SizeF wrappedSize = MeasureCategoryLabels(CategoryLabelWidth);
		if (wrappedSize.Width <= slotWidth)
		{
			FitCategoryEdges();
			return;
		}
		CategoryLabelWidth = PlotWidth();
		if (IsManualLayout)
		{
			float room;
			if (CategoryAxis.IsLowSide())
			{
				room = Renderer.PageSize().Height - PlotBounds.Bottom;
			}
			else
			{
				room = PlotBounds.Top;
			}
			// Equals width divided by the square root of 2, the height of a label turned 45
			// degrees. A width of 100 needs 70.7.
			float diagonal = (float)Math.Sqrt(labelSize.Width * labelSize.Width / 2f);
			if (room < diagonal)
			{
				return;
			}
		}
		if (labelSize.Width >= slotWidth)
		{
			CategoryAxis.TextFormat().BodyProperties().SetRotation(new RotationTransform(MathUtil.DegreesToRadians(-45d)));
		}
		// These margins are saved before FitCategoryEdges widens them for -45 degree labels. They
		// are restored if the labels end up at -90 degrees.
		float leftMargin = LeftMargin;
		float rightMargin = RightMargin;
		FitCategoryEdges();
		slotWidth = MeasureCategorySlotWidth();
		float labelHeight = GeometryHelper.MeasureTextHeight(CategoryAxis.TextFormat(), Renderer, false);
		if (labelHeight >= slotWidth)
		{
			CategoryAxis.TextFormat().BodyProperties().SetRotation(new RotationTransform(MathUtil.DegreesToRadians(-90d)));
			LeftMargin = leftMargin;
			RightMargin = rightMargin;
		}
	}

	/// <summary>
	/// Overflows are measured again after each widening. The loop ends only once neither margin is
	/// below its latest measurement.
	/// </summary>
	private void FitCategoryEdges()
	{
		float left = MeasureCategoryEdgeOverflow(true);
		float right = MeasureCategoryEdgeOverflow(false);
		while (LeftMargin < left || RightMargin < right)
		{
			LeftMargin = Math.Max(LeftMargin, left);
			RightMargin = Math.Max(RightMargin, right);
			left = MeasureCategoryEdgeOverflow(true);
			right = MeasureCategoryEdgeOverflow(false);
		}
	}

	/// <summary>
	/// With a label interval above 1, the slot count is points divided by the interval, rounded: 12
	/// points at interval 3 give 4. Otherwise it is points minus one, so 5 points give 4. Manual
	/// layout divides the full PlotBounds width.
	/// </summary>
	private float MeasureCategorySlotWidth()
	{
		int slotCount;
		if (CategoryLabelInterval > 1)
		{
			slotCount = (int)Math.Round((double)CategoryAxis.Scale().PointCount() / CategoryLabelInterval);
		}
		else
		{
			slotCount = CategoryAxis.Scale().PointCount() - 1;
		}
		if (IsManualLayout)
		{
			return PlotBounds.Width / slotCount;
		}
		return PlotWidth() / slotCount;
	}

	/// <summary>
	/// Width and height are separate maxima, so they can come from different labels. No items
	/// yields a zero size.
	/// </summary>
	private SizeF MeasureCategoryLabels(float maxWidth)
	{
		float width = 0f;
		float height = 0f;
		PlaneSeriesItem[] items = CategoryAxis.Scale().MajorItems();
		int counter = 0;
		while (counter < items.Length)
		{
			LabelFormat2 label = items[counter].CreateLabel(maxWidth, CategoryAxis.TextFormat(), CategoryAxis.LineFormat(), Renderer);
			width = Math.Max(label.Bounds().Width, width);
			height = Math.Max(label.Bounds().Height, height);
			counter++;
		}
		return new SizeF(width, height);
	}

	/// <summary>
	/// Measures how far the first or last label reaches past its plot edge. Under rotation the
	/// labels stick out on one side only, so the other side reports 0. Labels between categories
	/// already start half a step inside the edge. Horizontal labels overhang by half their width.
	/// </summary>
	private float MeasureCategoryEdgeOverflow(bool isLeft)
	{
		if (CategoryAxis.IsDeleted() || CategoryAxis.IsLabelHidden())
		{
			return 0f;
		}
		// On a reversed axis the left edge holds the last item.
		bool fromStart = isLeft ? !CategoryAxis.IsReversed() : CategoryAxis.IsReversed();
		SizeF size = MeasureEdgeLabel(fromStart);
		double angle = CategoryAxis.TextFormat().BodyProperties().Rotation().Angle();
		if (angle > 0d && angle < 90d)
		{
			if (CategoryAxis.IsLowSide() ? isLeft : !isLeft)
			{
				return 0f;
			}
			return CategoryAxis.IsBetweenCategories() ? size.Width - CategoryStepWidth / 2f : size.Width;
		}
		if (angle < 0d && angle > -90d)
		{
			if (CategoryAxis.IsLowSide() ? !isLeft : isLeft)
			{
				return 0f;
			}
			return CategoryAxis.IsBetweenCategories() ? size.Width - CategoryStepWidth / 2f : size.Width;
		}
		if (CategoryAxis.IsBetweenCategories())
		{
			return 0f;
		}
		return size.Width / 2f;
	}

	/// <summary>
	/// Starts at the first or last major item and moves inward while LabelKind is 0. It measures
	/// the item it stops on at the current CategoryLabelWidth.
	/// </summary>
	private SizeF MeasureEdgeLabel(bool fromStart)
	{
		PlaneSeriesItem[] items = CategoryAxis.Scale().MajorItems();
		int index = fromStart ? 0 : items.Length - 1;
		PlaneSeriesItem item = items[index];
		if (fromStart)
		{
			while (item.LabelKind() == 0 && index < items.Length)
			{
				item = items[index++];
			}
		}
		else
		{
			while (item.LabelKind() == 0 && index >= 0)
			{
				item = items[index--];
			}
		}
		LabelFormat2 label = item.CreateLabel(CategoryLabelWidth, CategoryAxis.TextFormat(), CategoryAxis.LineFormat(), Renderer);
		return label.Bounds().Size;
	}

	/// <summary>
	/// Same maxima as MeasureCategoryLabels, but with ValueLabelMaxWidth and the given axis's
	/// formats.
	/// </summary>
	private SizeF MeasureLabels(PlaneSeriesItem[] items, AxisBase axis)
	{
		float width = 0f;
		float height = 0f;
		int counter = 0;
		while (counter < items.Length)
		{
			LabelFormat2 label = items[counter].CreateLabel(ValueLabelMaxWidth, axis.TextFormat(), axis.LineFormat(), Renderer);
			width = Math.Max(width, label.Bounds().Width);
			height = Math.Max(height, label.Bounds().Height);
			counter++;
		}
		return new SizeF(width, height);
	}

	public override DmlChartPlaneType PlaneType
	{
		get
		{
			return DmlChartPlaneType.Cartesian;
		}
	}

	/// <summary>
	/// Automatic layout uses the renderer default. Manual layout uses the room beside the plot on
	/// the axis's side: the plot's left offset plus the minimum margin, or the page width past the
	/// plot's right edge.
	/// </summary>
	private float ValueLabelMaxWidth
	{
		get
		{
			if (!IsManualLayout)
			{
				return Renderer.DefaultLabelWidth();
			}
			if (ValueAxis.IsLowSide())
			{
				return PlotBounds.Left + MinimumHorizontalMargin();
			}
			return Renderer.PageSize().Width - PlotBounds.Right;
		}
	}

	/// <summary>
	/// Pixels per value unit: a PlotHeight of 300 over a range of 60 gives 5.
	/// </summary>
	private float ValueScaleFactor
	{
		get
		{
			return PlotHeight() / ValueAxis.Scale().Range();
		}
	}

	private float CategoryScaleFactor
	{
		get
		{
			return PlotWidth() / CategoryAxis.Scale().Range();
		}
	}

	/// <summary>
	/// The distance in value units from the axis's starting end to the cross value. With minimum 0,
	/// maximum 100 and cross 25 it is 25, or 75 when reversed.
	/// </summary>
	private float ValueCrossDistance
	{
		get
		{
			float distance;
			if (ValueAxis.IsReversed())
			{
				distance = ValueAxis.Scale().Maximum() - ValueAxis.Scale().CrossValue();
			}
			else
			{
				distance = ValueAxis.Scale().CrossValue() - ValueAxis.Scale().Minimum();
			}
			return Math.Abs(distance);
		}
	}

	/// <summary>
	/// The rest of the range beyond the crossing; 75 in the unreversed example above.
	/// </summary>
	private float ValueRemainingDistance
	{
		get
		{
			return ValueAxis.Scale().Range() - ValueCrossDistance;
		}
	}

	private float CategoryCrossDistance
	{
		get
		{
			float distance;
			if (CategoryAxis.IsReversed())
			{
				distance = CategoryAxis.Scale().Maximum() - CategoryAxis.Scale().CrossValue();
			}
			else
			{
				distance = CategoryAxis.Scale().CrossValue() - CategoryAxis.Scale().Minimum();
			}
			return Math.Abs(distance);
		}
	}

	private float CategoryRemainingDistance
	{
		get
		{
			return CategoryAxis.Scale().Range() - CategoryCrossDistance;
		}
	}

	private float ValueLabelWidth
	{
		get
		{
			return ValueLabelSize.Width;
		}
	}

	private float ValueStepHeight
	{
		get
		{
			// A count of major items minus one gives the number of intervals. Fewer than two keep
			// the divisor at one.
			return PlotHeight() / Math.Max(ValueAxis.Scale().MajorItems().Length - 1, 1);
		}
	}

	/// <summary>
	/// Uses the point count, whereas ValueStepHeight counts major items.
	/// </summary>
	private float ValueTickSpacing
	{
		get
		{
			return PlotHeight() / (ValueAxis.Scale().PointCount() - 1);
		}
	}

	private int ValueLabelInterval
	{
		get
		{
			return GeometryHelper.ComputeLabelInterval(ValueTickSpacing, ValueAxis.TextFormat(), Renderer);
		}
	}

	protected float CategoryStepWidth
	{
		get
		{
			return PlotWidth() / Math.Max(CategoryAxis.Scale().MajorItems().Length - 1, 1);
		}
	}

	private float CategoryTickSpacing
	{
		get
		{
			return PlotWidth() / (CategoryAxis.Scale().PointCount() - 1);
		}
	}

	/// <summary>
	/// A positive explicit interval wins; otherwise one is computed from the tick spacing and the
	/// text format.
	/// </summary>
	private int CategoryLabelInterval
	{
		get
		{
			if (CategoryAxis.LabelInterval() <= 0)
			{
				return GeometryHelper.ComputeLabelInterval(CategoryTickSpacing, CategoryAxis.TextFormat(), Renderer);
			}
			return CategoryAxis.LabelInterval();
		}
	}

	/// <summary>
	/// Zero unless between categories. A PlotWidth of 400 with 5 major items gives a step of 100
	/// and a half step of 50.
	/// </summary>
	private float CategoryHalfStep
	{
		get
		{
			if (!CategoryAxis.IsBetweenCategories())
			{
				return 0f;
			}
			return CategoryStepWidth / 2f;
		}
	}

	private float ValueHalfStep
	{
		get
		{
			if (!ValueAxis.IsBetweenCategories())
			{
				return 0f;
			}
			return ValueStepHeight / 2f;
		}
	}

	/// <summary>
	/// Measured on the first read and reused afterwards. A measured size of exactly zero counts as
	/// empty, so it is measured again on the next read.
	/// </summary>
	private SizeF ValueLabelSize
	{
		get
		{
			if (CachedValueLabelSize.IsEmpty)
			{
				CachedValueLabelSize = MeasureLabels(ValueAxis.Scale().MajorItems(), ValueAxis);
			}
			return CachedValueLabelSize;
		}
	}
}
