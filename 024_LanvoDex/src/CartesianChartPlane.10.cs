internal partial class CartesianChartPlane : ChartPlane {
	/// <summary>
	/// Both label-size caches start as SizeF.Empty, which GetHorizontalLabelSize and
	/// GetVerticalLabelSize read as "not yet measured", so labels are measured on first use rather
	/// than here.
	/// </summary>
	internal CartesianChartPlane(ChartModel horizontal, ChartModel vertical, ChartPlaneLayout layout, System.Drawing.RectangleF area, bool arrange) : base(horizontal, vertical, layout, area) {
		cachedPrimaryLabelSize = System.Drawing.SizeF.Empty;
		cachedSecondaryLabelSize = System.Drawing.SizeF.Empty;
		Build(arrange);
	}

	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType GetPlaneType() {
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
	}

	/// <summary>
	/// Pixels per axis unit on the vertical axis. For example, a plot height of 100 over a span of
	/// 50 gives 2, which ToPlotPoint multiplies by each value's distance from the minimum.
	/// </summary>
	private float GetVerticalScale() {
		return GetPlotHeight() / verticalAxis.GetSpan();
	}

	private float GetHorizontalScale() {
		return GetPlotWidth() / horizontalAxis.GetSpan();
	}

	/// <summary>
	/// Distance in axis units from where the axis starts to the crossing value. The start is the
	/// minimum, or the maximum when the axis is reversed. For example, with min 0, max 10 and
	/// crossesAt 4 this gives 4; reversed, it gives 6.
	/// </summary>
	private float GetVerticalCrossingOffset() {
		if (!verticalAxis.IsReversed()) {
			return System.Math.Abs(verticalAxis.GetCrossesAt() - verticalAxis.GetMinimum());
		} else {
			return System.Math.Abs(verticalAxis.GetMaximum() - verticalAxis.GetCrossesAt());
		}
	}

	/// <summary>
	/// Axis units left between the crossing and the far end. With a span of 10 and an offset of 4,
	/// this is 6.
	/// </summary>
	private float GetVerticalCrossingRemainder() {
		return verticalAxis.GetSpan() - GetVerticalCrossingOffset();
	}

	private float GetHorizontalCrossingOffset() {
		if (!horizontalAxis.IsReversed()) {
			return System.Math.Abs(horizontalAxis.GetCrossesAt() - horizontalAxis.GetMinimum());
		} else {
			return System.Math.Abs(horizontalAxis.GetMaximum() - horizontalAxis.GetCrossesAt());
		}
	}

	private float GetHorizontalCrossingRemainder() {
		return horizontalAxis.GetSpan() - GetHorizontalCrossingOffset();
	}

	/// <summary>
	/// Labels switch to 45° once the widest label is wider than the room between shown labels. For
	/// example, a width of 60 with step 40 and interval 1 gives 60 &gt; 40, so the labels rotate.
	/// </summary>
	private bool AreHorizontalLabelsRotated() {
		return GetHorizontalLabelWidth() > GetHorizontalStep() * GetHorizontalLabelInterval();
	}

	private float GetVerticalLabelWidth() {
		return GetVerticalLabelSize().Width;
	}

	private float GetHorizontalLabelWidth() {
		return GetHorizontalLabelSize().Width;
	}

	/// <summary>
	/// When rotated, the space a label needs below or above the axis is its vertical extent after
	/// the 45° turn, not its unrotated height.
	/// </summary>
	private float GetHorizontalLabelHeight() {
		if (AreHorizontalLabelsRotated()) {
			return GetRotatedHeight(GetHorizontalLabelSize());
		} else {
			return GetHorizontalLabelSize().Height;
		}
	}

	/// <summary>
	/// The plot height is split into gaps between major ticks. Five ticks on a height of 200 gives
	/// 50. Max(…, 1) keeps a single tick, or none, from dividing by zero or by a negative count.
	/// </summary>
	private float GetVerticalStep() {
		return GetPlotHeight() / System.Math.Max(verticalAxis.GetMajorTicks().Length - 1, 1);
	}

	private int GetVerticalLabelInterval() {
		return AxisTickCalculator.GetLabelInterval(GetVerticalStep(), verticalAxis.GetTextProperties(), chartLayout);
	}

	private float GetHorizontalStep() {
		return GetPlotWidth() / System.Math.Max(horizontalAxis.GetMajorTicks().Length - 1, 1);
	}

	private int GetHorizontalLabelInterval() {
		return AxisTickCalculator.GetLabelInterval(GetHorizontalStep(), horizontalAxis.GetTextProperties(), chartLayout);
	}

	/// <summary>
	/// A half step is used only when the axis places values between tick marks, so points and
	/// labels sit mid-category instead of on a tick.
	/// </summary>
	private float GetHorizontalHalfStep() {
		if (horizontalAxis.IsBetweenTickMarks()) {
			return GetHorizontalStep() / 2f;
		} else {
			return 0f;
		}
	}

	private float GetVerticalHalfStep() {
		if (verticalAxis.IsBetweenTickMarks()) {
			return GetVerticalStep() / 2f;
		} else {
			return 0f;
		}
	}

	/// <summary>
	/// Measured once and reused. A measurement that is itself 0×0 leaves the cache empty, so it is
	/// repeated on every call.
	/// </summary>
	private System.Drawing.SizeF GetHorizontalLabelSize() {
		if (cachedPrimaryLabelSize.IsEmpty) {
			cachedPrimaryLabelSize = MeasureLabels(horizontalAxis.GetMajorTicks(), horizontalAxis);
		}
		return cachedPrimaryLabelSize;
	}

	private System.Drawing.SizeF GetVerticalLabelSize() {
		if (cachedSecondaryLabelSize.IsEmpty) {
			cachedSecondaryLabelSize = MeasureLabels(verticalAxis.GetMajorTicks(), verticalAxis);
		}
		return cachedSecondaryLabelSize;
	}

	public override System.Drawing.PointF GetOriginPoint() {
		return ToPlotPoint(horizontalAxis.GetCrossesAt(), verticalAxis.GetCrossesAt());
	}

	/// <summary>
	/// The first argument maps to the vertical axis and the second to the horizontal one, unless
	/// axesSwapped reverses this. The half steps then shift the point right and up, because screen
	/// Y grows downward.
	/// </summary>
	public override System.Drawing.PointF ToScreenPoint(float first, float second) {
		float horizontalValue = axesSwapped ? first : second;
		float verticalValue = axesSwapped ? second : first;
		System.Drawing.PointF point = ToPlotPoint(horizontalValue, verticalValue);
		return new System.Drawing.PointF(point.X + GetHorizontalHalfStep(), point.Y - GetVerticalHalfStep());
	}

	/// <summary>
	/// Values are first made relative to each axis minimum. For example, with min 0, span 100, plot
	/// width 200 and leftMargin 30, the value 25 maps to x = 25*2+30 = 80, or 200-50+30 = 180 when
	/// reversed. Unreversed Y is flipped against the plot height so that larger values appear
	/// higher.
	/// </summary>
	private System.Drawing.PointF ToPlotPoint(float horizontalValue, float verticalValue) {
		horizontalValue -= horizontalAxis.GetMinimum();
		verticalValue -= verticalAxis.GetMinimum();
		float x;
		if (horizontalAxis.IsReversed()) {
			x = GetPlotWidth() - horizontalValue * GetHorizontalScale();
		} else {
			x = horizontalValue * GetHorizontalScale();
		}
		x += leftMargin;
		float y;
		if (verticalAxis.IsReversed()) {
			y = verticalValue * GetVerticalScale();
		} else {
			y = GetPlotHeight() - verticalValue * GetVerticalScale();
		}
		y += topMargin;
		return new System.Drawing.PointF(x, y);
	}

	/// <summary>
	/// Spans the full vertical range at the horizontal crossing. Only its Y ends matter, since
	/// DrawGridLines takes each line's X from the tick.
	/// </summary>
	protected override void DrawSecondaryAxisLine() {
		System.Drawing.PointF start = ToPlotPoint(horizontalAxis.GetCrossesAt(), verticalAxis.GetMinimum());
		System.Drawing.PointF end = ToPlotPoint(horizontalAxis.GetCrossesAt(), verticalAxis.GetMaximum());
		// Minor lines are issued before major ones, so at a shared value the major line comes
		// last.
		if (horizontalAxis.GetMinorGridLines() != null) {
			DrawGridLines(horizontalAxis, start, end, true, false);
		}
		if (horizontalAxis.GetMajorGridLines() != null) {
			DrawGridLines(horizontalAxis, start, end, true, true);
		}
	}

	protected override void DrawPrimaryAxisLine() {
		System.Drawing.PointF start = ToPlotPoint(horizontalAxis.GetMinimum(), verticalAxis.GetCrossesAt());
		System.Drawing.PointF end = ToPlotPoint(horizontalAxis.GetMaximum(), verticalAxis.GetCrossesAt());
		if (verticalAxis.GetMinorGridLines() != null) {
			DrawGridLines(verticalAxis, start, end, false, false);
		}
		if (verticalAxis.GetMajorGridLines() != null) {
			DrawGridLines(verticalAxis, start, end, false, true);
		}
	}

	private void DrawGridLines(ChartModel axis, System.Drawing.PointF start, System.Drawing.PointF end, bool vertical, bool major) {
		ChartDataPoint[] ticks = major ? axis.GetMajorTicks() : axis.GetMinorTicks();
		GridLineFormat format = major ? axis.GetMajorGridLines() : axis.GetMinorGridLines();
		for (int index = 0; index < ticks.Length; index++) {
			ChartDataPoint tick = ticks[index];
			// The tick value is passed for both coordinates because only one is kept: X for
			// vertical lines and Y for horizontal ones. The other end comes from start and end.
			System.Drawing.PointF tickPoint = ToPlotPoint(tick.GetValue(), tick.GetValue());
			System.Drawing.PointF lineStart = vertical ? new System.Drawing.PointF(tickPoint.X, start.Y) : new System.Drawing.PointF(start.X, tickPoint.Y);
			System.Drawing.PointF lineEnd = vertical ? new System.Drawing.PointF(tickPoint.X, end.Y) : new System.Drawing.PointF(end.X, tickPoint.Y);
			DrawGridLine(lineStart, lineEnd, format, major);
		}
	}

	/// <summary>
	/// Draws the horizontal axis line at the vertical crossing, then a tick mark per major tick.
	/// Marks point up when the axis is at Top and down otherwise.
	/// </summary>
	protected override void DrawSecondaryGridLines() {
		System.Drawing.PointF start = ToPlotPoint(horizontalAxis.GetMinimum(), verticalAxis.GetCrossesAt());
		System.Drawing.PointF end = ToPlotPoint(horizontalAxis.GetMaximum(), verticalAxis.GetCrossesAt());
		DrawLine(start, end, horizontalAxis.GetLineFormat());
		for (int index = 0; index < horizontalAxis.GetMajorTicks().Length; index++) {
			ChartDataPoint tick = horizontalAxis.GetMajorTicks()[index];
			System.Drawing.PointF tickPoint = ToPlotPoint(tick.GetValue(), verticalAxis.GetCrossesAt());
			float tickEndY;
			if (horizontalAxis.GetPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top) {
				tickEndY = tickPoint.Y - verticalTickLength;
			} else {
				tickEndY = tickPoint.Y + verticalTickLength;
			}
			DrawLine(new System.Drawing.PointF(tickPoint.X, tickEndY), tickPoint, horizontalAxis.GetLineFormat());
			// index % interval == 0 labels the first tick and then every interval-th tick. With
			// interval 3, ticks 0, 3 and 6 are labelled.
			if (index % GetHorizontalLabelInterval() == 0) {
				DrawTickLabel(tick, false);
			}
		}
	}

	/// <summary>
	/// The vertical counterpart: the axis line sits at the horizontal crossing. Tick marks point
	/// left when the axis is at Left and right otherwise, and labels are thinned by the vertical
	/// interval.
	/// </summary>
	protected override void DrawPrimaryGridLines() {
		System.Drawing.PointF start = ToPlotPoint(horizontalAxis.GetCrossesAt(), verticalAxis.GetMinimum());
		System.Drawing.PointF end = ToPlotPoint(horizontalAxis.GetCrossesAt(), verticalAxis.GetMaximum());
		DrawLine(start, end, verticalAxis.GetLineFormat());
		for (int index = 0; index < verticalAxis.GetMajorTicks().Length; index++) {
			ChartDataPoint tick = verticalAxis.GetMajorTicks()[index];
			System.Drawing.PointF tickPoint = ToPlotPoint(horizontalAxis.GetCrossesAt(), tick.GetValue());
			float tickEndX;
			if (verticalAxis.GetPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left) {
				tickEndX = tickPoint.X - horizontalTickLength;
			} else {
				tickEndX = tickPoint.X + horizontalTickLength;
			}
			DrawLine(new System.Drawing.PointF(tickEndX, tickPoint.Y), tickPoint, verticalAxis.GetLineFormat());
			if (index % GetVerticalLabelInterval() == 0) {
				DrawTickLabel(tick, true);
			}
		}
	}

	/// <summary>
	/// The anchor sits on the axis being labelled, at the other axis's label-crossing value.
	/// Rotated and unrotated horizontal labels are placed and aligned differently around it.
	/// </summary>
	protected override void DrawSeriesLabel(ChartDataPoint point, bool onVerticalAxis) {
		float horizontalValue = onVerticalAxis ? horizontalAxis.GetLabelCrossing() : point.GetValue();
		float verticalValue = onVerticalAxis ? point.GetValue() : verticalAxis.GetLabelCrossing();
		ChartModel axis = onVerticalAxis ? verticalAxis : horizontalAxis;
		System.Drawing.PointF anchor = ToPlotPoint(horizontalValue, verticalValue);
		LabelBlock label = point.CreateLabel(chartLayout.GetRenderContext(), axis.GetTextProperties(), axis.GetLineFormat(), chartLayout);
		float top = anchor.Y;
		float left = anchor.X;
		if (onVerticalAxis) {
			// Vertical labels are centred on the tick, shifted up by the half step. They sit left
			// of the anchor, past their width plus spacing, on the low side, and to the right
			// otherwise.
			top += -GetVerticalHalfStep() - label.GetBounds().Height / 2f;
			left += axis.LabelsAtLowSide() ? -(label.GetBounds().Width + horizontalLabelSpacing) : horizontalLabelSpacing;
		} else {
			top += axis.LabelsAtLowSide() ? verticalLabelSpacing : -(label.GetBounds().Height + verticalLabelSpacing);
			if (AreHorizontalLabelsRotated()) {
				// Rotated labels are aligned by an edge: the right edge meets the tick on the low
				// side and the left edge does otherwise. The pivot below is then the corner
				// touching the tick.
				left += axis.LabelsAtLowSide() ? GetHorizontalHalfStep() - label.GetBounds().Width : GetHorizontalHalfStep();
			} else {
				left += GetHorizontalHalfStep() - label.GetBounds().Width / 2f;
			}
		}
		System.Drawing.PointF position = new System.Drawing.PointF(left, top);
		label.GetShape().GetTransform().Translate(position.X, position.Y);
		ChartLabel chartLabel = new ChartLabel();
		chartLabel.SetContent((IChartElement)label.GetShape());
		if (!onVerticalAxis && AreHorizontalLabelsRotated()) {
			float pivotX = axis.LabelsAtLowSide() ? position.X + label.GetBounds().Width : position.X;
			float pivotY = axis.LabelsAtLowSide() ? position.Y : position.Y + label.GetBounds().Height;
			chartLabel.SetTextStyle(new ChartTextStyle());
			// -45° about that corner tilts the text while keeping the corner at the tick.
			chartLabel.GetTextStyle().Rotate(-45f, new System.Drawing.PointF(pivotX, pivotY));
		}
		chartLayout.GetElements().Add((IChartElement)chartLabel);
	}

	/// <summary>
	/// Divides one category step by a whole count plus a percentage. For example, step 60 with
	/// whole 1 and percent 50 gives 60/1.5 = 40. The horizontal step is used when the axes are
	/// swapped.
	/// </summary>
	internal float GetScaleFactor(int whole, int percent) {
		float step = axesSwapped ? GetHorizontalStep() : GetVerticalStep();
		return step / (whole + percent / 100f);
	}

	/// <summary>
	/// Label space for left/right is reserved first, then top/bottom. Crossing adjustments and
	/// minimums run last, so they take precedence over the reserved sizes.
	/// </summary>
	protected override void ArrangeLayout() {
		ReserveVerticalAxisLabelSpace();
		ReserveHorizontalAxisLabelSpace();
		AdjustMarginsForCrossing();
	}

	private void AdjustMarginsForCrossing() {
		if (horizontalAxis.CrossesInside()) {
			if (horizontalAxis.LabelsAtLowSide()) {
				// When the axis crosses inside the plot, the margin on the label side can shrink
				// because labels drawn at the crossing already fall inside the plot.
				bottomMargin = AdjustMargin(bottomMargin, bounds.Height, GetVerticalCrossingOffset(), verticalAxis.GetSpan(), defaultVerticalMargin);
			} else {
				topMargin = AdjustMargin(topMargin, bounds.Height, GetVerticalCrossingRemainder(), verticalAxis.GetSpan(), defaultVerticalMargin);
			}
		}
		if (verticalAxis.CrossesInside()) {
			if (verticalAxis.LabelsAtLowSide()) {
				leftMargin = AdjustMargin(leftMargin, bounds.Width, GetHorizontalCrossingOffset(), horizontalAxis.GetSpan(), GetLabelOverflow(true));
			} else {
				rightMargin = AdjustMargin(rightMargin, bounds.Width, GetHorizontalCrossingRemainder(), horizontalAxis.GetSpan(), GetLabelOverflow(false));
			}
		}
		EnsureMinimumMargins();
	}

	private void EnsureMinimumMargins() {
		leftMargin = System.Math.Max(leftMargin, defaultHorizontalMargin);
		rightMargin = System.Math.Max(rightMargin, defaultHorizontalMargin);
		topMargin = System.Math.Max(topMargin, defaultVerticalMargin);
		bottomMargin = System.Math.Max(bottomMargin, defaultVerticalMargin);
	}

	/// <summary>
	/// If the margin's share of the extent exceeds the crossing's share of the span, the margin is
	/// scaled by the remaining share; otherwise the fallback is used. For example, margin 300 of
	/// 400 (0.75) against offset 5 of 10 (0.5) gives 150, while margin 40 of 400 (0.1) gives the
	/// fallback.
	/// </summary>
	private static float AdjustMargin(float margin, float extent, float offset, float span, float fallback) {
		float marginRatio = margin / extent;
		float offsetRatio = offset / span;
		if (!(marginRatio <= offsetRatio)) {
			return (1f - offsetRatio) * margin;
		}
		return fallback;
	}

	private void ReserveHorizontalAxisLabelSpace() {
		if (horizontalAxis.IsDeleted() || horizontalAxis.HasNoLabels()) {
			return;
		}
		// The label band goes on the side LabelsAtLowSide picks; the opposite side gets the
		// default margin.
		float labelSpace = GetHorizontalLabelHeight() + verticalLabelSpacing;
		topMargin = horizontalAxis.LabelsAtLowSide() ? defaultVerticalMargin : labelSpace;
		bottomMargin = horizontalAxis.LabelsAtLowSide() ? labelSpace : defaultVerticalMargin;
	}

	private void ReserveVerticalAxisLabelSpace() {
		if (!verticalAxis.IsDeleted() && !verticalAxis.HasNoLabels()) {
			float labelSpace = GetVerticalLabelWidth() + horizontalLabelSpacing;
			leftMargin = verticalAxis.LabelsAtLowSide() ? labelSpace : defaultHorizontalMargin;
			rightMargin = verticalAxis.LabelsAtLowSide() ? defaultHorizontalMargin : labelSpace;
		}
		// Overflows are re-read after each widening because they are recomputed from the current
		// layout. The loop ends only once both margins cover them.
		float startOverflow = GetLabelOverflow(true);
		float endOverflow = GetLabelOverflow(false);
		while (leftMargin < startOverflow || rightMargin < endOverflow) {
			leftMargin = System.Math.Max(leftMargin, startOverflow);
			rightMargin = System.Math.Max(rightMargin, endOverflow);
			startOverflow = GetLabelOverflow(true);
			endOverflow = GetLabelOverflow(false);
		}
	}

	/// <summary>
	/// How far an edge horizontal label reaches past the plot's left (atStart) or right side.
	/// Unrotated labels centred on a tick stick out by half their width, and labels between tick
	/// marks do not stick out at all. Rotated labels extend only toward the end matching the low
	/// side, reduced by a half step when between tick marks.
	/// </summary>
	private float GetLabelOverflow(bool atStart) {
		if (horizontalAxis.IsDeleted() || horizontalAxis.HasNoLabels()) {
			return 0f;
		}
		// On a reversed axis, the left edge shows the last tick, so the ends swap.
		bool fromStart = atStart ? !horizontalAxis.IsReversed() : horizontalAxis.IsReversed();
		System.Drawing.SizeF edgeLabelSize = GetEdgeLabelSize(fromStart);
		if (AreHorizontalLabelsRotated()) {
			float rotatedHeight = GetRotatedHeight(edgeLabelSize);
			if (atStart != horizontalAxis.LabelsAtLowSide()) {
				return 0f;
			}
			if (horizontalAxis.IsBetweenTickMarks()) {
				return rotatedHeight - GetHorizontalStep() / 2f;
			}
			return rotatedHeight;
		}
		if (horizontalAxis.IsBetweenTickMarks()) {
			return 0f;
		}
		return edgeLabelSize.Width / 2f;
	}

	private System.Drawing.SizeF GetEdgeLabelSize(bool fromStart) {
		// Walks inward from the chosen end past ticks whose label kind is None, so the size comes
		// from the outermost tick that has a label.
		int index = fromStart ? 0 : horizontalAxis.GetMajorTicks().Length - 1;
		ChartDataPoint tick = horizontalAxis.GetMajorTicks()[index];
		if (fromStart) {
			while (tick.GetLabelKind() == ChartLabelKind.None && index < horizontalAxis.GetMajorTicks().Length) {
				tick = horizontalAxis.GetMajorTicks()[index++];
			}
		} else {
			while (tick.GetLabelKind() == ChartLabelKind.None && index >= 0) {
				tick = horizontalAxis.GetMajorTicks()[index--];
			}
		}
		LabelBlock label = tick.CreateLabel(chartLayout.GetRenderContext(), horizontalAxis.GetTextProperties(), horizontalAxis.GetLineFormat(), chartLayout);
		return label.GetBounds().Size;
	}

	/// <summary>
	/// Returns the largest width and the largest height over all ticks, which may come from
	/// different labels. An empty tick array gives 0×0.
	/// </summary>
	private System.Drawing.SizeF MeasureLabels(ChartDataPoint[] ticks, ChartModel axis) {
		float width = 0f;
		float height = 0f;
		for (int index = 0; index < ticks.Length; index++) {
			LabelBlock label = ticks[index].CreateLabel(chartLayout.GetRenderContext(), axis.GetTextProperties(), axis.GetLineFormat(), chartLayout);
			width = System.Math.Max(width, label.GetBounds().Width);
			height = System.Math.Max(height, label.GetBounds().Height);
		}
		return new System.Drawing.SizeF(width, height);
	}

	/// <summary>
	/// Vertical extent of a w×h box turned 45°, which is (w+h)/√2. For example, 40×10 gives about
	/// 35.36.
	/// </summary>
	private static float GetRotatedHeight(System.Drawing.SizeF size) {
		float widthPart = (float)System.Math.Sqrt(size.Width * size.Width / 2f);
		float heightPart = (float)System.Math.Sqrt(size.Height * size.Height / 2f);
		return widthPart + heightPart;
	}
}
