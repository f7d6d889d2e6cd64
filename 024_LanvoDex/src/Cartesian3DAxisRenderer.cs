 /*
  * Draws the frame of a 3D cartesian chart: the back wall, side wall and floor, tick marks and
  * labels along the depth axis, and grid lines repeated through the depth. ApplyScale derives a
  * per-series horizontal step uhk and vertical step uhl from rotation and elevation, and most
  * geometry is these steps times SeriesDepth(). DepthTransform moves a front point by the full
  * depth; it is built on first use from the steps current then and reused afterwards.
  * ReserveDepthSpace and ReleaseDepthSpace add and remove the same amounts on the margins ufp,
  * ufq, ufr and ufs, so each reservation must be released before the steps change and it is
  * reserved again.
  */
 using System;
 using System.Drawing;
 using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
 using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
 internal partial class Cartesian3DAxisRenderer : CartesianAxisRenderer
 {
  /// <summary>
  /// After the base setup, the margins are raised to at least the minimums that MinLeftMargin and
  /// its siblings compute from the current uhk, uhl and series depth.
  /// </summary>
  internal Cartesian3DAxisRenderer(spr3727 context, spr4943 style, ChartModel chart, RectangleF bounds, bool flag) : base(context, style, chart, bounds, flag)
  {
   this.Settings().aald();
   this.EnsureMinimumMargins();
  }
  /// <summary>
  /// Each wall is a quadrilateral whose front corners come from ToChartPoint on the axis ranges and
  /// whose back corners are those points moved by DepthTransform; a wall is added only when its
  /// settings exist.
  /// </summary>
  public override void DrawWalls()
  {
   PointF corner = this.ToChartPoint(this.uft.ulz().rfg(), this.ufu.ulz().rfg());
   PointF corner2 = this.ToChartPoint(this.uft.ulz().rff(), this.ufu.ulz().rfg());
   PointF corner3 = this.ToChartPoint(this.uft.ulz().rfg(), this.ufu.ulz().rff());
   PointF corner4 = this.ToChartPoint(this.uft.ulz().rff(), this.ufu.ulz().rff());
   // All four back-wall corners are shifted, so the back wall is the front rectangle moved by the
   // whole depth offset.
   PointF backCorner = this.DepthTransform().akvm(corner);
   PointF backCorner2 = this.DepthTransform().akvm(corner2);
   PointF backCorner3 = this.DepthTransform().akvm(corner3);
   PointF backCorner4 = this.DepthTransform().akvm(corner4);
   if (this.BackWall() != null)
   {
    PolygonShape wall = this.CreateWall(backCorner, backCorner2, backCorner4, backCorner3, this.BackWall().akro(), this.BackWall().akrn(), true);
    wall.imi(spr607.aoko(wall.imj(), 100f));
   }
   if (this.SideWall() != null)
   {
    // The side wall joins the two front corners at uft's rfg end to their back copies, spanning
    // the depth along that edge.
    PolygonShape wall = this.CreateWall(corner, corner3, backCorner3, backCorner, this.SideWall().akro(), this.SideWall().akrn(), true);
    wall.imi(spr607.aoko(wall.imj(), 50f));
   }
   PointF floorStart;
   // When ufv is set the floor runs along uft at ufu's rfj position; otherwise it runs along ufu
   // at uft's rfj position.
   if (this.ufv)
   {
    floorStart = this.ToChartPoint(this.uft.ulz().rfg(), this.ufu.ulz().rfj());
   }
   else
   {
    floorStart = this.ToChartPoint(this.uft.ulz().rfj(), this.ufu.ulz().rfg());
   }
   PointF floorEnd;
   if (this.ufv)
   {
    floorEnd = this.ToChartPoint(this.uft.ulz().rff(), this.ufu.ulz().rfj());
   }
   else
   {
    floorEnd = this.ToChartPoint(this.uft.ulz().rfj(), this.ufu.ulz().rff());
   }
   PointF backFloorStart = this.DepthTransform().akvm(floorStart);
   PointF backFloorEnd = this.DepthTransform().akvm(floorEnd);
   if (this.Floor() != null)
   {
    PolygonShape wall = this.CreateWall(floorStart, floorEnd, backFloorEnd, backFloorStart, this.Floor().akro(), this.Floor().akrn(), true);
    wall.imi(spr607.aoko(wall.imj(), 75f));
   }
  }
  /// <summary>
  /// Widens the plot rectangle by the depth extent. With ufp 40, ufr 30, uhk -5, uhl 4 and depth 3,
  /// x is 40 - 15 = 25, y is 30 - 12 = 18, width is ugc() + 15 and height is ugd() + 12. A positive
  /// uhk leaves x at ufp, and a non-positive uhl leaves y at ufr.
  /// </summary>
  public override RectangleF GetBoundingBox()
  {
   float num = this.ufr - this.uhl * (float)this.SeriesDepth();
   float num2 = (this.uhk < 0f) ? (this.ufp + this.uhk * (float)this.SeriesDepth()) : this.ufp;
   if (!(this.uhl > 0f))
   {
    num = this.ufr;
   }
   float x = num2;
   float y = num;
   float width = base.ugc() + (float)Math.Abs(this.uhk) * (float)this.SeriesDepth();
   float height = base.ugd() + (float)Math.Abs(this.uhl) * (float)this.SeriesDepth();
   return new RectangleF(x, y, width, height);
  }
  /// <summary>
  /// The whole steps place a series at its index along the depth. For seriesIndex 2, percent 50 and
  /// uhk 10, the X offset is about 1.67 + 20 = 21.67.
  /// </summary>
  internal AffineMatrix CreateDepthOffset(int seriesIndex, int percent)
  {
   // percent / 100f keeps the fraction, so the divisor is 1.5 for percent 50; with uhk 10 the
   // partial step is 10 / 1.5 * 0.25, about 1.67.
   float offsetX = this.uhk / (float)(1 + percent / 100f) * ((float)percent / 200f) + this.uhk * (float)seriesIndex;
   float num = this.uhl / (float)(1 + percent / 100f) * ((float)percent / 200f) + this.uhl * (float)seriesIndex;
   AffineMatrix matrix = new AffineMatrix();
   // The vertical part is negated, so a positive uhl moves points up in System.Drawing
   // coordinates, where Y grows downward.
   matrix.akvm(offsetX, -num);
   return matrix;
  }
  internal AffineMatrix CreateScaledOffset(int percent)
  {
   // Uses the same divisor as CreateDepthOffset.
   float offsetX = this.uhk / (float)(1 + percent / 100f);
   float num = this.uhl / (float)(1 + percent / 100f);
   AffineMatrix matrix = new AffineMatrix();
   matrix.akvm(offsetX, -num);
   return matrix;
  }
  /// <summary>
  /// The scale is recomputed from the updated positions before depth space is reserved, because the
  /// reserved amounts depend on uhk.
  /// </summary>
  protected override void UpdateAxisPositions()
  {
   base.UpdateAxisPositions();
   this.UpdateScale();
   this.ReserveDepthSpace();
  }
  /// <summary>
  /// The old reservation is released with the steps it was made with, the scale is recomputed, and
  /// space is reserved again with the new steps. Vertical depth space is reserved only on this
  /// path.
  /// </summary>
  protected override void UpdateTitleSpace()
  {
   base.UpdateTitleSpace();
   this.ReleaseDepthSpace();
   this.UpdateScale();
   this.ReserveDepthSpace();
   this.ReserveVerticalDepthSpace();
  }
  protected override AxisElement BuildPrimaryTickMarks()
  {
   AxisElement element = base.BuildPrimaryTickMarks();
   // With a negative elevation and a uft position value of 0, the element gets ima().
   if (this.GetElevation() < 0 && this.uft.ukw() == 0)
   {
    element.ima();
   }
   // For a top axis the element is given a new AffineMatrix, and DepthTransform is then passed to
   // it through akvo.
   if (this.uft.ukw() == AxisPosition.Top)
   {
    element.aifh(new AffineMatrix());
    element.__nd4735e3a265e16eee03f5971().akvo(this.DepthTransform());
   }
   return element;
  }
  /// <summary>
  /// The depth treatment applies only when ufu sits on the right with rotation under 180, or on the
  /// left with rotation 180 or more; any other case returns the element unchanged.
  /// </summary>
  protected override AxisElement BuildSecondaryTickMarks()
  {
   AxisElement element = base.BuildSecondaryTickMarks();
   if (this.GetRotation() < 180)
   {
    if (this.ufu.ukw() != AxisPosition.Right)
    {
     return element;
    }
   }
   else if (this.ufu.ukw() != AxisPosition.Left)
   {
    return element;
   }
   element.aifh(new AffineMatrix());
   element.__nd4735e3a265e16eee03f5971().akvo(this.DepthTransform());
   return element;
  }
  /// <summary>
  /// For each major or minor tick, a line is drawn across the plot at that tick, and a face between
  /// the front line and its depth-shifted copy is passed on with the chosen style.
  /// </summary>
  protected override void DrawSeriesFaces(AxisBase axis, PointF start, PointF end, bool vertical, bool major)
  {
   SeriesData seriesData;
   if (major)
   {
    seriesData = axis.ulh();
   }
   else
   {
    seriesData = axis.ulk();
   }
   AxisTick[] ticks;
   if (major)
   {
    ticks = axis.ulz().rfc();
   }
   else
   {
    ticks = axis.ulz().rfd();
   }
   int num = 0;
   while (num < ticks.Length)
   {
    AxisTick tick = ticks[num];
    // The tick value fills both coordinates, but only Y is used for a horizontal line and only X
    // for a vertical one.
    PointF point = this.ToChartPoint(tick.wfw(), tick.wfw());
    PointF lineStart;
    if (!vertical)
    {
     lineStart = new PointF(start.X, point.Y);
    }
    else
    {
     lineStart = new PointF(point.X, start.Y);
    }
    PointF lineEnd;
    if (!vertical)
    {
     lineEnd = new PointF(end.X, point.Y);
    }
    else
    {
     lineEnd = new PointF(point.X, end.Y);
    }
    PointF backStart = this.DepthTransform().akvm(lineStart);
    PointF backEnd = this.DepthTransform().akvm(lineEnd);
    // The face is drawn as front start, back start, back end; a reversed axis with rotation of
    // 180 or more draws back start, back end, front end instead.
    if (!axis.umb() || this.GetRotation() < 180)
    {
     this.__n4e07408562bedb8b60ce05c1(new PointF[]
     {
      lineStart,
      backStart,
      backEnd
     }, seriesData, major);
    }
    else
    {
     this.__n4e07408562bedb8b60ce05c1(new PointF[]
     {
      backStart,
      backEnd,
      lineEnd
     }, seriesData, major);
    }
    num++;
   }
  }
  /// <summary>
  /// Draws one tick and optionally one label per series boundary along the depth. Nothing is drawn
  /// for a negative elevation, a missing depth axis, or an axis whose uld() is true.
  /// </summary>
  protected override void DrawTickMarks()
  {
   if (this.GetElevation() < 0 || this.AxisModelProperty() == null || this.AxisModelProperty().uld())
   {
    return;
   }
   PointF empty = this.ToChartPoint(this.uft.ulz().rfg(), this.ufu.ulz().rfj());
   PointF empty2 = this.ToChartPoint(this.uft.ulz().rff(), this.ufu.ulz().rfj());
   PointF leftPoint;
   if (empty.X < empty2.X)
   {
    leftPoint = empty;
   }
   else
   {
    leftPoint = empty2;
   }
   PointF rightPoint;
   if (empty.X > empty2.X)
   {
    rightPoint = empty;
   }
   else
   {
    rightPoint = empty2;
   }
   PointF pointF;
   // The depth ticks start at the right end of the front edge when rotation is under 180 and at
   // the left end otherwise.
   if (this.IsRotationUnder180())
   {
    pointF = rightPoint;
   }
   else
   {
    pointF = leftPoint;
   }
   AffineMatrix step = new AffineMatrix();
   step.akvm(this.uhk, -this.uhl);
   // The inclusive bound gives SeriesDepth() + 1 positions: 3 series give 4 ticks, from the front
   // edge to the back edge.
   for (int num = 0; num <= this.SeriesDepth(); num++)
   {
    if (this.AxisModelProperty().ulj() != TickMark.None)
    {
     float num2 = pointF.X;
     float num3 = pointF.X;
     // With umm() 5 at X 100, Cross spans 95 to 105; Outside with rotation under 180 runs from 105
     // to 100, and Inside with the same rotation runs from 95 to 100.
     switch (this.AxisModelProperty().ulj())
     {
     case TickMark.Cross:
      num2 += this.ufu.umm();
      num3 -= this.ufu.umm();
      break;
     case TickMark.Inside:
      num2 += this.IsRotationUnder180() ? -this.ufu.umm() : this.ufu.umm();
      break;
     case TickMark.Outside:
      num2 += this.IsRotationUnder180() ? this.ufu.umm() : -this.ufu.umm();
      break;
     }
     this.__nd4735e3a265e16eee03f5971(new PointF(num2, pointF.Y), new PointF(num3, pointF.Y), this.ufu.ulq());
    }
    PointF previous = pointF;
    pointF = step.akvm(pointF);
    if (num % this.GetLabelInterval() == 0)
    {
     int index;
     // When ahci() is 0 the labels run backwards: with 3 series, step 0 labels series 2 and step 2
     // labels series 0.
     if (this.AxisModelProperty().uls().ahci() == 0)
     {
      index = this.ugi.ism().Count - (num + 1);
     }
     else
     {
      index = num;
     }
     this.DrawSeriesLabel(index, previous, pointF);
    }
   }
  }
  /// <summary>
  /// The major interval defaults to 1.0 when uln() is NaN, and the minor interval defaults to half
  /// the major. Minor lines are drawn before major ones, and then the base grid runs.
  /// </summary>
  protected override void __nd59eced1ded07f84c145592f()
  {
   if (this.AxisModelProperty() == null || this.AxisModelProperty().uld())
   {
    return;
   }
   double num;
   if (!double.IsNaN(this.AxisModelProperty().uln()))
   {
    num = this.AxisModelProperty().uln();
   }
   else
   {
    num = 1.0;
   }
   double d;
   if (!double.IsNaN(this.AxisModelProperty().ulo()))
   {
    d = this.AxisModelProperty().ulo();
   }
   else
   {
    d = num / 2.0;
   }
   if (this.AxisModelProperty().ulk() != null)
   {
    this.DrawGridLines(this.AxisModelProperty().ulk(), d, false);
   }
   if (this.AxisModelProperty().ulh() != null)
   {
    this.DrawGridLines(this.AxisModelProperty().ulh(), num, true);
   }
   base.__nd59eced1ded07f84c145592f();
  }
  /// <summary>
  /// Draws a line along each axis at the other's rfj position, then repeats both lines at every
  /// interval through the depth. A null style draws nothing.
  /// </summary>
  private void DrawGridLines(SeriesData lineStyle, double interval, bool major)
  {
   if (lineStyle == null)
   {
    return;
   }
   PointF start = this.ToChartPoint(this.uft.ulz().rfg(), this.ufu.ulz().rfj());
   PointF end = this.ToChartPoint(this.uft.ulz().rff(), this.ufu.ulz().rfj());
   PointF start2 = this.ToChartPoint(this.uft.ulz().rfj(), this.ufu.ulz().rfg());
   PointF end2 = this.ToChartPoint(this.uft.ulz().rfj(), this.ufu.ulz().rff());
   // The count is truncated: depth 3 with interval 0.5 gives 6, so 7 pairs are drawn at depths 0,
   // 0.5, … 3. Depth 3 with interval 2 gives 1, so the back edge at 3 is not reached.
   int num = (int)(this.SeriesDepth() / interval);
   int num2 = 0;
   while (num2 <= num)
   {
    this.__nd4735e3a265e16eee03f5971(start, end, lineStyle, major);
    this.__nd4735e3a265e16eee03f5971(start2, end2, lineStyle, major);
    AffineMatrix step = new AffineMatrix();
    step.akvm(this.uhk * (float)interval, -this.uhl * (float)interval);
    start = step.akvm(start);
    end = step.akvm(end);
    start2 = step.akvm(start2);
    end2 = step.akvm(end2);
    num2++;
   }
  }
  /// <summary>
  /// The available width (ugc) when ufv is set, or height (ugd) otherwise, is divided by ugi.iss().
  /// ChartMath.aims turns that share into the scale passed to ApplyScale.
  /// </summary>
  protected virtual void UpdateScale()
  {
   float num;
   if (this.ufv)
   {
    num = base.ugc();
   }
   else
   {
    num = base.ugd();
   }
   float num2 = num / (float)this.ugi.iss();
   float num3 = ChartMath.aims(this.ugi, num2, this.Settings().aakz());
   this.ApplyScale(num3);
  }
  /// <summary>
  /// The steps are the scale times the sine of rotation and of elevation, with the angle passed
  /// through AngleHelper.ajfd before Math.Sin.
  /// </summary>
  protected void ApplyScale(float scale)
  {
   this.uhk = scale * (float)Math.Sin((double)AngleHelper.ajfd((float)this.GetRotation()));
   this.uhl = scale * (float)Math.Sin((double)AngleHelper.ajfd((float)this.GetElevation()));
   // Both steps shrink by one factor, which keeps their ratio and their signs. With ugd() 200 and
   // 3 series the cap is 50; uhl 80 and uhk 40 become 50 and 25.
   if (Math.Abs(this.MaxDepthOffset()) < Math.Abs(this.uhl))
   {
    float num = this.MaxDepthOffset() / Math.Abs(this.uhl);
    this.uhl *= num;
    this.uhk *= num;
   }
  }
  /// <summary>
  /// Label width goes to the left margin for rotation 180 or more and to the right margin
  /// otherwise. The horizontal depth extent goes right for a positive uhk and left otherwise. For
  /// example, uhk -5 with 4 series adds 20 to ufp.
  /// </summary>
  private void ReserveDepthSpace()
  {
   float b;
   if (this.ShowsSeriesLabels())
   {
    b = this.CachedMaxLabelWidth();
   }
   else
   {
    b = 0f;
   }
   float a = b;
   if (!this.IsRotationUnder180())
   {
    this.ufp += a;
   }
   else
   {
    this.ufq += a;
   }
   if (this.uhk > 0f)
   {
    this.ufq += this.uhk * (float)this.SeriesDepth();
    return;
   }
   this.ufp -= this.uhk * (float)this.SeriesDepth();
  }
  /// <summary>
  /// Reverses ReserveDepthSpace amount for amount. The result matches only if uhk, the series count
  /// and the cached label width have not changed since the reservation.
  /// </summary>
  private void ReleaseDepthSpace()
  {
   float b;
   if (this.ShowsSeriesLabels())
   {
    b = this.CachedMaxLabelWidth();
   }
   else
   {
    b = 0f;
   }
   float a = b;
   if (!this.IsRotationUnder180())
   {
    this.ufp -= a;
   }
   else
   {
    this.ufq -= a;
   }
   if (this.uhk > 0f)
   {
    this.ufq -= this.uhk * (float)this.SeriesDepth();
    return;
   }
   this.ufp += this.uhk * (float)this.SeriesDepth();
  }
  /// <summary>
  /// A positive uhl adds its depth extent to the top margin ufr; otherwise the absolute extent goes
  /// to the bottom margin ufs.
  /// </summary>
  private void ReserveVerticalDepthSpace()
  {
   if (this.uhl > 0f)
   {
    this.ufr += this.uhl * (float)this.SeriesDepth();
    return;
   }
   this.ufs -= this.uhl * (float)this.SeriesDepth();
  }
  /// <summary>
  /// Only raises the margins, so a margin already larger than its minimum is kept.
  /// </summary>
  private void EnsureMinimumMargins()
  {
   this.ufp = Math.Max(this.ufp, this.MinLeftMargin());
   this.ufq = Math.Max(this.ufq, this.MinRightMargin());
   this.ufr = Math.Max(this.ufr, this.MinTopMargin());
   this.ufs = Math.Max(this.ufs, this.MinBottomMargin());
  }
  /// <summary>
  /// Both branches build the same closed quadrilateral and differ only in the style source passed
  /// to ChartMath.aims, oko() or okd(). The shape is added to ufw's agzv() collection and also
  /// returned.
  /// </summary>
  private PolygonShape CreateWall(PointF p1, PointF p2, PointF p3, PointF p4, SeriesData fill, spr918 format, bool primary)
  {
   PolygonShape polygon;
   if (!primary)
   {
    polygon = PolygonShape.imi(new PointF[]
    {
     p1,
     p2,
     p3,
     p4
    }, true);
    ChartMath.aims(polygon, fill, format, (spr4242)this.ufw.agzw().oko(), 0);
   }
   else
   {
    polygon = PolygonShape.imi(new PointF[]
    {
     p1,
     p2,
     p3,
     p4
    }, true);
    ChartMath.aims(polygon, fill, format, (spr4242)this.ufw.agzw().okd(), 0);
   }
   this.ufw.agzv().ilz(polygon);
   return polygon;
  }
  /// <summary>
  /// Builds the label for one series and places it beside its depth step.
  /// </summary>
  private void DrawSeriesLabel(int index, PointF start, PointF end)
  {
   // Indices outside the series list, which the extra boundary step yields (-1 in the zero
   // orientation, the series count otherwise), are skipped.
   if (this.ShowsSeriesLabels() && index >= 0 && index < this.ugi.ism().Count)
   {
    AxisLabel label = this.CreateSeriesLabel((SeriesItem)this.ugi.ism()[index]);
    float num = 0f;
    // With rotation under 180 the label starts umn() to the right of the anchor; otherwise it ends
    // umn() to the left of it, which is why its width is subtracted.
    if (this.IsRotationUnder180())
    {
     num = this.AxisModelProperty().umn();
    }
    else
    {
     num = -(label.amvn().Width + this.AxisModelProperty().umn());
    }
    PointF position = PointF.Empty;
    // A non-reversed label sits at the midpoint of its depth step, and a reversed one at the
    // step's start. In both cases it is centred vertically on that point.
    if (this.IsReversed())
    {
     position = new PointF(start.X + num, start.Y);
    }
    else
    {
     position = new PointF((start.X + end.X) / 2f + num, (start.Y + end.Y) / 2f);
    }
    label.amvm().__nd4735e3a265e16eee03f5971().akvm(position.X, position.Y - label.amvn().Height / 2f);
    this.ufw.agzv().ilz(label.amvm());
   }
  }
  /// <summary>
  /// Builds every series label only to measure it. The result is 0 when there are no series.
  /// </summary>
  private float GetMaxLabelWidth()
  {
   float num = 0f;
   foreach (SeriesItem item in this.ugi.ism())
   {
    AxisLabel label = this.CreateSeriesLabel(item);
    num = Math.Max(num, label.amvn().Width);
   }
   return num;
  }
  private AxisLabel CreateSeriesLabel(SeriesItem item)
  {
   spr3466 text = ChartMath.aimy(item.aqbb());
   return AxisLabel.amvk(text, this.AxisModelProperty().ulv(), this.AxisModelProperty().ulq(), this.ufw.agzw().ojt().oiq(), this.ufw.agzw().ojt().oit(), this.ufw.ahac(), this.ufw, (spr4242)this.ufw.agzw().ojx(), false);
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal float OffsetX()
  {
   return this.uhk;
  }
  [System.Runtime.CompilerServices.SpecialName]
  internal float OffsetY()
  {
   return this.uhl;
  }
  /// <summary>
  /// Looks up the axis whose id is stored on ugi under DmlChartAttrs.AxIdZ. The result can be null,
  /// which callers check.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  internal AxisBase AxisModelProperty()
  {
   return this.ugj.ahbb().aqbk((int)this.ugi.isq().amwd(DmlChartAttrs.AxIdZ));
  }
  /// <summary>
  /// Moves a point by the whole depth: uhk times the series count across and uhl times the series
  /// count up.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  private AffineMatrix DepthTransform()
  {
   if (this.uhj == null)
   {
    this.uhj = new AffineMatrix();
    this.uhj.akvm(this.uhk * (float)this.SeriesDepth(), -this.uhl * (float)this.SeriesDepth());
   }
   return this.uhj;
  }
  /// <summary>
  /// Returns the series count when the depth axis exists and 1 otherwise. With no series the count
  /// is 0.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  protected virtual int SeriesDepth()
  {
   if (this.AxisModelProperty() != null)
   {
    return this.ugi.ism().Count;
   }
   return 1;
  }
  [System.Runtime.CompilerServices.SpecialName]
  protected virtual bool IsReversed()
  {
   return false;
  }
  [System.Runtime.CompilerServices.SpecialName]
  protected virtual int GetElevation()
  {
   return this.Settings().aalb();
  }
  [System.Runtime.CompilerServices.SpecialName]
  protected virtual int GetRotation()
  {
   return this.Settings().aale();
  }
  [System.Runtime.CompilerServices.SpecialName]
  protected ChartSettings Settings()
  {
   return this.ugj.ahbc();
  }
  /// <summary>
  /// Caps the per-series vertical step so the total vertical depth stays within three quarters of
  /// ugd(): 200 with 4 series gives 37.5.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  private float MaxDepthOffset()
  {
   return base.ugd() * 3f / 4f / (float)this.SeriesDepth();
  }
  /// <summary>
  /// A positive uhk puts the depth on the right, so only ugf() is needed on the left; otherwise the
  /// absolute depth extent is needed on the left. MinRightMargin mirrors this.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  private float MinLeftMargin()
  {
   if (this.uhk > 0f)
   {
    return base.ugf();
   }
   return Math.Abs(this.uhk * (float)this.SeriesDepth());
  }
  [System.Runtime.CompilerServices.SpecialName]
  private float MinRightMargin()
  {
   if (this.uhk < 0f)
   {
    return base.ugf();
   }
   return Math.Abs(this.uhk * (float)this.SeriesDepth());
  }
  /// <summary>
  /// A negative uhl puts the depth below, so only uge() is needed at the top; otherwise the top
  /// needs the vertical depth extent. MinBottomMargin mirrors this.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  private float MinTopMargin()
  {
   if (this.uhl < 0f)
   {
    return base.uge();
   }
   return Math.Abs(this.uhl * (float)this.SeriesDepth());
  }
  [System.Runtime.CompilerServices.SpecialName]
  private float MinBottomMargin()
  {
   if (this.uhl > 0f)
   {
    return base.uge();
   }
   return Math.Abs(this.uhl * (float)this.SeriesDepth());
  }
  [System.Runtime.CompilerServices.SpecialName]
  private AxisSettings Floor()
  {
   return this.ugj.ahay();
  }
  [System.Runtime.CompilerServices.SpecialName]
  private AxisSettings BackWall()
  {
   return this.ugj.ahax();
  }
  [System.Runtime.CompilerServices.SpecialName]
  private AxisSettings SideWall()
  {
   return this.ugj.ahaz();
  }
  [System.Runtime.CompilerServices.SpecialName]
  private bool IsRotationUnder180()
  {
   return this.GetRotation() < 180;
  }
  /// <summary>
  /// The width is measured once and kept by the uhn flag, so the reserve and release calls see the
  /// same value.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  private float CachedMaxLabelWidth()
  {
   if (!this.uhn)
   {
    this.uhm = this.GetMaxLabelWidth();
    this.uhn = true;
   }
   return this.uhm;
  }
  /// <summary>
  /// Labels are hidden for a negative elevation, a missing depth axis, or an axis whose ukt() or
  /// uld() is true.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  private bool ShowsSeriesLabels()
  {
   if (this.GetElevation() < 0 || this.AxisModelProperty() == null || this.AxisModelProperty().ukt())
   {
    return false;
   }
   return !this.AxisModelProperty().uld();
  }
  [System.Runtime.CompilerServices.SpecialName]
  private int GetLabelInterval()
  {
   return ChartMath.aims(this.uhl, this.AxisModelProperty().ulv(), this.ufw);
  }
 }
