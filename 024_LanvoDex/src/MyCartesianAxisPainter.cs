/*
 * Maps axis values of a two-axis chart plane to page coordinates, sizes the plane's margins around
 * the axis labels, and draws the axis lines, ticks, gridlines and labels. Every drawing step goes
 * through Transform, which subtracts each axis minimum, scales by plane size over axis span, flips
 * for reversed axes and adds the left and top margins. LayoutPlane first reserves room for the
 * labels, then shrinks margins for axes that follow the crossing line, then raises each margin to
 * its minimum. Whether horizontal labels are drawn rotated depends on their widest width against
 * the space per shown label, and that choice feeds label height, edge overhang and label
 * placement. Label sizes are measured lazily and cached in two fields that the constructor resets
 * before layout starts.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class MyCartesianAxisPainter : ChartPlaneRenderer {
	/// <summary>
	/// Widest label width and tallest label height for each axis; SizeF.Empty means not measured
	/// yet.
	/// </summary>
	private SizeF horizontalLabelsSize;
	private SizeF verticalLabelsSize;

	internal MyCartesianAxisPainter(ChartAxis axis, ChartAxis oppositeAxis, ChartContext context, RectangleF plotBounds, bool maxCategoriesOnScaleReached)
		: base(axis, oppositeAxis, context, plotBounds) {
		this.horizontalLabelsSize = SizeF.Empty;
		this.verticalLabelsSize = SizeF.Empty;
		// Runs after the caches are reset because layout reads the label size properties.
		this.InitializeLayout(maxCategoriesOnScaleReached);
	}

	///<inheritdoc/>
	public override DmlChartPlaneType PlaneType {
		get {
			return DmlChartPlaneType.Cartesian;
		}
	}

	private float VerticalUnit {
		get {
			// Page units per axis unit, e.g. plane height 200 over a span of 50 gives 4.
			return this.PlaneHeight() / this.verticalAxis.Span();
		}
	}

	private float HorizontalUnit {
		get {
			return this.PlaneWidth() / this.horizontalAxis.Span();
		}
	}

	/// <summary>
	/// Axis distance from the value drawn at the bottom edge to the crossing value. A reversed
	/// vertical axis puts its maximum at the bottom, so it measures from there: with min 0, max 100
	/// and cross 25 this is 25, or 75 when reversed.
	/// </summary>
	private float VerticalCrossOffset {
		get {
			float distance;
			if(this.verticalAxis.IsReversed()) {
				distance = this.verticalAxis.Maximum() - this.verticalAxis.CrossValue();
			}
			else {
				distance = this.verticalAxis.CrossValue() - this.verticalAxis.Minimum();
			}
			return Math.Abs(distance);
		}
	}

	private float VerticalCrossRemainder {
		get {
			// The part of the span above the crossing, used to fit the top margin.
			return this.verticalAxis.Span() - this.VerticalCrossOffset;
		}
	}

	/// <summary>
	/// Same measure from the left edge; a reversed horizontal axis draws its maximum on the left.
	/// </summary>
	private float HorizontalCrossOffset {
		get {
			float distance;
			if(this.horizontalAxis.IsReversed()) {
				distance = this.horizontalAxis.Maximum() - this.horizontalAxis.CrossValue();
			}
			else {
				distance = this.horizontalAxis.CrossValue() - this.horizontalAxis.Minimum();
			}
			return Math.Abs(distance);
		}
	}

	private float HorizontalCrossRemainder {
		get {
			return this.horizontalAxis.Span() - this.HorizontalCrossOffset;
		}
	}

	private bool AreHorizontalLabelsRotated {
		get {
			// Labels rotate when the widest one is wider than the room per shown label, e.g. step
			// 30 with interval 2 gives 60, so a 70-wide label rotates.
			return this.HorizontalLabelsWidth > this.HorizontalStep * this.HorizontalLabelInterval;
		}
	}

	private float VerticalLabelsWidth {
		get {
			return this.VerticalLabelsSize.Width;
		}
	}

	private float HorizontalLabelsWidth {
		get {
			return this.HorizontalLabelsSize.Width;
		}
	}

	private float HorizontalLabelsHeight {
		get {
			if(!this.AreHorizontalLabelsRotated) {
				return this.HorizontalLabelsSize.Height;
			}
			// Rotated labels take up their 45-degree bounding extent vertically.
			return RotatedExtent(this.HorizontalLabelsSize);
		}
	}

	private float VerticalStep {
		get {
			// Fewer than two keep the divisor at one.
			return this.PlaneHeight() / Math.Max(this.verticalAxis.Labels().Length - 1, 1);
		}
	}

	private int VerticalLabelInterval {
		get {
			// Only every interval-th label is drawn; the interval comes from the step and the axis
			// text format.
			return LabelMath.LabelInterval(this.VerticalStep, this.verticalAxis.TextFormat(), this.context);
		}
	}

	private float HorizontalStep {
		get {
			// Space between adjacent labels, e.g. four labels across 300 give 100.
			return this.PlaneWidth() / Math.Max(this.horizontalAxis.Labels().Length - 1, 1);
		}
	}

	private int HorizontalLabelInterval {
		get {
			return LabelMath.LabelInterval(this.HorizontalStep, this.horizontalAxis.TextFormat(), this.context);
		}
	}

	private float HorizontalShift {
		get {
			// Between categories, points move half a step so they sit centred between ticks.
			if(!this.horizontalAxis.IsBetweenCategories()) {
				return 0f;
			}
			return this.HorizontalStep / 2f;
		}
	}

	private float VerticalShift {
		get {
			if(!this.verticalAxis.IsBetweenCategories()) {
				return 0f;
			}
			// Subtracted from Y in TransformPoint because page Y grows downward.
			return this.VerticalStep / 2f;
		}
	}

	private SizeF HorizontalLabelsSize {
		get {
			// If every label measures 0 by 0 the size stays Empty and is measured again on each
			// read.
			if(this.horizontalLabelsSize.IsEmpty) {
				this.horizontalLabelsSize = this.MeasureLabels(this.horizontalAxis.Labels(), this.horizontalAxis);
			}
			return this.horizontalLabelsSize;
		}
	}

	private SizeF VerticalLabelsSize {
		get {
			if(this.verticalLabelsSize.IsEmpty) {
				this.verticalLabelsSize = this.MeasureLabels(this.verticalAxis.Labels(), this.verticalAxis);
			}
			return this.verticalLabelsSize;
		}
	}

	///<inheritdoc/>
	public override PointF OriginPoint() {
		return this.Transform(this.horizontalAxis.CrossValue(), this.verticalAxis.CrossValue());
	}

	///<inheritdoc/>
	public override PointF TransformPoint(float first, float second) {
		// horizontalFirst says which argument is the horizontal-axis value.
		float x = this.horizontalFirst ? first : second;
		float y = this.horizontalFirst ? second : first;
		PointF point = this.Transform(x, y);
		return new PointF(point.X + this.HorizontalShift, point.Y - this.VerticalShift);
	}

	/// <summary>
	/// Example: horizontal min 0, max 10, width 200 gives a unit of 20, so x 3 lands at 60, or 200
	/// - 60 = 140 when reversed, plus the left margin. Vertical height 100 and span 10 put y 3 at
	/// 100 - 30 = 70 from the top unless reversed.
	/// </summary>
	private PointF Transform(float x, float y) {
		x -= this.horizontalAxis.Minimum();
		y -= this.verticalAxis.Minimum();
		float left;
		if(this.horizontalAxis.IsReversed()) {
			left = this.PlaneWidth() - x * this.HorizontalUnit;
		}
		else {
			left = x * this.HorizontalUnit;
		}
		left += this.leftMargin;
		float top;
		if(this.verticalAxis.IsReversed()) {
			top = y * this.VerticalUnit;
		}
		else {
			top = this.PlaneHeight() - y * this.VerticalUnit;
		}
		top += this.topMargin;
		return new PointF(left, top);
	}

	///<inheritdoc/>
	protected override void ArrangeHorizontalLabels() {
		// Gridlines for the horizontal axis are vertical lines spanning the full vertical range;
		// minor lines are drawn first so major lines come after them.
		PointF start = this.Transform(this.horizontalAxis.CrossValue(), this.verticalAxis.Minimum());
		PointF end = this.Transform(this.horizontalAxis.CrossValue(), this.verticalAxis.Maximum());
		if(this.horizontalAxis.MinorGridlines() != null) {
			this.DrawGridlines(this.horizontalAxis, start, end, true, false);
		}
		if(this.horizontalAxis.MajorGridlines() != null) {
			this.DrawGridlines(this.horizontalAxis, start, end, true, true);
		}
	}

	///<inheritdoc/>
	protected override void ArrangeVerticalLabels() {
		// Horizontal gridlines spanning the full horizontal range at each vertical-axis label.
		PointF start = this.Transform(this.horizontalAxis.Minimum(), this.verticalAxis.CrossValue());
		PointF end = this.Transform(this.horizontalAxis.Maximum(), this.verticalAxis.CrossValue());
		if(this.verticalAxis.MinorGridlines() != null) {
			this.DrawGridlines(this.verticalAxis, start, end, false, false);
		}
		if(this.verticalAxis.MajorGridlines() != null) {
			this.DrawGridlines(this.verticalAxis, start, end, false, true);
		}
	}

	private void DrawGridlines(ChartAxis axis, PointF start, PointF end, bool horizontal, bool major) {
		ChartLabel[] items = major ? axis.Labels() : axis.MinorLabels();
		ChartTextBlock lines = major ? axis.MajorGridlines() : axis.MinorGridlines();
		for(int index = 0; index < items.Length; index++) {
			ChartLabel item = items[index];
			// Only the coordinate along this axis is kept; the other one comes from start or end.
			PointF point = this.Transform(item.Position(), item.Position());
			PointF from = horizontal ? new PointF(point.X, start.Y) : new PointF(start.X, point.Y);
			PointF to = horizontal ? new PointF(point.X, end.Y) : new PointF(end.X, point.Y);
			this.DrawGridline(from, to, lines, major);
		}
	}

	///<inheritdoc/>
	protected override void LayoutHorizontalTicks() {
		// The axis line runs at the vertical crossing value from the horizontal minimum to the
		// maximum.
		PointF start = this.Transform(this.horizontalAxis.Minimum(), this.verticalAxis.CrossValue());
		PointF end = this.Transform(this.horizontalAxis.Maximum(), this.verticalAxis.CrossValue());
		this.DrawLine(start, end, this.horizontalAxis.LineFormat());
		for(int index = 0; index < this.horizontalAxis.Labels().Length; index++) {
			ChartLabel label = this.horizontalAxis.Labels()[index];
			PointF point = this.Transform(label.Position(), this.verticalAxis.CrossValue());
			float tickEnd;
			// Ticks point away from the plot: upward for a top axis, downward otherwise.
			if(this.horizontalAxis.Position() == AxisPosition.Top) {
				tickEnd = point.Y - this.horizontalTickLength;
			}
			else {
				tickEnd = point.Y + this.horizontalTickLength;
			}
			PointF tickStart = new PointF(point.X, tickEnd);
			this.DrawLine(tickStart, point, this.horizontalAxis.LineFormat());
			// With interval 3 only labels 0, 3, 6 and so on are added.
			if(index % this.HorizontalLabelInterval == 0) {
				this.AddLabel(label, false);
			}
		}
	}

	///<inheritdoc/>
	protected override void LayoutVerticalTicks() {
		PointF start = this.Transform(this.horizontalAxis.CrossValue(), this.verticalAxis.Minimum());
		PointF end = this.Transform(this.horizontalAxis.CrossValue(), this.verticalAxis.Maximum());
		this.DrawLine(start, end, this.verticalAxis.LineFormat());
		for(int index = 0; index < this.verticalAxis.Labels().Length; index++) {
			ChartLabel label = this.verticalAxis.Labels()[index];
			PointF point = this.Transform(this.horizontalAxis.CrossValue(), label.Position());
			float tickEnd;
			// A left axis gets its ticks on the left; any other position puts them on the right.
			if(this.verticalAxis.Position() == AxisPosition.Left) {
				tickEnd = point.X - this.verticalTickLength;
			}
			else {
				tickEnd = point.X + this.verticalTickLength;
			}
			PointF tickStart = new PointF(tickEnd, point.Y);
			this.DrawLine(tickStart, point, this.verticalAxis.LineFormat());
			if(index % this.VerticalLabelInterval == 0) {
				this.AddLabel(label, true);
			}
		}
	}

	///<inheritdoc/>
	protected override void DrawLabel(ChartLabel label, bool vertical) {
		// Each label sits at its own position along its axis and at the other axis's label anchor.
		float x = vertical ? this.horizontalAxis.LabelAnchor() : label.Position();
		float y = vertical ? label.Position() : this.verticalAxis.LabelAnchor();
		ChartAxis axis = vertical ? this.verticalAxis : this.horizontalAxis;
		PointF point = this.Transform(x, y);
		LabelVisual visual = label.CreateVisual(this.context.RenderSettings(), axis.TextFormat(), axis.LineFormat(), this.context);
		float top = point.Y;
		float left = point.X;
		if(vertical) {
			// Vertical labels are centred on their tick after the half-step shift and placed left
			// of the anchor on the near side, right of it otherwise.
			top += -this.VerticalShift - visual.Bounds().Height / 2f;
			left += axis.IsNearSide() ? -(visual.Bounds().Width + this.verticalLabelGap) : this.verticalLabelGap;
		}
		else {
			// Near-side horizontal labels go below the anchor with a gap, far-side ones above.
			// Rotated near-side labels end at the tick and far-side ones start there; unrotated
			// labels are centred on it.
			top += axis.IsNearSide() ? this.horizontalLabelGap : -(visual.Bounds().Height + this.horizontalLabelGap);
			if(this.AreHorizontalLabelsRotated) {
				left += axis.IsNearSide() ? this.HorizontalShift - visual.Bounds().Width : this.HorizontalShift;
			}
			else {
				left += this.HorizontalShift - visual.Bounds().Width / 2f;
			}
		}
		PointF location = new PointF(left, top);
		visual.Shape().Placement().MoveTo(location.X, location.Y);
		ShapeDrawing drawing = new ShapeDrawing();
		drawing.Add(visual.Shape());
		if(!vertical && this.AreHorizontalLabelsRotated) {
			// The pivot is the label corner nearest the axis (top-right on the near side,
			// bottom-left otherwise), so the text turns about the point that touches the tick.
			float pivotX = axis.IsNearSide() ? location.X + visual.Bounds().Width : location.X;
			float pivotY = axis.IsNearSide() ? location.Y : location.Y + visual.Bounds().Height;
			// Turns the label 45 degrees counter-clockwise about that pivot.
			drawing.SetTransform(new RotationTransform());
			drawing.Transform().Rotate(-45f, new PointF(pivotX, pivotY));
		}
		this.context.Shapes().Add(drawing);
	}

	/// <summary>
	/// Splits one category step between the items and a gap given as a percent of one item, e.g.
	/// step 100, 3 items and 150 percent give 100 / 4.5, about 22.2.
	/// </summary>
	internal float ComputeScale(int itemCount, int gapPercent) {
		float step = this.horizontalFirst ? this.HorizontalStep : this.VerticalStep;
		return step / (itemCount + gapPercent / 100f);
	}

	///<inheritdoc/>
	protected override void LayoutPlane() {
		// The crossing fit needs the label margins already set, and clamping comes last.
		this.LayoutHorizontalMargins();
		this.LayoutVerticalMargins();
		this.FitMarginsToCrossing();
	}

	/// <summary>
	/// An axis that moves with the crossing draws its labels inside the plot, so the edge margin
	/// kept for them may shrink.
	/// </summary>
	private void FitMarginsToCrossing() {
		if(this.horizontalAxis.MovesWithCrossing()) {
			if(this.horizontalAxis.IsNearSide()) {
				this.bottomMargin = FitMargin(this.bottomMargin, this.plotBounds.Height, this.VerticalCrossOffset, this.verticalAxis.Span(), this.minVerticalMargin);
			}
			else {
				this.topMargin = FitMargin(this.topMargin, this.plotBounds.Height, this.VerticalCrossRemainder, this.verticalAxis.Span(), this.minVerticalMargin);
			}
		}
		if(this.verticalAxis.MovesWithCrossing()) {
			if(this.verticalAxis.IsNearSide()) {
				this.leftMargin = FitMargin(this.leftMargin, this.plotBounds.Width, this.HorizontalCrossOffset, this.horizontalAxis.Span(), this.EdgeLabelOverhang(true));
			}
			else {
				this.rightMargin = FitMargin(this.rightMargin, this.plotBounds.Width, this.HorizontalCrossRemainder, this.horizontalAxis.Span(), this.EdgeLabelOverhang(false));
			}
		}
		this.ClampMargins();
	}

	private void ClampMargins() {
		this.leftMargin = Math.Max(this.leftMargin, this.minHorizontalMargin);
		this.rightMargin = Math.Max(this.rightMargin, this.minHorizontalMargin);
		this.topMargin = Math.Max(this.topMargin, this.minVerticalMargin);
		this.bottomMargin = Math.Max(this.bottomMargin, this.minVerticalMargin);
	}

	/// <summary>
	/// Compares the margin as a share of the plot extent with the crossing offset as a share of the
	/// span. Margin 40 of 400 is 0.1, offset 25 of 100 is 0.25, so the fallback is returned; with
	/// offset 5 the share 0.05 is smaller, giving 0.95 × 40 = 38. A NaN ratio also takes the
	/// scaling branch.
	/// </summary>
	private static float FitMargin(float margin, float extent, float offset, float span, float fallback) {
		float marginRatio = margin / extent;
		float offsetRatio = offset / span;
		if(!(marginRatio <= offsetRatio)) {
			return (1f - offsetRatio) * margin;
		}
		return fallback;
	}

	private void LayoutVerticalMargins() {
		// With no visible labels the margins keep their current values.
		if(this.horizontalAxis.IsDeleted() || this.horizontalAxis.AreLabelsHidden()) {
			return;
		}
		float height = this.HorizontalLabelsHeight + this.horizontalLabelGap;
		this.topMargin = this.horizontalAxis.IsNearSide() ? this.minVerticalMargin : height;
		this.bottomMargin = this.horizontalAxis.IsNearSide() ? height : this.minVerticalMargin;
	}

	private void LayoutHorizontalMargins() {
		if(!this.verticalAxis.IsDeleted() && !this.verticalAxis.AreLabelsHidden()) {
			float width = this.VerticalLabelsWidth + this.verticalLabelGap;
			this.leftMargin = this.verticalAxis.IsNearSide() ? width : this.minHorizontalMargin;
			this.rightMargin = this.verticalAxis.IsNearSide() ? this.minHorizontalMargin : width;
		}
		float left = this.EdgeLabelOverhang(true);
		float right = this.EdgeLabelOverhang(false);
		// Wider margins shrink the plane and its step, which can switch labels to rotated and
		// change the overhangs, so this repeats until both margins cover them; each pass only
		// raises margins.
		while(this.leftMargin < left || this.rightMargin < right) {
			this.leftMargin = Math.Max(this.leftMargin, left);
			this.rightMargin = Math.Max(this.rightMargin, right);
			left = this.EdgeLabelOverhang(true);
			right = this.EdgeLabelOverhang(false);
		}
	}

	/// <summary>
	/// How far the leftmost or rightmost horizontal label reaches past the plot edge. Centred
	/// labels overhang half their width, or nothing between categories. Rotated labels overhang
	/// only on the side they lean toward, less half a step between categories.
	/// </summary>
	private float EdgeLabelOverhang(bool leftSide) {
		if(this.horizontalAxis.IsDeleted() || this.horizontalAxis.AreLabelsHidden()) {
			return 0f;
		}
		// The leftmost label is the first one unless the axis is reversed.
		bool fromStart = leftSide ? !this.horizontalAxis.IsReversed() : this.horizontalAxis.IsReversed();
		SizeF size = this.GetEdgeLabelSize(fromStart);
		if(!this.AreHorizontalLabelsRotated) {
			if(this.horizontalAxis.IsBetweenCategories()) {
				return 0f;
			}
			return size.Width / 2f;
		}
		float extent = RotatedExtent(size);
		if(this.horizontalAxis.IsNearSide() != leftSide) {
			return 0f;
		}
		if(this.horizontalAxis.IsBetweenCategories()) {
			return extent - this.HorizontalStep / 2f;
		}
		return extent;
	}

	private SizeF GetEdgeLabelSize(bool fromStart) {
		// Skips labels whose state is 0, starting from the chosen end. The first pass rereads the
		// starting element before moving on; if all have state 0, the label at the other end is
		// measured.
		int index = fromStart ? 0 : this.horizontalAxis.Labels().Length - 1;
		ChartLabel label = this.horizontalAxis.Labels()[index];
		if(fromStart) {
			while(label.LabelState() == 0 && index < this.horizontalAxis.Labels().Length) {
				label = this.horizontalAxis.Labels()[index++];
			}
		}
		else {
			while(label.LabelState() == 0 && index >= 0) {
				label = this.horizontalAxis.Labels()[index--];
			}
		}
		LabelVisual visual = label.CreateVisual(this.context.RenderSettings(), this.horizontalAxis.TextFormat(), this.horizontalAxis.LineFormat(), this.context);
		return visual.Bounds().Size;
	}

	/// <summary>
	/// Width and height are maxima taken separately, so they can come from different labels; an
	/// empty array gives 0 by 0.
	/// </summary>
	private SizeF MeasureLabels(ChartLabel[] labels, ChartAxis axis) {
		float width = 0f;
		float height = 0f;
		for(int index = 0; index < labels.Length; index++) {
			LabelVisual visual = labels[index].CreateVisual(this.context.RenderSettings(), axis.TextFormat(), axis.LineFormat(), this.context);
			width = Math.Max(width, visual.Bounds().Width);
			height = Math.Max(height, visual.Bounds().Height);
		}
		return new SizeF(width, height);
	}

	/// <summary>
	/// At 45 degrees each side projects by its length over the square root of 2, e.g. 40 by 10
	/// gives about 28.28 + 7.07 = 35.36.
	/// </summary>
	private static float RotatedExtent(SizeF size) {
		float widthPart = (float)Math.Sqrt(size.Width * size.Width / 2f);
		float heightPart = (float)Math.Sqrt(size.Height * size.Height / 2f);
		return widthPart + heightPart;
	}
}
