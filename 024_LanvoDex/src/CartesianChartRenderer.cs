/*
 * Maps chart values onto plot-area coordinates for a two-axis chart, then uses that mapping to
 * draw gridlines, axis lines, tick marks, tick labels and the chart title. LayoutChart sets the
 * four margins from measured label sizes, the title size and where the axes cross. ScalePoint and
 * the unit sizes read those margins through PlotWidth and PlotHeight, so drawing has to follow
 * layout. Fitting the horizontal labels can rewrite that axis's text rotation to -45 or -90
 * degrees, and later measuring and positioning read that rotation back. isInverted decides how
 * OffsetPoint pairs its arguments with the axes and which axis the title is laid out against.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class CartesianChartRenderer : ChartRendererBase
{
	/// <summary>
	/// Scales each axis's CrossesAt value, which gives the pixel where the two axes meet.
	/// </summary>
	public override PointF GetOriginPoint()
	{
		return ScalePoint(horizontalAxis.Scale().CrossesAt(), verticalAxis.Scale().CrossesAt());
	}

	/// <summary>
	/// When isInverted is false the arguments are swapped, so y is scaled on the horizontal axis
	/// and x on the vertical one; when true they pass through in order. The scaled point is then
	/// moved right and up by the category offsets, which are zero unless an axis places values
	/// between categories.
	/// </summary>
	public override PointF OffsetPoint(float x, float y)
	{
		float first = isInverted ? x : y;
		float second = isInverted ? y : x;
		PointF point = ScalePoint(first, second);
		return new PointF(point.X + HorizontalCategoryOffset, point.Y - VerticalCategoryOffset);
	}

	/// <summary>
	/// Values are made relative to each axis minimum and multiplied by pixels per unit. Screen Y
	/// grows downward, so an unreversed vertical axis counts up from the bottom. Example:
	/// horizontal minimum 0, range 100, PlotWidth 400, leftMargin 50: x=25 gives 25*4+50=150, or
	/// 400-100+50=350 when reversed.
	/// </summary>
	protected PointF ScalePoint(float x, float y)
	{
		x -= horizontalAxis.Scale().Minimum();
		y -= verticalAxis.Scale().Minimum();
		float resultX = horizontalAxis.IsReversed() ? PlotWidth() - x * HorizontalUnitSize : x * HorizontalUnitSize;
		resultX += leftMargin;
		float resultY = verticalAxis.IsReversed() ? y * VerticalUnitSize : PlotHeight() - y * VerticalUnitSize;
		resultY += topMargin;
		return new PointF(resultX, resultY);
	}

	/// <summary>
	/// Draws vertical gridlines at the horizontal axis labels, running from the vertical minimum to
	/// the vertical maximum. The minor set is emitted before the major set.
	/// </summary>
	protected override void DrawPrimaryGridlines()
	{
		PointF start = ScalePoint(horizontalAxis.Scale().CrossesAt(), verticalAxis.Scale().Minimum());
		PointF end = ScalePoint(horizontalAxis.Scale().CrossesAt(), verticalAxis.Scale().Maximum());
		if (horizontalAxis.MinorGridlines() != null)
		{
			DrawGridLineSet(horizontalAxis, start, end, true, false);
		}
		if (horizontalAxis.MajorGridlines() != null)
		{
			DrawGridLineSet(horizontalAxis, start, end, true, true);
		}
	}

	/// <summary>
	/// Mirror of the primary case: horizontal lines at the vertical axis labels, running from the
	/// horizontal minimum to the horizontal maximum.
	/// </summary>
	protected override void DrawSecondaryGridlines()
	{
		PointF start = ScalePoint(horizontalAxis.Scale().Minimum(), verticalAxis.Scale().CrossesAt());
		PointF end = ScalePoint(horizontalAxis.Scale().Maximum(), verticalAxis.Scale().CrossesAt());
		if (verticalAxis.MinorGridlines() != null)
		{
			DrawGridLineSet(verticalAxis, start, end, false, false);
		}
		if (verticalAxis.MajorGridlines() != null)
		{
			DrawGridLineSet(verticalAxis, start, end, false, true);
		}
	}

	/// <summary>
	/// Each label value is scaled on both axes at once, but only the coordinate for the given axis
	/// is used. The other coordinate comes from start and end, so every line spans the same extent.
	/// </summary>
	protected virtual void DrawGridLineSet(Axis axis, PointF start, PointF end, bool isHorizontalAxis, bool isMajor)
	{
		AxisLabel[] labels = isMajor ? axis.Scale().MajorLabels() : axis.Scale().MinorLabels();
		AxisLine gridlines = isMajor ? axis.MajorGridlines() : axis.MinorGridlines();
		for (int index = 0; index < labels.Length; index++)
		{
			AxisLabel label = labels[index];
			PointF point = ScalePoint(label.Value(), label.Value());
			PointF lineStart = isHorizontalAxis ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
			PointF lineEnd = isHorizontalAxis ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
			DrawGridLine(lineStart, lineEnd, gridlines, isMajor);
		}
	}

	/// <summary>
	/// Everything drawn between PushGroup and PopGroup goes into the returned group. The axis line
	/// runs along the vertical axis's crossing value.
	/// </summary>
	protected override ShapeGroup BuildXAxisTickMarks()
	{
		PointF start = ScalePoint(horizontalAxis.Scale().Minimum(), verticalAxis.Scale().CrossesAt());
		PointF end = ScalePoint(horizontalAxis.Scale().Maximum(), verticalAxis.Scale().CrossesAt());
		ShapeGroup group = new ShapeGroup();
		renderContext.PushGroup(group);
		DrawLine(start, end, horizontalAxis.LineStyle());
		for (int index = 0; index < horizontalAxis.Scale().MajorLabels().Length; index++)
		{
			AxisLabel label = horizontalAxis.Scale().MajorLabels()[index];
			if (!label.IsVisible())
			{
				continue;
			}
			PointF point = ScalePoint(label.Value(), verticalAxis.Scale().CrossesAt());
			if (horizontalAxis.MajorTickMark() != TickMark.None)
			{
				// Both tick ends start on the axis line. Cross extends them both ways; Inside and
				// Outside move only tickStart, with the direction chosen by axis position.
				// Example: Outside on a Bottom axis at Y=300 with length 5 draws from 305 to 300,
				// below the line.
				float tickStart = point.Y;
				float tickEnd = point.Y;
				switch (horizontalAxis.MajorTickMark())
				{
				case TickMark.Cross:
					tickStart += horizontalAxis.TickMarkLength();
					tickEnd -= horizontalAxis.TickMarkLength();
					break;
				case TickMark.Inside:
					tickStart += horizontalAxis.Position() == AxisPosition.Top ? horizontalAxis.TickMarkLength() : -horizontalAxis.TickMarkLength();
					break;
				case TickMark.Outside:
					tickStart += horizontalAxis.Position() == AxisPosition.Bottom ? horizontalAxis.TickMarkLength() : -horizontalAxis.TickMarkLength();
					break;
				}
				// The first tick is always drawn, and a skip of 0 draws every tick. A skip of 3
				// draws indices 0, 3, 6 and so on.
				int tickSkip = horizontalAxis.TickMarkSkip();
				if (index == 0 || tickSkip == 0 || index % tickSkip == 0)
				{
					DrawLine(new PointF(point.X, tickStart), new PointF(point.X, tickEnd), horizontalAxis.LineStyle());
				}
			}
			// With a title layout on an inverted chart, this axis still gets its line and tick
			// marks, but no tick labels are drawn here.
			if (titleLayout != null && isInverted)
			{
				continue;
			}
			// The index also counts labels hidden above, so a skip of 2 labels indices 0, 2, 4
			// whatever their visibility.
			if (index % HorizontalLabelSkip == 0)
			{
				DrawTickLabel(label, false);
			}
		}
		renderContext.PopGroup();
		return group;
	}

	/// <summary>
	/// Vertical counterpart of the X builder. It applies no TickMarkSkip, so every visible major
	/// label gets a tick.
	/// </summary>
	protected override ShapeGroup BuildYAxisTickMarks()
	{
		PointF start = ScalePoint(horizontalAxis.Scale().CrossesAt(), verticalAxis.Scale().Minimum());
		PointF end = ScalePoint(horizontalAxis.Scale().CrossesAt(), verticalAxis.Scale().Maximum());
		ShapeGroup group = new ShapeGroup();
		renderContext.PushGroup(group);
		DrawLine(start, end, verticalAxis.LineStyle());
		for (int index = 0; index < verticalAxis.Scale().MajorLabels().Length; index++)
		{
			AxisLabel label = verticalAxis.Scale().MajorLabels()[index];
			if (!label.IsVisible())
			{
				continue;
			}
			PointF point = ScalePoint(horizontalAxis.Scale().CrossesAt(), label.Value());
			if (verticalAxis.MajorTickMark() != TickMark.None)
			{
				// Inside points toward +X for a Left axis, and Outside points toward +X for a
				// Right axis.
				float tickStart = point.X;
				float tickEnd = point.X;
				switch (verticalAxis.MajorTickMark())
				{
				case TickMark.Cross:
					tickStart += verticalAxis.TickMarkLength();
					tickEnd -= verticalAxis.TickMarkLength();
					break;
				case TickMark.Inside:
					tickStart += verticalAxis.Position() == AxisPosition.Left ? verticalAxis.TickMarkLength() : -verticalAxis.TickMarkLength();
					break;
				case TickMark.Outside:
					tickStart += verticalAxis.Position() == AxisPosition.Right ? verticalAxis.TickMarkLength() : -verticalAxis.TickMarkLength();
					break;
				}
				DrawLine(new PointF(tickStart, point.Y), new PointF(tickEnd, point.Y), verticalAxis.LineStyle());
			}
			if (index % VerticalLabelSkip == 0)
			{
				DrawTickLabel(label, true);
			}
		}
		renderContext.PopGroup();
		return group;
	}

	/// <summary>
	/// The anchor sits at the label's value on its own axis and at the other scale's LabelPosition
	/// across it. Vertical labels wrap at LabelWrapWidth and horizontal ones at maxLabelSize. The
	/// placed shape is added to whatever group is current.
	/// </summary>
	protected override void DrawDataLabel(AxisLabel label, bool isVertical)
	{
		float x = isVertical ? horizontalAxis.Scale().LabelPosition() : label.Value();
		float y = isVertical ? label.Value() : verticalAxis.Scale().LabelPosition();
		Axis axis = isVertical ? verticalAxis : horizontalAxis;
		PointF anchor = ScalePoint(x, y);
		float maxWidth = isVertical ? LabelWrapWidth : maxLabelSize;
		TextLabel textLabel = label.CreateTextLabel(maxWidth, axis.TextProperties(), axis.LineStyle(), renderContext);
		PointF position = isVertical ? GetVerticalLabelPosition(axis, textLabel, anchor) : GetHorizontalLabelPosition(axis, textLabel, anchor);
		textLabel.Shape().Transform().Translate(position.X, position.Y);
		renderContext.CurrentGroup().Add((Brush)textLabel.Shape());
	}

	/// <summary>
	/// On an inverted chart the title is rendered between the left and right margins. Its Y is the
	/// top of the bottom margin when hasTitle is set, otherwise its own height above the bottom.
	/// The transform is replaced with a fresh Matrix2 before translating, so placement does not
	/// stack on an earlier transform.
	/// </summary>
	protected override void DrawTitle()
	{
		if (titleLayout == null)
		{
			return;
		}
		float left = isInverted ? leftMargin : 0f;
		float right = isInverted ? rightMargin : 0f;
		ShapeGroup title = titleLayout.Render(left, right);
		float y = hasTitle ? plotBounds.Height - bottomMargin : plotBounds.Height - titleLayout.Height();
		float x = leftMargin - titleLayout.Width();
		if (!hasTitle && !isInverted)
		{
			x = 0f;
		}
		title.SetTransform(new Matrix2());
		title.Transform().Translate(x, y);
		renderContext.CurrentGroup().Add((Brush)title);
	}

	private PointF GetVerticalLabelPosition(Axis axis, TextLabel label, PointF anchor)
	{
		float x = anchor.X;
		float y = anchor.Y;
		// The label is centred vertically on its anchor and lifted by the category offset.
		y += -VerticalCategoryOffset - label.Bounds().Height / 2f;
		float offset;
		// On the normal side the label sits left of the anchor. Example: width 30 and offset 4
		// give x-34; otherwise it starts 4 to the right.
		if (axis.LabelsOnNormalSide())
		{
			offset = -(label.Bounds().Width + verticalAxis.LabelOffset());
		}
		else
		{
			offset = verticalAxis.LabelOffset();
		}
		x += offset;
		return new PointF(x, y);
	}

	private PointF GetHorizontalLabelPosition(Axis axis, TextLabel label, PointF anchor)
	{
		float x = anchor.X;
		float y = anchor.Y;
		// Off the normal side the label sits above the anchor by its height plus the offset; on
		// it, below by the offset.
		if (!axis.LabelsOnNormalSide())
		{
			y += -(label.Bounds().Height + horizontalAxis.LabelOffset());
		}
		else
		{
			y += horizontalAxis.LabelOffset();
		}
		double degrees = horizontalAxis.TextProperties().BodyProperties().Rotation().Degrees();
		double radians = horizontalAxis.TextProperties().BodyProperties().Rotation().Radians();
		float textHeight = ChartGeometry.MeasureTextHeight(horizontalAxis.TextProperties(), renderContext, false);
		// Half the text height times sin(angle) moves rotated text sideways. Example: at 45
		// degrees with height 10, shift is about 3.54.
		float shift = (float)(textHeight / 2f * Math.Sin(radians));
		// For angles strictly between 0 and 90 (or 0 and -90 below), the label is pinned by one
		// edge: which edge depends on the sign of the angle and the label side. Any other angle,
		// including 0, centres the label on the anchor.
		if (degrees > 0d && degrees < 90d)
		{
			if (!axis.LabelsOnNormalSide())
			{
				x += HorizontalCategoryOffset - label.Bounds().Width + shift;
			}
			else
			{
				x += HorizontalCategoryOffset + shift;
			}
			return new PointF(x, y);
		}
		if (degrees < 0d && degrees > -90d)
		{
			if (!axis.LabelsOnNormalSide())
			{
				x += HorizontalCategoryOffset + shift;
			}
			else
			{
				x += HorizontalCategoryOffset - label.Bounds().Width + shift;
			}
			return new PointF(x, y);
		}
		x += HorizontalCategoryOffset - label.Bounds().Width / 2f;
		return new PointF(x, y);
	}

	/// <summary>
	/// Divides the category interval among the series plus the gap, less the overlap shared between
	/// neighbours. Example: interval 100, 3 series, gap 150, overlap 0 gives 100/4.5≈22.2; overlap
	/// 50 gives 100/(4.5-1)≈28.6.
	/// </summary>
	internal float ComputeScaleFactor(int seriesCount, int gapWidth, int overlap)
	{
		float interval = isInverted ? GetXInterval() : VerticalInterval;
		return interval / (seriesCount + gapWidth / 100f - overlap / 100f * (seriesCount - 1));
	}

	/// <summary>
	/// The order matters because each step reads or overwrites margins set by earlier ones. Label
	/// margins come first, then horizontal label fitting, then title space, then crossing
	/// adjustment. The last step raises any margin still below the minimum.
	/// </summary>
	protected override void LayoutChart()
	{
		MeasureAxisLabelMargins();
		ApplyTitleLayout();
		LayoutAxisTitle();
		AdjustMarginsForCrossingAxes();
		EnsureMinimumMargins();
	}

	/// <summary>
	/// Only an axis that crosses inside the plot is adjusted. Just the margin on its label side
	/// changes, using how far the crossing lies from the edge.
	/// </summary>
	private void AdjustMarginsForCrossingAxes()
	{
		if (horizontalAxis.CrossesInside())
		{
			if (!horizontalAxis.LabelsOnNormalSide())
			{
				topMargin = ComputeCrossedMargin(topMargin, plotBounds.Height, VerticalCrossRemainder, verticalAxis.Scale().Range(), MinVerticalMargin());
			}
			else
			{
				bottomMargin = ComputeCrossedMargin(bottomMargin, plotBounds.Height, VerticalCrossDistance, verticalAxis.Scale().Range(), MinVerticalMargin());
			}
		}
		if (!verticalAxis.CrossesInside())
		{
			return;
		}
		if (!verticalAxis.LabelsOnNormalSide())
		{
			rightMargin = ComputeCrossedMargin(rightMargin, plotBounds.Width, HorizontalCrossRemainder, horizontalAxis.Scale().Range(), GetLabelOverhang(false));
		}
		else
		{
			leftMargin = ComputeCrossedMargin(leftMargin, plotBounds.Width, HorizontalCrossDistance, horizontalAxis.Scale().Range(), GetLabelOverhang(true));
		}
	}

	private void EnsureMinimumMargins()
	{
		EnsureMinimumHorizontalMargins();
		EnsureMinimumVerticalMargins();
	}

	private void EnsureMinimumHorizontalMargins()
	{
		leftMargin = Math.Max(leftMargin, MinHorizontalMargin());
		rightMargin = Math.Max(rightMargin, MinHorizontalMargin());
	}

	private void EnsureMinimumVerticalMargins()
	{
		topMargin = Math.Max(topMargin, MinVerticalMargin());
		bottomMargin = Math.Max(bottomMargin, MinVerticalMargin());
	}

	/// <summary>
	/// Example: margin 60 over extent 400 is 0.15. A crossing at 50 of range 100 is 0.5, which is
	/// not exceeded, so the minimum is returned. A crossing at 5 is 0.05, so the result is
	/// 0.95*60=57.
	/// </summary>
	private static float ComputeCrossedMargin(float margin, float extent, float crossDistance, float range, float minimum)
	{
		float marginRatio = margin / extent;
		float crossRatio = crossDistance / range;
		if (marginRatio <= crossRatio)
		{
			return minimum;
		}
		return (1f - crossRatio) * margin;
	}

	/// <summary>
	/// A hidden or deleted vertical axis leaves the horizontal margins unchanged, apart from
	/// raising them to the minimum.
	/// </summary>
	protected virtual void MeasureAxisLabelMargins()
	{
		if (!verticalAxis.IsHidden() && !verticalAxis.IsDeleted())
		{
			float width = VerticalLabelWidth + verticalAxis.LabelOffset();
			leftMargin = verticalAxis.LabelsOnNormalSide() ? width : MinHorizontalMargin();
			rightMargin = verticalAxis.LabelsOnNormalSide() ? MinHorizontalMargin() : width;
		}
		EnsureMinimumHorizontalMargins();
	}

	/// <summary>
	/// Sets the top and bottom margins from the fitted horizontal label height plus LabelOffset.
	/// The margin away from the labels gets the minimum, and nothing changes when the axis is
	/// hidden or deleted.
	/// </summary>
	protected virtual void ApplyTitleLayout()
	{
		if (horizontalAxis.IsHidden() || horizontalAxis.IsDeleted())
		{
			return;
		}
		FitHorizontalLabels();
		SizeF labelSize = MeasureHorizontalLabels(maxLabelSize);
		float height = labelSize.Height + horizontalAxis.LabelOffset();
		topMargin = horizontalAxis.LabelsOnNormalSide() ? MinVerticalMargin() : height;
		bottomMargin = horizontalAxis.LabelsOnNormalSide() ? height : MinVerticalMargin();
	}

	/// <summary>
	/// A title with null text leaves margins untouched. On an inverted chart the left margin is
	/// widened before Arrange so the title sees the widened value. The top margin is then reset,
	/// and the bottom becomes exactly the title height.
	/// </summary>
	private void LayoutAxisTitle()
	{
		if (chartModel.Title().Text() == null)
		{
			return;
		}
		Axis axis = isInverted ? horizontalAxis : verticalAxis;
		titleLayout = new LabelLayout(chartModel.Title(), axis, renderContext, plotBounds, hasTitle);
		if (isInverted)
		{
			leftMargin = Math.Max(leftMargin, titleLayout.Width());
		}
		float left = isInverted ? leftMargin : 0f;
		float right = isInverted ? rightMargin : 0f;
		titleLayout.Arrange(left, right);
		if (!isInverted)
		{
			bottomMargin += titleLayout.Height() + horizontalAxis.LabelOffset();
			return;
		}
		topMargin = MinVerticalMargin();
		bottomMargin = titleLayout.Height();
	}

	/// <summary>
	/// Tries each fit in turn: unwrapped at full width, then wrapped to one slot, then rotated -45,
	/// then -90. Any rotation that is not the default only caps the width at the smaller plot side.
	/// When rotating to -90, the margins saved before the overhang step are restored.
	/// </summary>
	private void FitHorizontalLabels()
	{
		maxLabelSize = PlotWidth();
		if (!ColorMath.IsDefault(horizontalAxis.TextProperties().BodyProperties().Rotation().Degrees()))
		{
			maxLabelSize = Math.Min(PlotWidth(), PlotHeight());
			return;
		}
		float slotWidth = GetLabelSlotWidth();
		SizeF labelSize = MeasureHorizontalLabels(maxLabelSize);
		if (labelSize.Width <= slotWidth)
		{
			EnsureLabelOverhangMargins();
			return;
		}
		maxLabelSize = slotWidth;
		SizeF wrappedSize = MeasureHorizontalLabels(maxLabelSize);
		if (wrappedSize.Width <= slotWidth)
		{
			EnsureLabelOverhangMargins();
			return;
		}
		maxLabelSize = PlotWidth();
		if (hasTitle)
		{
			float available = horizontalAxis.LabelsOnNormalSide() ? renderContext.PageSize().Height - plotBounds.Bottom : plotBounds.Top;
			// Equal to width/√2; for example, 100 gives about 70.7. If the space outside the plot
			// is smaller, the labels stay unrotated.
			float diagonal = (float)Math.Sqrt((double)(labelSize.Width * labelSize.Width / 2f));
			if (available < diagonal)
			{
				return;
			}
		}
		if (labelSize.Width >= slotWidth)
		{
			horizontalAxis.TextProperties().BodyProperties().SetRotation(new RotationTransform(AngleUnits.FromDegrees(-45d)));
		}
		float savedLeft = leftMargin;
		float savedRight = rightMargin;
		EnsureLabelOverhangMargins();
		slotWidth = GetLabelSlotWidth();
		float textHeight = ChartGeometry.MeasureTextHeight(horizontalAxis.TextProperties(), renderContext, false);
		if (textHeight >= slotWidth)
		{
			horizontalAxis.TextProperties().BodyProperties().SetRotation(new RotationTransform(AngleUnits.FromDegrees(-90d)));
			leftMargin = savedLeft;
			rightMargin = savedRight;
		}
	}

	/// <summary>
	/// Overhang depends on GetXInterval, which reads PlotWidth, so it is measured again after each
	/// widening. The loop stops once both margins cover their overhang.
	/// </summary>
	private void EnsureLabelOverhangMargins()
	{
		float left = GetLabelOverhang(true);
		float right = GetLabelOverhang(false);
		while (leftMargin < left || rightMargin < right)
		{
			leftMargin = Math.Max(leftMargin, left);
			rightMargin = Math.Max(rightMargin, right);
			left = GetLabelOverhang(true);
			right = GetLabelOverhang(false);
		}
	}

	/// <summary>
	/// Example: 11 ticks with a skip of 3 give round(3.67)=4 slots; with no skip they give 10. The
	/// width divided is plotBounds.Width when hasTitle is set, otherwise PlotWidth.
	/// </summary>
	private float GetLabelSlotWidth()
	{
		int slotCount;
		if (HorizontalLabelSkip > 1)
		{
			slotCount = (int)Math.Round((double)horizontalAxis.Scale().TickCount() / (double)HorizontalLabelSkip);
		}
		else
		{
			slotCount = horizontalAxis.Scale().TickCount() - 1;
		}
		if (hasTitle)
		{
			return plotBounds.Width / slotCount;
		}
		return PlotWidth() / slotCount;
	}

	/// <summary>
	/// Width and height are maximised separately, so they may come from different labels.
	/// </summary>
	private SizeF MeasureHorizontalLabels(float maxWidth)
	{
		float width = 0f;
		float height = 0f;
		AxisLabel[] labels = horizontalAxis.Scale().MajorLabels();
		for (int index = 0; index < labels.Length; index++)
		{
			TextLabel textLabel = labels[index].CreateTextLabel(maxWidth, horizontalAxis.TextProperties(), horizontalAxis.LineStyle(), renderContext);
			width = Math.Max(textLabel.Bounds().Width, width);
			height = Math.Max(textLabel.Bounds().Height, height);
		}
		return new SizeF(width, height);
	}

	/// <summary>
	/// The label at the left edge is the first one, or the last one when the axis is reversed.
	/// Rotated labels overhang on one side only, by the full edge width less half an interval when
	/// between categories. Unrotated labels overhang by half their width, or by nothing when
	/// centred between categories.
	/// </summary>
	private float GetLabelOverhang(bool isLeft)
	{
		if (horizontalAxis.IsHidden() || horizontalAxis.IsDeleted())
		{
			return 0f;
		}
		bool fromStart = isLeft ? !horizontalAxis.IsReversed() : horizontalAxis.IsReversed();
		SizeF edgeSize = MeasureEdgeLabel(fromStart);
		double degrees = horizontalAxis.TextProperties().BodyProperties().Rotation().Degrees();
		bool normalSide = horizontalAxis.LabelsOnNormalSide();
		if (degrees > 0d && degrees < 90d)
		{
			if (normalSide == isLeft)
			{
				return 0f;
			}
			return horizontalAxis.BetweenCategories() ? edgeSize.Width - GetXInterval() / 2f : edgeSize.Width;
		}
		if (degrees < 0d && degrees > -90d)
		{
			if (normalSide != isLeft)
			{
				return 0f;
			}
			return horizontalAxis.BetweenCategories() ? edgeSize.Width - GetXInterval() / 2f : edgeSize.Width;
		}
		return horizontalAxis.BetweenCategories() ? 0f : edgeSize.Width / 2f;
	}

	/// <summary>
	/// Walks inward from the chosen end past labels of Empty kind, then measures the first other
	/// label at maxLabelSize.
	/// </summary>
	private SizeF MeasureEdgeLabel(bool fromStart)
	{
		AxisLabel[] labels = horizontalAxis.Scale().MajorLabels();
		int index = fromStart ? 0 : labels.Length - 1;
		AxisLabel label = labels[index];
		if (fromStart)
		{
			while (label.Kind() == AxisLabelKind.Empty && index < labels.Length)
			{
				label = labels[index++];
			}
		}
		else
		{
			while (label.Kind() == AxisLabelKind.Empty && index >= 0)
			{
				label = labels[index--];
			}
		}
		TextLabel textLabel = label.CreateTextLabel(maxLabelSize, horizontalAxis.TextProperties(), horizontalAxis.LineStyle(), renderContext);
		return textLabel.Bounds().Size;
	}

	/// <summary>
	/// Maximum width and height of the given labels, each wrapped at LabelWrapWidth.
	/// </summary>
	private SizeF MeasureLabels(AxisLabel[] labels, Axis axis)
	{
		float width = 0f;
		float height = 0f;
		for (int index = 0; index < labels.Length; index++)
		{
			TextLabel textLabel = labels[index].CreateTextLabel(LabelWrapWidth, axis.TextProperties(), axis.LineStyle(), renderContext);
			width = Math.Max(width, textLabel.Bounds().Width);
			height = Math.Max(height, textLabel.Bounds().Height);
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
	/// Without hasTitle this is the context default. With it, it is the page space beside the plot
	/// on the vertical labels' side.
	/// </summary>
	private float LabelWrapWidth
	{
		get
		{
			if (!hasTitle)
			{
				return renderContext.DefaultWrapWidth();
			}
			if (verticalAxis.LabelsOnNormalSide())
			{
				return plotBounds.Left + MinHorizontalMargin();
			}
			return renderContext.PageSize().Width - plotBounds.Right;
		}
	}

	/// <summary>
	/// Pixels per axis unit; for example, height 300 over range 60 gives 5.
	/// </summary>
	private float VerticalUnitSize
	{
		get
		{
			return PlotHeight() / verticalAxis.Scale().Range();
		}
	}

	private float HorizontalUnitSize
	{
		get
		{
			return PlotWidth() / horizontalAxis.Scale().Range();
		}
	}

	/// <summary>
	/// Distance from the axis start to the crossing, measured from the maximum when reversed.
	/// Example: min 0, max 100, crossing 25 gives 25, or 75 when reversed.
	/// </summary>
	private float VerticalCrossDistance
	{
		get
		{
			float distance = verticalAxis.IsReversed()
				? verticalAxis.Scale().Maximum() - verticalAxis.Scale().CrossesAt()
				: verticalAxis.Scale().CrossesAt() - verticalAxis.Scale().Minimum();
			return Math.Abs(distance);
		}
	}

	/// <summary>
	/// The remaining part of the range past the crossing point.
	/// </summary>
	private float VerticalCrossRemainder
	{
		get
		{
			return verticalAxis.Scale().Range() - VerticalCrossDistance;
		}
	}

	private float HorizontalCrossDistance
	{
		get
		{
			float distance = horizontalAxis.IsReversed()
				? horizontalAxis.Scale().Maximum() - horizontalAxis.Scale().CrossesAt()
				: horizontalAxis.Scale().CrossesAt() - horizontalAxis.Scale().Minimum();
			return Math.Abs(distance);
		}
	}

	private float HorizontalCrossRemainder
	{
		get
		{
			return horizontalAxis.Scale().Range() - HorizontalCrossDistance;
		}
	}

	private float VerticalLabelWidth
	{
		get
		{
			return VerticalLabelSize.Width;
		}
	}

	private float VerticalInterval
	{
		get
		{
			// Spacing between adjacent major labels. Fewer than two keep the divisor at one.
			return PlotHeight() / Math.Max(verticalAxis.Scale().MajorLabels().Length - 1, 1);
		}
	}

	/// <summary>
	/// Divides the height by the gaps between ticks, which is one fewer than TickCount.
	/// </summary>
	private float VerticalTickSpacing
	{
		get
		{
			return PlotHeight() / (verticalAxis.Scale().TickCount() - 1);
		}
	}

	private int VerticalLabelSkip
	{
		get
		{
			return ChartGeometry.ComputeLabelSkip(VerticalTickSpacing, verticalAxis.TextProperties(), renderContext);
		}
	}

	protected float GetXInterval()
	{
		return PlotWidth() / Math.Max(horizontalAxis.Scale().MajorLabels().Length - 1, 1);
	}

	private float HorizontalTickSpacing
	{
		get
		{
			return PlotWidth() / (horizontalAxis.Scale().TickCount() - 1);
		}
	}

	/// <summary>
	/// An explicit TickLabelSkip above zero is used as is. Otherwise the skip is computed from the
	/// tick spacing and text properties.
	/// </summary>
	private int HorizontalLabelSkip
	{
		get
		{
			if (horizontalAxis.TickLabelSkip() <= 0)
			{
				return ChartGeometry.ComputeLabelSkip(HorizontalTickSpacing, horizontalAxis.TextProperties(), renderContext);
			}
			return horizontalAxis.TickLabelSkip();
		}
	}

	/// <summary>
	/// Half a category interval when values sit between categories. Example: PlotWidth 400 with 5
	/// labels gives an interval of 100 and an offset of 50.
	/// </summary>
	private float HorizontalCategoryOffset
	{
		get
		{
			if (!horizontalAxis.BetweenCategories())
			{
				return 0f;
			}
			return GetXInterval() / 2f;
		}
	}

	private float VerticalCategoryOffset
	{
		get
		{
			if (!verticalAxis.BetweenCategories())
			{
				return 0f;
			}
			return VerticalInterval / 2f;
		}
	}

	/// <summary>
	/// Measured on first read and stored in cachedPlotSize. Later reads reuse it while that field
	/// is non-empty.
	/// </summary>
	private SizeF VerticalLabelSize
	{
		get
		{
			if (cachedPlotSize.IsEmpty)
			{
				cachedPlotSize = MeasureLabels(verticalAxis.Scale().MajorLabels(), verticalAxis);
			}
			return cachedPlotSize;
		}
	}
}
