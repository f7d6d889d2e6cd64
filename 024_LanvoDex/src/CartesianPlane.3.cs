/*
 * Converts axis values to pixel positions on a two-axis chart plane and draws the gridlines, axis
 * lines, tick marks, tick labels and data table. In ValueToPlane the primary axis runs
 * horizontally and the secondary axis vertically. Before drawing, OnCalculateInsets sets the four
 * insets in a fixed order: secondary label width first, then primary label fitting (wrapping or
 * rotating), then the data table, then crossing adjustments, and finally minimum floors.
 * ValueToPlane adds leftInset and topInset, so the insets must be settled before any drawing
 * method runs. FitPrimaryLabels also sets labelWidth and can change the primary axis text
 * rotation, and both of these are read later when labels are measured and placed.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;

internal class CartesianPlane : PlaneRenderer
{
	public override PointF GetOrigin()
	{
		// The origin is where both axes cross, so each coordinate comes from that axis's
		// CrossValue rather than its Minimum.
		return ValueToPlane(primaryAxis.Format.CrossValue, secondaryAxis.Format.CrossValue);
	}

	public override PointF TransformPoint(float x, float y)
	{
		// The inputs are swapped when isSwapped is false. For example, (3, 7) becomes
		// ValueToPlane(7, 3), so y runs along the horizontal primary axis.
		float planeX = isSwapped ? x : y;
		float planeY = isSwapped ? y : x;
		PointF point = ValueToPlane(planeX, planeY);
		// On date axes the point moves half a tick spacing right and up, so it sits in the middle
		// of its category and not on the tick.
		return new PointF(point.X + PrimaryCategoryOffset, point.Y - SecondaryCategoryOffset);
	}

	protected PointF ValueToPlane(float x, float y)
	{
		// Offsetting by each Minimum makes the minimum land on the content edge. For example, with
		// min 0, range 100, ContentHeight 200 and value 25, the scale is 2 and a non-reversed
		// planeY is 200 - 50 = 150, plus topInset.
		x -= primaryAxis.Format.Minimum;
		y -= secondaryAxis.Format.Minimum;
		float planeX;
		if (primaryAxis.IsReversedOrientation)
		{
			planeX = ContentWidth - x * PrimaryScale;
		}
		else
		{
			planeX = x * PrimaryScale;
		}
		planeX += leftInset;
		float planeY;
		if (secondaryAxis.IsReversedOrientation)
		{
			planeY = y * SecondaryScale;
		}
		else
		{
			// Screen Y grows downward, so a normally oriented vertical axis measures up from the
			// bottom of the content area.
			planeY = ContentHeight - y * SecondaryScale;
		}
		planeY += topInset;
		return new PointF(planeX, planeY);
	}

	protected override void OnPrepare()
	{
		// Primary gridlines are vertical and span the whole secondary range. Minor lines are
		// issued before major ones.
		PointF start = ValueToPlane(primaryAxis.Format.CrossValue, secondaryAxis.Format.Minimum);
		PointF end = ValueToPlane(primaryAxis.Format.CrossValue, secondaryAxis.Format.Maximum);
		if (primaryAxis.MinorGridlines != null)
		{
			DrawGridlines(primaryAxis, start, end, true, false);
		}
		if (primaryAxis.MajorGridlines != null)
		{
			DrawGridlines(primaryAxis, start, end, true, true);
		}
	}

	protected override void OnMeasure()
	{
		// Secondary gridlines are horizontal and span the whole primary range.
		PointF start = ValueToPlane(primaryAxis.Format.Minimum, secondaryAxis.Format.CrossValue);
		PointF end = ValueToPlane(primaryAxis.Format.Maximum, secondaryAxis.Format.CrossValue);
		if (secondaryAxis.MinorGridlines != null)
		{
			DrawGridlines(secondaryAxis, start, end, false, false);
		}
		if (secondaryAxis.MajorGridlines != null)
		{
			DrawGridlines(secondaryAxis, start, end, false, true);
		}
	}

	protected virtual void DrawGridlines(ChartAxis axis, PointF start, PointF end, bool isVertical, bool isMajor)
	{
		AxisTick[] ticks = isMajor ? axis.Format.MajorTicks : axis.Format.MinorTicks;
		AxisPath lines = isMajor ? axis.MajorGridlines : axis.MinorGridlines;
		for (int i = 0; i < ticks.Length; i++)
		{
			AxisTick tick = ticks[i];
			// Passing the tick value for both coordinates works because only one coordinate is
			// used: X for vertical lines, Y for horizontal ones. The other coordinate comes from
			// start or end.
			PointF position = ValueToPlane(tick.Value, tick.Value);
			PointF lineStart = isVertical ? new PointF(position.X, start.Y) : new PointF(start.X, position.Y);
			PointF lineEnd = isVertical ? new PointF(position.X, end.Y) : new PointF(end.X, position.Y);
			DrawLine(lineStart, lineEnd, lines, isMajor);
		}
	}

	protected override GraphicItemNode CreateTopLabel()
	{
		PointF start = ValueToPlane(primaryAxis.Format.Minimum, secondaryAxis.Format.CrossValue);
		PointF end = ValueToPlane(primaryAxis.Format.Maximum, secondaryAxis.Format.CrossValue);
		GraphicItemNode node = new GraphicItemNode();
		// BeginGroup and EndGroup bracket every line and label of this axis so they collect under
		// the returned node.
		chartContext.BeginGroup(node);
		DrawLine(start, end, primaryAxis.ShapeProperties);
		// An invisible tick draws neither a mark nor a label, but it still uses up an index, so
		// the skip and interval counts include it.
		for (int i = 0; i < primaryAxis.Format.MajorTicks.Length; i++)
		{
			AxisTick tick = primaryAxis.Format.MajorTicks[i];
			if (!tick.IsVisible)
			{
				continue;
			}
			PointF position = ValueToPlane(tick.Value, secondaryAxis.Format.CrossValue);
			if (primaryAxis.MajorTickMark != TickMark.None)
			{
				float tickStart = position.Y;
				float tickEnd = position.Y;
				switch (primaryAxis.MajorTickMark)
				{
					case TickMark.Cross:
						// Tick length is HalfLabelHeight on each side. Cross extends both ways;
						// Inside and Outside move only one end, and the sign depends on the
						// resolved axis position. For example, Outside on a Bottom axis adds
						// HalfLabelHeight, so the mark hangs below the axis line.
						tickStart += primaryAxis.HalfLabelHeight;
						tickEnd -= primaryAxis.HalfLabelHeight;
						break;
					case TickMark.Inside:
						tickStart += primaryAxis.ResolvedPosition == AxisPosition.Top ? primaryAxis.HalfLabelHeight : -primaryAxis.HalfLabelHeight;
						break;
					case TickMark.Outside:
						tickStart += primaryAxis.ResolvedPosition == AxisPosition.Bottom ? primaryAxis.HalfLabelHeight : -primaryAxis.HalfLabelHeight;
						break;
				}
				// Marks are drawn at index 0 and then at every multiple of TickMarkSkip. A skip of
				// 0 draws all marks, and a skip of 3 draws indices 0, 3, 6 and so on.
				if (i == 0 || primaryAxis.TickMarkSkip == 0 || i % primaryAxis.TickMarkSkip == 0)
				{
					DrawLine(new PointF(position.X, tickStart), new PointF(position.X, tickEnd), primaryAxis.ShapeProperties);
				}
			}
			// Primary labels are left out when a data table exists and the axes are not swapped.
			if ((dataTableLayout == null || !isSwapped) && i % PrimaryLabelInterval == 0)
			{
				DrawItem(tick, false);
			}
		}
		chartContext.EndGroup();
		return node;
	}

	protected override GraphicItemNode CreateSideLabel()
	{
		PointF start = ValueToPlane(primaryAxis.Format.CrossValue, secondaryAxis.Format.Minimum);
		PointF end = ValueToPlane(primaryAxis.Format.CrossValue, secondaryAxis.Format.Maximum);
		GraphicItemNode node = new GraphicItemNode();
		chartContext.BeginGroup(node);
		DrawLine(start, end, secondaryAxis.ShapeProperties);
		// Unlike the primary axis, each visible secondary tick gets a mark; no TickMarkSkip check
		// is applied here.
		for (int i = 0; i < secondaryAxis.Format.MajorTicks.Length; i++)
		{
			AxisTick tick = secondaryAxis.Format.MajorTicks[i];
			if (!tick.IsVisible)
			{
				continue;
			}
			PointF position = ValueToPlane(primaryAxis.Format.CrossValue, tick.Value);
			if (secondaryAxis.MajorTickMark != TickMark.None)
			{
				float tickStart = position.X;
				float tickEnd = position.X;
				switch (secondaryAxis.MajorTickMark)
				{
					case TickMark.Cross:
						tickStart += secondaryAxis.HalfLabelHeight;
						tickEnd -= secondaryAxis.HalfLabelHeight;
						break;
					case TickMark.Inside:
						tickStart += secondaryAxis.ResolvedPosition == AxisPosition.Left ? secondaryAxis.HalfLabelHeight : -secondaryAxis.HalfLabelHeight;
						break;
					case TickMark.Outside:
						tickStart += secondaryAxis.ResolvedPosition == AxisPosition.Right ? secondaryAxis.HalfLabelHeight : -secondaryAxis.HalfLabelHeight;
						break;
				}
				DrawLine(new PointF(tickStart, position.Y), new PointF(tickEnd, position.Y), secondaryAxis.ShapeProperties);
			}
			if (i % SecondaryLabelInterval == 0)
			{
				DrawItem(tick, true);
			}
		}
		chartContext.EndGroup();
		return node;
	}

	protected override void DrawItem(AxisTick tick, bool isSecondary)
	{
		// A label is anchored at its tick value on its own axis and at the other axis's
		// LabelAnchor.
		float x = isSecondary ? primaryAxis.Format.LabelAnchor : tick.Value;
		float y = isSecondary ? tick.Value : secondaryAxis.Format.LabelAnchor;
		ChartAxis axis = isSecondary ? secondaryAxis : primaryAxis;
		PointF anchor = ValueToPlane(x, y);
		// Secondary labels are limited by MaxLabelWidth. Primary labels use the labelWidth fixed
		// during FitPrimaryLabels, so placement matches the size that was measured.
		float maxWidth = isSecondary ? MaxLabelWidth : labelWidth;
		ElementLayout layout = tick.CreateLabel(maxWidth, axis.TextDefaults, axis.ShapeProperties, chartContext);
		PointF position = isSecondary ? GetSideLabelPosition(axis, layout, anchor) : GetTopLabelPosition(axis, layout, anchor);
		layout.Element.Transform.Translate(position.X, position.Y);
		chartContext.Elements.Add(layout.Element);
	}

	protected override void OnInitialized()
	{
		if (dataTableLayout == null)
		{
			return;
		}
		// The table spans the plot's insets only in swapped layouts, which matches the arguments
		// LayoutDataTable passed to Arrange.
		float left = isSwapped ? leftInset : 0f;
		float right = isSwapped ? rightInset : 0f;
		GraphicItemNode node = dataTableLayout.CreateNode(left, right);
		float offsetY;
		if (isInverted)
		{
			offsetY = bounds.Height - bottomInset;
		}
		else
		{
			offsetY = bounds.Height - dataTableLayout.Height;
		}
		// By default the table's right edge meets the left inset. Without inversion or swapping it
		// starts at x = 0.
		float offsetX = leftInset - dataTableLayout.Width;
		if (!isInverted && !isSwapped)
		{
			offsetX = 0f;
		}
		node.Transform = new TransformMatrix();
		node.Transform.Translate(offsetX, offsetY);
		chartContext.Elements.Add(node);
	}

	private PointF GetSideLabelPosition(ChartAxis axis, ElementLayout layout, PointF anchor)
	{
		float x = anchor.X;
		float y = anchor.Y;
		// The label is centred vertically on the tick and lifted by the date-axis category offset,
		// matching TransformPoint.
		y += -SecondaryCategoryOffset - layout.Bounds.Height / 2f;
		if (axis.ShouldSwapLabelEdges)
		{
			// With swapped edges the label ends LabelExtent left of the anchor; otherwise it
			// starts LabelExtent to the right. For example, a width of 30, an extent of 5 and
			// anchor x 100 give x = 65.
			x += -(layout.Bounds.Width + secondaryAxis.LabelExtent);
		}
		else
		{
			x += secondaryAxis.LabelExtent;
		}
		return new PointF(x, y);
	}

	private PointF GetTopLabelPosition(ChartAxis axis, ElementLayout layout, PointF anchor)
	{
		float x = anchor.X;
		float y = anchor.Y;
		if (axis.ShouldSwapLabelEdges)
		{
			y += primaryAxis.LabelExtent;
		}
		else
		{
			y += -(layout.Bounds.Height + primaryAxis.LabelExtent);
		}
		double degrees = primaryAxis.TextDefaults.BodyProperties.Rotation.Degrees;
		double radians = primaryAxis.TextDefaults.BodyProperties.Rotation.Radians;
		float lineHeight = ChartHelper.GetLineHeight(primaryAxis.TextDefaults, chartContext, false);
		// The shift is half a line height times the sine of the rotation. For example, a line
		// height of 10 at 30 degrees gives 2.5; negative angles give a negative shift.
		float shift = (float)(lineHeight / 2f * Math.Sin(radians));
		if (degrees > 0d && degrees < 90d)
		{
			if (axis.ShouldSwapLabelEdges)
			{
				x += PrimaryCategoryOffset + shift;
			}
			else
			{
				x += PrimaryCategoryOffset - layout.Bounds.Width + shift;
			}
		}
		else if (degrees < 0d && degrees > -90d)
		{
			if (axis.ShouldSwapLabelEdges)
			{
				x += PrimaryCategoryOffset - layout.Bounds.Width + shift;
			}
			else
			{
				x += PrimaryCategoryOffset + shift;
			}
		}
		else
		{
			// A rotation of 0, exactly plus or minus 90 degrees, or any value beyond those ranges
			// centres the label on the anchor.
			x += PrimaryCategoryOffset - layout.Bounds.Width / 2f;
		}
		return new PointF(x, y);
	}

	internal float GetSeriesWidth(int seriesCount, int gapWidth, int overlap)
	{
		float spacing = isSwapped ? PrimaryTickSpacing : SecondaryTickSpacing;
		// For example, a spacing of 120, 3 series, gap 150 and overlap 0 give 120 / 4.5 = 26.67.
		// With overlap 100 the divisor is 3 + 1.5 - 2 = 2.5, giving 48.
		return spacing / (seriesCount + gapWidth / 100f - overlap / 100f * (seriesCount - 1));
	}

	protected override void OnCalculateInsets()
	{
		// Later steps overwrite or adjust insets set by earlier ones. For example, a swapped data
		// table replaces topInset and bottomInset from UpdateLayoutFull, so reordering these calls
		// changes the layout.
		UpdateLayout();
		UpdateLayoutFull();
		LayoutDataTable();
		FitInsetsToCrossing();
		ApplyMinimumInsets();
	}

	private void FitInsetsToCrossing()
	{
		// When the labels follow the axis, the inset kept on the label side shrinks by how far the
		// crossing lies from that edge.
		if (primaryAxis.HasNextToLabels)
		{
			if (!primaryAxis.ShouldSwapLabelEdges)
			{
				topInset = FitInset(topInset, bounds.Height, SecondaryRemainingDistance, secondaryAxis.Format.Range, PrimaryHalfExtent);
			}
			else
			{
				bottomInset = FitInset(bottomInset, bounds.Height, SecondaryCrossDistance, secondaryAxis.Format.Range, PrimaryHalfExtent);
			}
		}
		if (secondaryAxis.HasNextToLabels)
		{
			if (!secondaryAxis.ShouldSwapLabelEdges)
			{
				rightInset = FitInset(rightInset, bounds.Width, PrimaryRemainingDistance, primaryAxis.Format.Range, GetLabelOverhang(false));
			}
			else
			{
				leftInset = FitInset(leftInset, bounds.Width, PrimaryCrossDistance, primaryAxis.Format.Range, GetLabelOverhang(true));
			}
		}
	}

	private void ApplyMinimumInsets()
	{
		ApplyMinimumHorizontalInsets();
		ApplyMinimumVerticalInsets();
	}

	private void ApplyMinimumHorizontalInsets()
	{
		// Horizontal insets never drop below the secondary half extent, and vertical insets never
		// drop below the primary one.
		leftInset = Math.Max(leftInset, SecondaryHalfExtent);
		rightInset = Math.Max(rightInset, SecondaryHalfExtent);
	}

	private void ApplyMinimumVerticalInsets()
	{
		topInset = Math.Max(topInset, PrimaryHalfExtent);
		bottomInset = Math.Max(bottomInset, PrimaryHalfExtent);
	}

	private static float FitInset(float inset, float size, float distance, float range, float minimum)
	{
		float insetRatio = inset / size;
		float distanceRatio = distance / range;
		// If the inset's share of the size is no larger than the crossing distance's share of the
		// range, the labels fit inside the plot and only the minimum is kept. For example, inset
		// 40 of 400 (0.1) against distance 20 of 100 (0.2) returns minimum; distance 5 (0.05)
		// returns 0.95 × 40 = 38.
		if (insetRatio <= distanceRatio)
		{
			return minimum;
		}
		return (1f - distanceRatio) * inset;
	}

	protected virtual void UpdateLayout()
	{
		// When the secondary axis is reversed or has no tick labels, the existing insets are only
		// floored.
		if (!secondaryAxis.IsReversed && !secondaryAxis.IsTickLabelNone)
		{
			float labelSpace = SecondaryLabelWidth + secondaryAxis.LabelExtent;
			leftInset = secondaryAxis.ShouldSwapLabelEdges ? labelSpace : SecondaryHalfExtent;
			rightInset = secondaryAxis.ShouldSwapLabelEdges ? SecondaryHalfExtent : labelSpace;
		}
		ApplyMinimumHorizontalInsets();
	}

	protected virtual void UpdateLayoutFull()
	{
		if (primaryAxis.IsReversed || primaryAxis.IsTickLabelNone)
		{
			return;
		}
		// FitPrimaryLabels runs first so that labelWidth and any rotation are settled before the
		// label height is measured.
		FitPrimaryLabels();
		SizeF labelSize = MeasurePrimaryLabels(labelWidth);
		float labelSpace = labelSize.Height + primaryAxis.LabelExtent;
		topInset = primaryAxis.ShouldSwapLabelEdges ? PrimaryHalfExtent : labelSpace;
		bottomInset = primaryAxis.ShouldSwapLabelEdges ? labelSpace : PrimaryHalfExtent;
	}

	private void LayoutDataTable()
	{
		if (chartModel.PlotArea.DataTable == null)
		{
			return;
		}
		ChartAxis axis = isSwapped ? primaryAxis : secondaryAxis;
		dataTableLayout = new AxisLabelLayout(chartModel.PlotArea, axis, chartContext, bounds, isInverted);
		// In swapped layouts the table sits left of the plot and widens leftInset. Its height then
		// replaces the bottom inset, and topInset falls back to the half extent.
		if (isSwapped)
		{
			leftInset = Math.Max(leftInset, dataTableLayout.Width);
		}
		float left = isSwapped ? leftInset : 0f;
		float right = isSwapped ? rightInset : 0f;
		dataTableLayout.Arrange(left, right);
		if (!isSwapped)
		{
			// In unswapped layouts the table goes below the label space, so its height is added
			// rather than replacing the inset.
			bottomInset += dataTableLayout.Height + primaryAxis.LabelExtent;
			return;
		}
		topInset = PrimaryHalfExtent;
		bottomInset = dataTableLayout.Height;
	}

	private void FitPrimaryLabels()
	{
		labelWidth = ContentWidth;
		// Labels that are already rotated stay rotated, and their width is limited to the smaller
		// content dimension.
		if (!MathHelper.IsZero(primaryAxis.TextDefaults.BodyProperties.Rotation.Degrees))
		{
			labelWidth = Math.Min(ContentWidth, ContentHeight);
			return;
		}
		float slotWidth = GetLabelSlotWidth();
		SizeF labelSize = MeasurePrimaryLabels(labelWidth);
		// The sequence tries the label width at ContentWidth, then wrapped to one slot, and then
		// falls through to rotating the labels.
		if (labelSize.Width <= slotWidth)
		{
			ExpandHorizontalInsets();
			return;
		}
		labelWidth = slotWidth;
		SizeF wrappedSize = MeasurePrimaryLabels(labelWidth);
		if (wrappedSize.Width <= slotWidth)
		{
			ExpandHorizontalInsets();
			return;
		}
		labelWidth = ContentWidth;
		if (isInverted)
		{
			float available;
			if (primaryAxis.ShouldSwapLabelEdges)
			{
				available = chartContext.PageSize.Height - bounds.Bottom;
			}
			else
			{
				available = bounds.Top;
			}
			// This is w / √2, the horizontal span of a label of width w turned 45 degrees. For
			// example, a width of 100 gives about 70.7. If an inverted chart lacks that much room
			// outside its bounds, the labels stay horizontal.
			float diagonal = (float)Math.Sqrt((double)(labelSize.Width * labelSize.Width / 2f));
			if (available < diagonal)
			{
				return;
			}
		}
		if (labelSize.Width >= slotWidth)
		{
			// The rotation is written into the shared TextDefaults, so every later measurement and
			// placement uses it.
			primaryAxis.TextDefaults.BodyProperties.Rotation = new RealValue(AngleUtil.FromDegrees(-45d));
		}
		float savedLeft = leftInset;
		float savedRight = rightInset;
		ExpandHorizontalInsets();
		slotWidth = GetLabelSlotWidth();
		float lineHeight = ChartHelper.GetLineHeight(primaryAxis.TextDefaults, chartContext, false);
		// If even one text line is wider than a slot, 45 degrees cannot help. The labels turn
		// vertical, and the insets widened for the 45-degree overhang go back to their saved
		// values.
		if (lineHeight >= slotWidth)
		{
			primaryAxis.TextDefaults.BodyProperties.Rotation = new RealValue(AngleUtil.FromDegrees(-90d));
			leftInset = savedLeft;
			rightInset = savedRight;
		}
	}

	private void ExpandHorizontalInsets()
	{
		float startOverhang = GetLabelOverhang(true);
		float endOverhang = GetLabelOverhang(false);
		// Overhangs are measured again after each widening, and the loop repeats until both insets
		// cover them. Insets only grow here.
		while (leftInset < startOverhang || rightInset < endOverhang)
		{
			leftInset = Math.Max(leftInset, startOverhang);
			rightInset = Math.Max(rightInset, endOverhang);
			startOverhang = GetLabelOverhang(true);
			endOverhang = GetLabelOverhang(false);
		}
	}

	private float GetLabelSlotWidth()
	{
		int slotCount;
		if (PrimaryLabelInterval > 1)
		{
			// For example, 12 points at interval 3 give 4 slots, and with a ContentWidth of 400
			// each slot is 100 wide. With an interval of 1, 12 points give 11 gaps.
			slotCount = (int)Math.Round((double)primaryAxis.Format.PointCount / (double)PrimaryLabelInterval);
		}
		else
		{
			slotCount = primaryAxis.Format.PointCount - 1;
		}
		if (isInverted)
		{
			return bounds.Width / slotCount;
		}
		return ContentWidth / slotCount;
	}

	private SizeF MeasurePrimaryLabels(float maxWidth)
	{
		float width = 0f;
		float height = 0f;
		AxisTick[] ticks = primaryAxis.Format.MajorTicks;
		for (int i = 0; i < ticks.Length; i++)
		{
			ElementLayout layout = ticks[i].CreateLabel(maxWidth, primaryAxis.TextDefaults, primaryAxis.ShapeProperties, chartContext);
			// Width and height are maximised separately, so they can come from different labels.
			// An empty tick array gives 0 × 0.
			width = Math.Max(layout.Bounds.Width, width);
			height = Math.Max(layout.Bounds.Height, height);
		}
		return new SizeF(width, height);
	}

	private float GetLabelOverhang(bool atStart)
	{
		if (primaryAxis.IsReversed || primaryAxis.IsTickLabelNone)
		{
			return 0f;
		}
		// The first tick sits at the start edge unless the axis orientation is reversed.
		bool fromFirst = atStart ? !primaryAxis.IsReversedOrientation : primaryAxis.IsReversedOrientation;
		SizeF labelSize = MeasureEdgeLabel(fromFirst);
		double degrees = primaryAxis.TextDefaults.BodyProperties.Rotation.Degrees;
		bool swapEdges = primaryAxis.ShouldSwapLabelEdges;
		if (degrees > 0d && degrees < 90d)
		{
			// A positively rotated label hangs out on one side only, by its full width. On date
			// axes half a tick spacing is taken off because labels start mid-category.
			if (swapEdges == atStart)
			{
				return 0f;
			}
			return primaryAxis.IsDateAxis ? labelSize.Width - PrimaryTickSpacing / 2f : labelSize.Width;
		}
		if (degrees < 0d && degrees > -90d)
		{
			if (swapEdges != atStart)
			{
				return 0f;
			}
			return primaryAxis.IsDateAxis ? labelSize.Width - PrimaryTickSpacing / 2f : labelSize.Width;
		}
		// Unrotated labels are centred on their tick and overhang by half their width. On date
		// axes they sit inside their category.
		return primaryAxis.IsDateAxis ? 0f : labelSize.Width / 2f;
	}

	private SizeF MeasureEdgeLabel(bool fromFirst)
	{
		AxisTick[] ticks = primaryAxis.Format.MajorTicks;
		int index = fromFirst ? 0 : ticks.Length - 1;
		AxisTick tick = ticks[index];
		if (fromFirst)
		{
			// The scan moves inward from the edge, past ticks whose Kind is None, so the first
			// real label is measured.
			while (tick.Kind == AxisTickKind.None && index < ticks.Length)
			{
				tick = ticks[index++];
			}
		}
		else
		{
			while (tick.Kind == AxisTickKind.None && index >= 0)
			{
				tick = ticks[index--];
			}
		}
		ElementLayout layout = tick.CreateLabel(labelWidth, primaryAxis.TextDefaults, primaryAxis.ShapeProperties, chartContext);
		return layout.Bounds.Size;
	}

	private SizeF MeasureLabels(AxisTick[] ticks, ChartAxis axis)
	{
		float width = 0f;
		float height = 0f;
		for (int i = 0; i < ticks.Length; i++)
		{
			// Labels are measured at MaxLabelWidth, the same limit DrawItem uses for secondary
			// labels.
			ElementLayout layout = ticks[i].CreateLabel(MaxLabelWidth, axis.TextDefaults, axis.ShapeProperties, chartContext);
			width = Math.Max(width, layout.Bounds.Width);
			height = Math.Max(height, layout.Bounds.Height);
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

	private float MaxLabelWidth
	{
		get
		{
			// An inverted chart limits labels to the page space outside its bounds on the label
			// side: left of the bounds, or between the right edge and the page width.
			if (!isInverted)
			{
				return chartContext.DefaultLabelWidth;
			}
			if (secondaryAxis.ShouldSwapLabelEdges)
			{
				return bounds.Left + SecondaryHalfExtent;
			}
			return chartContext.PageSize.Width - bounds.Right;
		}
	}

	private float SecondaryScale
	{
		get
		{
			// The scale is pixels per value unit; ValueToPlane multiplies offsets from Minimum by
			// it.
			return ContentHeight / secondaryAxis.Format.Range;
		}
	}

	private float PrimaryScale
	{
		get
		{
			return ContentWidth / primaryAxis.Format.Range;
		}
	}

	private float SecondaryCrossDistance
	{
		get
		{
			float distance;
			if (!secondaryAxis.IsReversedOrientation)
			{
				// This is the distance in value units from the edge where the axis starts to its
				// crossing. For example, with min 0, max 100 and cross 30 it is 30, or 70 when the
				// orientation is reversed.
				distance = secondaryAxis.Format.CrossValue - secondaryAxis.Format.Minimum;
			}
			else
			{
				distance = secondaryAxis.Format.Maximum - secondaryAxis.Format.CrossValue;
			}
			return Math.Abs(distance);
		}
	}

	private float SecondaryRemainingDistance
	{
		get
		{
			// This is the distance from the crossing to the far edge of the axis.
			return secondaryAxis.Format.Range - SecondaryCrossDistance;
		}
	}

	private float PrimaryCrossDistance
	{
		get
		{
			float distance;
			if (!primaryAxis.IsReversedOrientation)
			{
				distance = primaryAxis.Format.CrossValue - primaryAxis.Format.Minimum;
			}
			else
			{
				distance = primaryAxis.Format.Maximum - primaryAxis.Format.CrossValue;
			}
			return Math.Abs(distance);
		}
	}

	private float PrimaryRemainingDistance
	{
		get
		{
			return primaryAxis.Format.Range - PrimaryCrossDistance;
		}
	}

	private float SecondaryLabelWidth
	{
		get
		{
			return SecondaryLabelSize.Width;
		}
	}

	/// <summary>
	/// This is the pixel gap between neighbouring major ticks.
	/// </summary>
	private float SecondaryTickSpacing
	{
		get
		{
			// Fewer than two keep the divisor at one.
			return ContentHeight / Math.Max(secondaryAxis.Format.MajorTicks.Length - 1, 1);
		}
	}

	private float SecondaryPointSpacing
	{
		get
		{
			// This is the pixel gap between data points, with PointCount - 1 gaps across the
			// content height.
			return ContentHeight / (secondaryAxis.Format.PointCount - 1);
		}
	}

	private int SecondaryLabelInterval
	{
		get
		{
			return ChartHelper.GetLabelInterval(SecondaryPointSpacing, secondaryAxis.TextDefaults, chartContext);
		}
	}

	protected float PrimaryTickSpacing
	{
		get
		{
			return ContentWidth / Math.Max(primaryAxis.Format.MajorTicks.Length - 1, 1);
		}
	}

	private float PrimaryPointSpacing
	{
		get
		{
			return ContentWidth / (primaryAxis.Format.PointCount - 1);
		}
	}

	private int PrimaryLabelInterval
	{
		get
		{
			// An explicit TickLabelSkip above zero wins. Otherwise the interval is derived from
			// the point spacing and the label text.
			if (primaryAxis.TickLabelSkip <= 0)
			{
				return ChartHelper.GetLabelInterval(PrimaryPointSpacing, primaryAxis.TextDefaults, chartContext);
			}
			return primaryAxis.TickLabelSkip;
		}
	}

	private float PrimaryCategoryOffset
	{
		get
		{
			// This is half a tick spacing on date axes and zero otherwise. TransformPoint and the
			// label placement both apply it.
			if (!primaryAxis.IsDateAxis)
			{
				return 0f;
			}
			return PrimaryTickSpacing / 2f;
		}
	}

	private float SecondaryCategoryOffset
	{
		get
		{
			if (!secondaryAxis.IsDateAxis)
			{
				return 0f;
			}
			return SecondaryTickSpacing / 2f;
		}
	}

	private SizeF SecondaryLabelSize
	{
		get
		{
			// The measured size is cached in secondaryLabelSize. A 0 × 0 result counts as empty,
			// so it is measured again on every access.
			if (secondaryLabelSize.IsEmpty)
			{
				secondaryLabelSize = MeasureLabels(secondaryAxis.Format.MajorTicks, secondaryAxis);
			}
			return secondaryLabelSize;
		}
	}
}
