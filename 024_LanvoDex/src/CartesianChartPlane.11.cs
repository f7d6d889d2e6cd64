/*
 * Lays out and draws a rectangular chart plane with one horizontal and one vertical axis. It maps
 * axis values to pixel positions, reserves margins for tick labels, and draws the axis lines, tick
 * marks, gridlines and labels. Every drawing and placement step converts values through
 * ToPlotPoint, which adds the current left and top margins, so the margins set by LayoutAxes shift
 * every point mapped afterwards. Label sizes are measured once per axis and cached in two fields.
 * Whether horizontal labels are rotated follows from comparing the widest label with the space
 * between the labels that are actually drawn.
 */
using System;
using System.Drawing;

internal class CartesianChartPlane : ChartPlaneBase {
   /// <summary>
   /// Widest width and tallest height over the horizontal major labels. SizeF.Empty means the
   /// labels have not been measured yet.
   /// </summary>
   private SizeF horizontalLabelSize;
   private SizeF verticalLabelSize;

   /// <summary>
   /// Both caches are cleared before Arrange runs, so the first getter call made during arrangement
   /// measures the labels.
   /// </summary>
   internal CartesianChartPlane(Axis firstAxis, Axis secondAxis, ChartPlaneContext planeContext, RectangleF planeBounds, Boolean arrange) : base(firstAxis, secondAxis, planeContext, planeBounds) { 
      this.horizontalLabelSize = SizeF.Empty;
      this.verticalLabelSize = SizeF.Empty;
      this.Arrange(arrange);
   }
   public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType PlaneType() { 
      return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
   }
   /// <summary>
   /// Pixels per axis unit. Example: a plot height of 200 and a range of 50 give 4 pixels per unit.
   /// </summary>
   private float GetVerticalScale() { 
      return this.GetPlotHeight() / this.verticalAxis.GetRange();
   }
   private float GetHorizontalScale() { 
      return this.GetPlotWidth() / this.horizontalAxis.GetRange();
   }
   /// <summary>
   /// Distance in axis units from the start of the axis to the crossing value, measured from the
   /// maximum when the axis is reversed. Example: with min 0, max 100 and a crossing at 30, this
   /// gives 30, or 70 when reversed.
   /// </summary>
   private float GetVerticalCrossingOffset() { 
      float span;
      if (this.verticalAxis.IsReversed()) {
         span = this.verticalAxis.GetMaximum() - this.verticalAxis.GetCrossesAt();
      }
      else {
         span = this.verticalAxis.GetCrossesAt() - this.verticalAxis.GetMinimum();
      }
      return Math.Abs(span);
   }
   /// <summary>
   /// The part of the range on the far side of the crossing. With a range of 100 and an offset of
   /// 30, this is 70.
   /// </summary>
   private float GetVerticalRemainder() { 
      return this.verticalAxis.GetRange() - this.GetVerticalCrossingOffset();
   }
   private float GetHorizontalCrossingOffset() { 
      float span;
      if (this.horizontalAxis.IsReversed()) {
         span = this.horizontalAxis.GetMaximum() - this.horizontalAxis.GetCrossesAt();
      }
      else {
         span = this.horizontalAxis.GetCrossesAt() - this.horizontalAxis.GetMinimum();
      }
      return Math.Abs(span);
   }
   private float GetHorizontalRemainder() { 
      return this.horizontalAxis.GetRange() - this.GetHorizontalCrossingOffset();
   }
   /// <summary>
   /// Example: a label width of 60, a spacing of 25 and an interval of 2 give 60 &gt; 50, so the
   /// labels are rotated.
   /// </summary>
   private Boolean AreLabelsRotated() { 
      return this.GetHorizontalLabelWidth() > this.GetHorizontalSpacing() * this.GetHorizontalLabelInterval();
   }
   private float GetVerticalLabelWidth() { 
      return this.GetVerticalLabelSize().Width;
   }
   private float GetHorizontalLabelWidth() { 
      return this.GetHorizontalLabelSize().Width;
   }
   /// <summary>
   /// Rotated labels need the height of their 45-degree bounding extent rather than their plain
   /// height.
   /// </summary>
   private float GetHorizontalLabelHeight() { 
      return this.AreLabelsRotated() ? GetRotatedExtent(this.GetHorizontalLabelSize()) : this.GetHorizontalLabelSize().Height;
   }
   /// <summary>
   /// Example: a plot height of 300 with 4 major items gives a spacing of 100 between items.
   /// </summary>
   private float GetVerticalSpacing() { 
      // Fewer than two keep the divisor at one.
      return this.GetPlotHeight() / Math.Max(this.verticalAxis.GetMajorItems().Length - 1, 1);
   }
   /// <summary>
   /// Number of major steps between drawn labels. DrawSecondaryAxes uses it as a modulus, so index
   /// 0 is always labelled.
   /// </summary>
   private Int32 GetVerticalLabelInterval() { 
      return NumericHelper.GetLabelInterval(this.GetVerticalSpacing(), this.verticalAxis.GetTextProperties(), this.context);
   }
   private float GetHorizontalSpacing() { 
      return this.GetPlotWidth() / Math.Max(this.horizontalAxis.GetMajorItems().Length - 1, 1);
   }
   private Int32 GetHorizontalLabelInterval() { 
      return NumericHelper.GetLabelInterval(this.GetHorizontalSpacing(), this.horizontalAxis.GetTextProperties(), this.context);
   }
   /// <summary>
   /// Between-category axes put points in the middle of a slot, half a spacing past the tick.
   /// </summary>
   private float GetHorizontalOffset() { 
      float offset;
      if (this.horizontalAxis.IsBetweenCategories()) {
         offset = this.GetHorizontalSpacing() / 2f;
      }
      else {
         offset = 0.0f;
      }
      return offset;
   }
   private float GetVerticalOffset() { 
      float offset;
      if (this.verticalAxis.IsBetweenCategories()) {
         offset = this.GetVerticalSpacing() / 2f;
      }
      else {
         offset = 0.0f;
      }
      return offset;
   }
   /// <summary>
   /// SizeF.IsEmpty holds only when both width and height are zero. An axis whose labels measure 0
   /// by 0 is therefore measured again on every call.
   /// </summary>
   private SizeF GetHorizontalLabelSize() { 
      if (this.horizontalLabelSize.IsEmpty) {
         this.horizontalLabelSize = this.MeasureLabels(this.horizontalAxis.GetMajorItems(), this.horizontalAxis);
      }
      return this.horizontalLabelSize;
   }
   private SizeF GetVerticalLabelSize() { 
      if (this.verticalLabelSize.IsEmpty) {
         this.verticalLabelSize = this.MeasureLabels(this.verticalAxis.GetMajorItems(), this.verticalAxis);
      }
      return this.verticalLabelSize;
   }
   /// <summary>
   /// The pixel point where the two crossing values meet.
   /// </summary>
   public override PointF Origin() { 
      return this.ToPlotPoint(this.horizontalAxis.GetCrossesAt(), this.verticalAxis.GetCrossesAt());
   }
   /// <summary>
   /// Normally second is the horizontal value and first the vertical one; transposed planes swap
   /// them. The vertical offset is subtracted because screen Y grows downward, so the point moves
   /// up.
   /// </summary>
   public override PointF MapPoint(float first, float second) { 
      float x = this.isTransposed ? first : second;
      float y = this.isTransposed ? second : first;
      PointF pointF = this.ToPlotPoint(x, y);
      return new PointF(pointF.X + this.GetHorizontalOffset(), pointF.Y - this.GetVerticalOffset());
   }
   /// <summary>
   /// Example: horizontal min 0, range 100, plot width 400 and left margin 50 map the value 25 to
   /// 25*4+50 = 150, or to 400-100+50 = 350 when reversed. A non-reversed vertical axis subtracts
   /// from the plot height so that larger values sit higher on screen.
   /// </summary>
   private PointF ToPlotPoint(float horizontalValue, float verticalValue) { 
      horizontalValue -= this.horizontalAxis.GetMinimum();
      verticalValue -= this.verticalAxis.GetMinimum();
      float x = (!this.horizontalAxis.IsReversed() ? horizontalValue * this.GetHorizontalScale() : this.GetPlotWidth() - horizontalValue * this.GetHorizontalScale()) + this.leftMargin;
      float y = (!this.verticalAxis.IsReversed() ? this.GetPlotHeight() - verticalValue * this.GetVerticalScale() : verticalValue * this.GetVerticalScale()) + this.topMargin;
      return new PointF(x, y);
   }
   /// <summary>
   /// Vertical gridlines at the horizontal axis items, spanning the vertical axis from minimum to
   /// maximum. Minor lines are drawn first, so major lines end up on top of them.
   /// </summary>
   protected override void DrawPrimaryGridLines() { 
      PointF pointF = this.ToPlotPoint(this.horizontalAxis.GetCrossesAt(), this.verticalAxis.GetMinimum());
      PointF pointF2 = this.ToPlotPoint(this.horizontalAxis.GetCrossesAt(), this.verticalAxis.GetMaximum());
      if (this.horizontalAxis.GetMinorGridlines() != null) {
         this.DrawGridLines(this.horizontalAxis, pointF, pointF2, true, false);
      }
      if (this.horizontalAxis.GetMajorGridlines() != null) {
         this.DrawGridLines(this.horizontalAxis, pointF, pointF2, true, true);
      }
   }
   /// <summary>
   /// Horizontal gridlines at the vertical axis items, spanning the horizontal axis from minimum to
   /// maximum, again minor before major.
   /// </summary>
   protected override void DrawSecondaryGridLines() { 
      PointF pointF = this.ToPlotPoint(this.horizontalAxis.GetMinimum(), this.verticalAxis.GetCrossesAt());
      PointF pointF2 = this.ToPlotPoint(this.horizontalAxis.GetMaximum(), this.verticalAxis.GetCrossesAt());
      if (this.verticalAxis.GetMinorGridlines() != null) {
         this.DrawGridLines(this.verticalAxis, pointF, pointF2, false, false);
      }
      if (this.verticalAxis.GetMajorGridlines() != null) {
         this.DrawGridLines(this.verticalAxis, pointF, pointF2, false, true);
      }
   }
   /// <summary>
   /// Gridlines whose style is chosen by the major flag are drawn from the matching item list.
   /// </summary>
   private void DrawGridLines(Axis axis, PointF start, PointF end, Boolean vertical, Boolean major) { 
      ChartSeriesItem[] items;
      AxisTitle gridLines;
      if (major) {
         items = axis.GetMajorItems();
         gridLines = axis.GetMajorGridlines();
      }
      else {
         items = axis.GetMinorItems();
         gridLines = axis.GetMinorGridlines();
      }
      for (Int32 i = 0; i < items.Length; i++) {
         ChartSeriesItem item = items[i];
         // The item value is mapped on both axes at once. Only X is used for vertical lines and
         // only Y for horizontal ones, so the unused coordinate has no effect.
         PointF point = this.ToPlotPoint(item.GetValue(), item.GetValue());
         PointF lineStart;
         PointF lineEnd;
         if (vertical) {
            lineStart = new PointF(point.X, start.Y);
            lineEnd = new PointF(point.X, end.Y);
         }
         else {
            lineStart = new PointF(start.X, point.Y);
            lineEnd = new PointF(end.X, point.Y);
         }
         this.DrawGridLine(lineStart, lineEnd, gridLines, major);
      }
   }
   /// <summary>
   /// The horizontal axis line runs at the vertical crossing value. Ticks point up when the axis is
   /// positioned at the top and down otherwise.
   /// </summary>
   protected override void DrawAxes() { 
      PointF pointF = this.ToPlotPoint(this.horizontalAxis.GetMinimum(), this.verticalAxis.GetCrossesAt());
      PointF pointF2 = this.ToPlotPoint(this.horizontalAxis.GetMaximum(), this.verticalAxis.GetCrossesAt());
      this.DrawLine(pointF, pointF2, this.horizontalAxis.GetFormat());
      for (Int32 i = 0; i < this.horizontalAxis.GetMajorItems().Length; i++) {
         ChartSeriesItem item = this.horizontalAxis.GetMajorItems()[i];
         PointF pointF3 = this.ToPlotPoint(item.GetValue(), this.verticalAxis.GetCrossesAt());
         float num = (this.horizontalAxis.GetPosition() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top) ? (pointF3.Y - this.horizontalTickLength) : (pointF3.Y + this.horizontalTickLength);
         this.DrawLine(new PointF(pointF3.X, num), pointF3, this.horizontalAxis.GetFormat());
         // Only every interval-th tick gets a label, starting with the first.
         if (i % this.GetHorizontalLabelInterval() == 0) {
            this.DrawAxisLabel(item, false);
         }
      }
   }
   /// <summary>
   /// The vertical axis line runs at the horizontal crossing value. Ticks point left for a
   /// left-positioned axis and right otherwise.
   /// </summary>
   protected override void DrawSecondaryAxes() { 
      PointF pointF = this.ToPlotPoint(this.horizontalAxis.GetCrossesAt(), this.verticalAxis.GetMinimum());
      PointF pointF2 = this.ToPlotPoint(this.horizontalAxis.GetCrossesAt(), this.verticalAxis.GetMaximum());
      this.DrawLine(pointF, pointF2, this.verticalAxis.GetFormat());
      for (Int32 i = 0; i < this.verticalAxis.GetMajorItems().Length; i++) {
         ChartSeriesItem item = this.verticalAxis.GetMajorItems()[i];
         PointF pointF3 = this.ToPlotPoint(this.horizontalAxis.GetCrossesAt(), item.GetValue());
         float num = (this.verticalAxis.GetPosition() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left) ? (pointF3.X + this.verticalTickLength) : (pointF3.X - this.verticalTickLength);
         this.DrawLine(new PointF(num, pointF3.Y), pointF3, this.verticalAxis.GetFormat());
         if (i % this.GetVerticalLabelInterval() == 0) {
            this.DrawAxisLabel(item, true);
         }
      }
   }
   /// <summary>
   /// The label sits at the item value on its own axis and at the other axis's label anchor.
   /// </summary>
   protected override void DrawDataLabel(ChartSeriesItem item, Boolean onVerticalAxis) { 
      float num;
      if (onVerticalAxis) {
         num = this.horizontalAxis.GetLabelAnchor();
      }
      else {
         num = item.GetValue();
      }
      float num2;
      if (onVerticalAxis) {
         num2 = item.GetValue();
      }
      else {
         num2 = this.verticalAxis.GetLabelAnchor();
      }
      Axis axis;
      if (onVerticalAxis) {
         axis = this.verticalAxis;
      }
      else {
         axis = this.horizontalAxis;
      }
      PointF pointF = this.ToPlotPoint(num, num2);
      ChartTextElement label = item.CreateTextElement(this.context.GetDocument(), axis.GetTextProperties(), axis.GetFormat(), this.context);
      float y = pointF.Y;
      float x = pointF.X;
      // Vertical-axis labels are centred on the tick, raised by the vertical offset, and placed
      // outside the line on the axis side plus the gap.
      if (onVerticalAxis) {
         RectangleF bounds = label.GetBounds();
         y = y + (-this.GetVerticalOffset() - bounds.Height / 2f);
         float dx;
         if (!axis.IsBottomOrLeft()) {
            dx = this.verticalLabelGap;
         }
         else {
            RectangleF bounds2 = label.GetBounds();
            dx = -(bounds2.Width + this.verticalLabelGap);
         }
         x += dx;
      }
      else {
         // Horizontal labels go below a bottom axis and above a top one, separated by the gap.
         float dy;
         if (!axis.IsBottomOrLeft()) {
            RectangleF bounds3 = label.GetBounds();
            dy = -(bounds3.Height + this.horizontalLabelGap);
         }
         else {
            dy = this.horizontalLabelGap;
         }
         y += dy;
         // A rotated label on a bottom axis ends at the point so that it can pivot at its
         // top-right corner. Unrotated labels are centred on the point plus the category offset.
         if (this.AreLabelsRotated()) {
            float dx2;
            if (!axis.IsBottomOrLeft()) {
               dx2 = this.GetHorizontalOffset();
            }
            else {
               dx2 = this.GetHorizontalOffset();
               RectangleF bounds4 = label.GetBounds();
               dx2 -= bounds4.Width;
            }
            x += dx2;
         }
         else {
            RectangleF bounds5 = label.GetBounds();
            x = x + (this.GetHorizontalOffset() - bounds5.Width / 2f);
         }
      }
      PointF location = new PointF(x, y);
      // The location is fixed before the rotation pivot is computed, because the pivot is derived
      // from it.
      label.GetContent().GetLocation().MoveTo(location.X, location.Y);
      ElementList elements = new ElementList();
      elements.Add(label.GetContent());
      // The label turns by -45 degrees around the corner that touches the axis. That is the
      // top-right corner for a bottom axis and the bottom-left corner otherwise.
      if (!onVerticalAxis && this.AreLabelsRotated()) {
         float pivotX;
         if (axis.IsBottomOrLeft()) {
            RectangleF bounds6 = label.GetBounds();
            pivotX = location.X + bounds6.Width;
         }
         else {
            pivotX = location.X;
         }
         float pivotY;
         if (axis.IsBottomOrLeft()) {
            pivotY = location.Y;
         }
         else {
            RectangleF bounds7 = label.GetBounds();
            pivotY = location.Y + bounds7.Height;
         }
         elements.SetTransform(new AffineMatrix());
         elements.GetTransform().RotateAt(-45f, new PointF(pivotX, pivotY));
      }
      this.context.GetElements().Add(elements);
   }
   /// <summary>
   /// Spacing along the value axis divided by count plus percent/100. The horizontal spacing is
   /// used when transposed. Example: a spacing of 90, count 3 and percent 150 give 90 / 4.5 = 20.
   /// </summary>
   internal float ComputeRatio(Int32 count, Int32 percent) {
      float spacing;
      if (this.isTransposed) {
         spacing = this.GetHorizontalSpacing();
      }
      else {
         spacing = this.GetVerticalSpacing();
      }
      return spacing / ((float)count + (float)percent / 100f);
   }
   /// <summary>
   /// Order matters: left and right margins are set first, then top and bottom. The crossing
   /// adjustment then overwrites them, and everything is finally clamped.
   /// </summary>
   protected override void LayoutAxes() { 
      this.ReserveVerticalLabelSpace();
      this.ReserveHorizontalLabelSpace();
      this.AdjustMarginsForCrossing();
   }
   /// <summary>
   /// When an axis crosses at a custom value, the margin on the side where the axis sits is
   /// recomputed. That side is bottom or left when the axis reports IsBottomOrLeft, and top or
   /// right otherwise. The horizontal margins fall back to the label overhang instead of the plain
   /// minimum.
   /// </summary>
   private void AdjustMarginsForCrossing() { 
      if (this.horizontalAxis.HasCustomCrossing()) {
         if (!this.horizontalAxis.IsBottomOrLeft()) {
            this.topMargin = ComputeMargin(this.topMargin, this.bounds.Height, this.GetVerticalRemainder(), this.verticalAxis.GetRange(), this.minVerticalMargin);
         }
         else {
            this.bottomMargin = ComputeMargin(this.bottomMargin, this.bounds.Height, this.GetVerticalCrossingOffset(), this.verticalAxis.GetRange(), this.minVerticalMargin);
         }
      }
      if (this.verticalAxis.HasCustomCrossing()) {
         if (!this.verticalAxis.IsBottomOrLeft()) {
            this.rightMargin = ComputeMargin(this.rightMargin, this.bounds.Width, this.GetHorizontalRemainder(), this.horizontalAxis.GetRange(), this.GetLabelOverhang(false));
         }
         else {
            this.leftMargin = ComputeMargin(this.leftMargin, this.bounds.Width, this.GetHorizontalCrossingOffset(), this.horizontalAxis.GetRange(), this.GetLabelOverhang(true));
         }
      }
      this.ClampMargins();
   }
   /// <summary>
   /// Final floor so that no margin drops below its minimum after the adjustments.
   /// </summary>
   private void ClampMargins() { 
      this.leftMargin = Math.Max(this.leftMargin, this.minHorizontalMargin);
      this.rightMargin = Math.Max(this.rightMargin, this.minHorizontalMargin);
      this.topMargin = Math.Max(this.topMargin, this.minVerticalMargin);
      this.bottomMargin = Math.Max(this.bottomMargin, this.minVerticalMargin);
   }
   /// <summary>
   /// The fallback wins when the margin's share of the extent is no larger than the part's share of
   /// the range. Otherwise the margin shrinks by that share. Example: a margin of 40 in an extent
   /// of 400 is 0.1; with part 30 of range 100 (0.3) the fallback is returned, and with part 5
   /// (0.05) the result is 0.95*40 = 38.
   /// </summary>
   private static float ComputeMargin(float margin, float extent, float part, float range, float fallback) { 
      return (margin / extent <= part / range) ? fallback : ((1f - part / range) * margin);
   }
   private void ReserveHorizontalLabelSpace() { 
      // A deleted or hidden axis leaves the top and bottom margins unchanged. Otherwise the label
      // band goes to the axis side and the opposite side gets the minimum.
      if (!this.horizontalAxis.IsDeleted() && !this.horizontalAxis.IsLabelHidden()) {
         float num = this.GetHorizontalLabelHeight() + this.horizontalLabelGap;
         this.topMargin = (this.horizontalAxis.IsBottomOrLeft() ? this.minVerticalMargin : num);
         this.bottomMargin = (this.horizontalAxis.IsBottomOrLeft() ? num : this.minVerticalMargin);
      }
   }
   private void ReserveVerticalLabelSpace() { 
      if (!this.verticalAxis.IsDeleted() && !this.verticalAxis.IsLabelHidden()) {
         float num = this.GetVerticalLabelWidth() + this.verticalLabelGap;
         this.leftMargin = (this.verticalAxis.IsBottomOrLeft() ? num : this.minHorizontalMargin);
         this.rightMargin = (this.verticalAxis.IsBottomOrLeft() ? this.minHorizontalMargin : num);
      }
      // Raising a margin may change the spacing that decides rotation and overhang, so both
      // overhangs are recomputed until the margins cover them.
      float leading = this.GetLabelOverhang(true);
      float trailing = this.GetLabelOverhang(false);
      while (this.leftMargin < leading || this.rightMargin < trailing) {
         this.leftMargin = Math.Max(this.leftMargin, leading);
         this.rightMargin = Math.Max(this.rightMargin, trailing);
         leading = this.GetLabelOverhang(true);
         trailing = this.GetLabelOverhang(false);
      }
   }
   /// <summary>
   /// How far the first or last horizontal label reaches past the plot edge. Leading means the left
   /// side, which reads the last item when the axis is reversed.
   /// </summary>
   private float GetLabelOverhang(bool leading) { 
      if (this.horizontalAxis.IsDeleted() || this.horizontalAxis.IsLabelHidden()) {
         return 0f;
      }
      bool fromStart = leading ? !this.horizontalAxis.IsReversed() : this.horizontalAxis.IsReversed();
      SizeF sizeF = this.MeasureEdgeLabel(fromStart);
      // Unrotated labels are centred on their tick, so half the width sticks out. On
      // between-category axes the label sits inside its slot and nothing sticks out.
      if (!this.AreLabelsRotated()) {
         if (this.horizontalAxis.IsBetweenCategories()) {
            return 0f;
         }
         return sizeF.Width / 2f;
      }
      float extent = GetRotatedExtent(sizeF);
      // Rotated labels lean only one way: to the leading side on a bottom axis and to the trailing
      // side on a top axis.
      if (this.horizontalAxis.IsBottomOrLeft() != leading) {
         return 0f;
      }
      // On a between-category axis the label starts half a slot in, which absorbs part of the
      // extent.
      if (this.horizontalAxis.IsBetweenCategories()) {
         return extent - this.GetHorizontalSpacing() / 2f;
      }
      return extent;
   }
   /// <summary>
   /// Starts at the first or last major item and steps inward while the item's content type is
   /// zero. The item where the loop stops is the one measured.
   /// </summary>
   private SizeF MeasureEdgeLabel(Boolean fromStart) { 
      Int32 index = fromStart ? 0 : this.horizontalAxis.GetMajorItems().Length - 1;
      ChartSeriesItem item = this.horizontalAxis.GetMajorItems()[index];
      if (fromStart) {
         while ((Int32)item.GetContentType() == 0 && index < this.horizontalAxis.GetMajorItems().Length) {
            item = this.horizontalAxis.GetMajorItems()[index++];
         }
      }
      else {
         while ((Int32)item.GetContentType() == 0 && index >= 0) {
            item = this.horizontalAxis.GetMajorItems()[index--];
         }
      }
      ChartTextElement label = item.CreateTextElement(this.context.GetDocument(), this.horizontalAxis.GetTextProperties(), this.horizontalAxis.GetFormat(), this.context);
      return label.GetBounds().Size;
   }
   /// <summary>
   /// Width and height are maximised separately, so they may come from different labels. An empty
   /// array yields 0 by 0.
   /// </summary>
   private SizeF MeasureLabels(ChartSeriesItem[] items, Axis axis) { 
      float num = 0f;
      float num2 = 0f;
      for (Int32 i = 0; i < items.Length; i++) {
         ChartTextElement label = items[i].CreateTextElement(this.context.GetDocument(), axis.GetTextProperties(), axis.GetFormat(), this.context);
         num = Math.Max(num, label.GetBounds().Width);
         num2 = Math.Max(num2, label.GetBounds().Height);
      }
      return new SizeF(num, num2);
   }
   /// <summary>
   /// Bounding extent of a box turned 45 degrees: (w + h) / √2. Example: a 40 by 10 box gives about
   /// 28.28 + 7.07 = 35.36.
   /// </summary>
   private static float GetRotatedExtent(SizeF size) { 
      float result = (float)Math.Sqrt((double)(size.Width * size.Width / 2f)) + (float)Math.Sqrt((double)(size.Height * size.Height / 2f));
      return result;
   }
}
