/*
 * Lays out and draws the depth axis of a 3D cartesian chart. ApplyScale and SetLength derive a
 * per-series step, lbk horizontally and lbl vertically, from the axis angles and scale. That step
 * extrudes the back wall, side wall, floor, grid lines, tick marks and depth labels backwards from
 * the front plane. The margin fields lad, lae, laf and lag are first raised in the constructor,
 * then changed by the label-measuring passes, and GetBounds reads them back. DepthVector caches
 * the whole depth offset on its first call, so later changes to lbk or lbl do not reach it.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class ChartAxisRenderer : CartesianAxisRenderer
{
    internal ChartAxisRenderer(ChartDocument document, AxisOptions options, SeriesLayout layout, RectangleF bounds, bool flag)
        : base(document, options, layout, bounds, flag)
    {
         this.ChartContext().ᜂ();
         // Each margin is raised to at least the depth extent on the side the step points to. This
         // happens after ChartContext().ᜂ() runs.
         this.EnsureMinimumMargins();
    }
    public override void LayoutPoints()
    {
        // These are the four front corners, built from the ᜋ and ᜈ values of lah and lai. The back
        // corners below are the same points shifted by the full DepthVector.
        PointF linePointLeftTop = base.ScaleToPoint(lah.ᜬ().ᜋ(), lai.ᜬ().ᜋ());
        PointF linePointRightTop = base.ScaleToPoint(lah.ᜬ().ᜈ(), lai.ᜬ().ᜋ());
        PointF linePointLeftBottom = base.ScaleToPoint(lah.ᜬ().ᜋ(), lai.ᜬ().ᜈ());
        PointF linePointRightBottom = base.ScaleToPoint(lah.ᜬ().ᜈ(), lai.ᜬ().ᜈ());
        PointF backLeftTop = this.DepthVector().ᜀ(linePointLeftTop);
        PointF backRightTop = this.DepthVector().ᜀ(linePointRightTop);
        PointF backLeftBottom = this.DepthVector().ᜀ(linePointLeftBottom);
        PointF backRightBottom = this.DepthVector().ᜀ(linePointRightBottom);
        if (this.BackWall() != null)
        {
            AxisShape backWall = this.CreateWall(backLeftTop, backRightTop, backRightBottom, backLeftBottom, this.BackWall().ᜀ(), this.BackWall().ᜂ(), true);
            // Each surface passes its own constant to sprṸ.ᜀ: 100 for the back wall, 50 for the
            // side wall and 75 for the floor.
            backWall.ᜀ(sprṸ.ᜀ(backWall.ᜈ(), 100f));
        }
        if (this.SideWall() != null)
        {
            AxisShape sideWall = this.CreateWall(linePointLeftTop, linePointLeftBottom, backLeftBottom, backLeftTop, this.SideWall().ᜀ(), this.SideWall().ᜂ(), true);
            sideWall.ᜀ(sprṸ.ᜀ(sideWall.ᜈ(), 50f));
        }
        PointF floorStart;
        // When laj is set, the floor runs along lah at lai's ᜄ value; otherwise it runs along lai
        // at lah's ᜄ value. The same edge is then pushed back by the depth offset.
        if (this.laj)
        {
            floorStart = base.ScaleToPoint(lah.ᜬ().ᜋ(), lai.ᜬ().ᜄ());
        }
        else
        {
            floorStart = base.ScaleToPoint(lah.ᜬ().ᜄ(), lai.ᜬ().ᜋ());
        }
        PointF floorEnd;
        if (this.laj)
        {
            floorEnd = base.ScaleToPoint(lah.ᜬ().ᜈ(), lai.ᜬ().ᜄ());
        }
        else
        {
            floorEnd = base.ScaleToPoint(lah.ᜬ().ᜄ(), lai.ᜬ().ᜈ());
        }
        PointF backFloorStart = this.DepthVector().ᜀ(floorStart);
        PointF backFloorEnd = this.DepthVector().ᜀ(floorEnd);
        if (this.Floor() != null)
        {
            AxisShape floor = this.CreateWall(floorStart, floorEnd, backFloorEnd, backFloorStart, this.Floor().ᜀ(), this.Floor().ᜂ(), true);
            floor.ᜀ(sprṸ.ᜀ(floor.ᜈ(), 75f));
        }
    }
    public override RectangleF GetBounds()
    {
        float num;
        // A negative horizontal step extends the depth to the left, so the left edge moves out by
        // the total depth and the width grows by its magnitude. With lad = 50, lbk = -4 and 5
        // series, left is 30 and the width is ᜯ() + 20.
        if (this.lbk < 0f)
        {
            num = this.lad + this.lbk * (float)this.SeriesCount();
        }
        else
        {
            num = this.lad;
        }
        float top;
        // A positive vertical step extends the depth upward, so the top moves up by lbl times the
        // series count.
        if (this.lbl > 0f)
        {
            top = this.laf - this.lbl * (float)this.SeriesCount();
        }
        else
        {
            top = this.laf;
        }
        float width = this.ᜯ() + Math.Abs(this.lbk) * (float)this.SeriesCount();
        float height = this.lap() + Math.Abs(this.lbl) * (float)this.SeriesCount();
        return new RectangleF(num, top, width, height);
    }
    internal LineStyle CreateOffsetVector(int index, int gapDepth)
    {
        // gapDepth / 100f keeps the fraction, so gapDepth 150 gives a divisor of 2.5. With lbk = 10,
        // gapDepth = 150, index = 2: 10 / 2.5 * 0.75 + 20 = 23.
        float x = this.lbk / (float)(1 + gapDepth / 100f) * ((float)gapDepth / 200f) + this.lbk * (float)index;
        float y = this.lbl / (float)(1 + gapDepth / 100f) * ((float)gapDepth / 200f) + this.lbl * (float)index;
        LineStyle offset = new LineStyle();
        // The y component is negated here, as in every vector this class builds, so a positive lbl
        // moves points up the screen.
        offset.ᜀ(x, -y);
        return offset;
    }
    internal LineStyle CreateScaledVector(int gapDepth)
    {
        // Same divisor as CreateOffsetVector. gapDepth 0 keeps the full step, and 100 halves it.
        float x = this.lbk / (float)(1 + gapDepth / 100f);
        float y = this.lbl / (float)(1 + gapDepth / 100f);
        LineStyle scaled = new LineStyle();
        scaled.ᜀ(x, -y);
        return scaled;
    }
    protected override void MeasureHorizontalLabels()
    {
        base.MeasureHorizontalLabels();
        // ApplyScale must run before AddLabelMargins, because the margins it adds depend on the
        // freshly computed lbk.
        this.ApplyScale();
        this.AddLabelMargins();
    }
    protected override void MeasureVerticalLabels()
    {
        base.MeasureVerticalLabels();
        // The earlier horizontal pass added margins using the old step. They are subtracted here
        // before ApplyScale changes lbk, then added again with the new step. MaxLabelWidth is
        // cached, so the added and removed label widths match.
        this.RemoveLabelMargins();
        this.ApplyScale();
        this.AddLabelMargins();
        this.AddDepthMargin();
    }
    protected override AxisLine BuildHorizontalTicks()
    {
        AxisLine line = base.BuildHorizontalTicks();
        // With a negative rotation, a bottom axis line gets ᜉ() applied. A top axis line gets a
        // fresh LineStyle with the depth vector applied through ᜁ.
        if (this.RotationAngle() < 0 && this.lah.ᜪ() == AxisPosition.Bottom)
        {
            line.ᜉ();
        }
        if (this.lah.ᜪ() == AxisPosition.Top)
        {
            line.ᜀ(new LineStyle());
            line.ᜀ().ᜁ(this.DepthVector());
        }
        return line;
    }
    protected override AxisLine BuildVerticalTicks()
    {
        AxisLine line = base.BuildVerticalTicks();
        // The depth vector goes to the right-hand axis when LabelAngle is below 180 and to the
        // left-hand axis otherwise, matching IsRotatedRight.
        if (this.LabelAngle() < 180)
        {
            if (this.lai.ᜪ() == AxisPosition.Right)
            {
                line.ᜀ(new LineStyle());
                line.ᜀ().ᜁ(this.DepthVector());
            }
        }
        else
        {
            if (this.lai.ᜪ() == AxisPosition.Left)
            {
                line.ᜀ(new LineStyle());
                line.ᜀ().ᜁ(this.DepthVector());
            }
        }
        return line;
    }
    protected override void DrawAxis(AxisData axis, PointF start, PointF end, bool alongX, bool major)
    {
        ChartItem[] array;
        if (major)
        {
            array = axis.ᜬ().ᜇ();
        }
        else
        {
            array = axis.ᜬ().ᜊ();
        }
        LabelBlock format;
        if (major)
        {
            format = axis.ldx();
        }
        else
        {
            format = axis.ᜧ();
        }
        foreach (ChartItem item in array)
        {
            // The item's value is passed for both coordinates. Only the X of the result is kept
            // when alongX is set, and only the Y otherwise, so the line sits at that value on the
            // chosen axis.
            PointF firstPoint = base.ScaleToPoint(item.ᜀ(), item.ᜀ());
            PointF lineStart;
            if (alongX)
            {
                lineStart = new PointF(firstPoint.X, start.Y);
            }
            else
            {
                lineStart = new PointF(start.X, firstPoint.Y);
            }
            PointF lineEnd;
            if (alongX)
            {
                lineEnd = new PointF(firstPoint.X, end.Y);
            }
            else
            {
                lineEnd = new PointF(end.X, firstPoint.Y);
            }
            PointF backStart = this.DepthVector().ᜀ(lineStart);
            PointF backEnd = this.DepthVector().ᜀ(lineEnd);
            // Each line is a three-point polyline that crosses the depth once. When axis.ᜋ() is
            // set and LabelAngle is 180 or more, it runs along the back plane and then returns to
            // the front end. Otherwise it goes from the front start to the back and then along the
            // back.
            if (axis.ᜋ() && this.LabelAngle() >= 180)
            {
                this.ᜁ(new PointF[]
                {
                    backStart,
                    backEnd,
                    lineEnd
                }, format, major);
            }
            else
            {
                this.ᜁ(new PointF[]
                {
                    lineStart,
                    backStart,
                    backEnd
                }, format, major);
            }
        }
    }
    protected override void LayoutTicks()
    {
        // Depth ticks are skipped for a negative rotation, a missing axis or an axis whose ldv()
        // is set.
        if (this.RotationAngle() < 0)
        {
            return;
        }
        if (this.Axis() == null || this.Axis().ldv())
        {
            return;
        }
        PointF pointF = base.ScaleToPoint(lah.ᜬ().ᜋ(), lai.ᜬ().ᜄ());
        PointF pointF2 = base.ScaleToPoint(lah.ᜬ().ᜈ(), lai.ᜬ().ᜄ());
        PointF pointF3;
        if (pointF.X < pointF2.X)
        {
            pointF3 = pointF;
        }
        else
        {
            pointF3 = pointF2;
        }
        PointF pointF4 = pointF3;
        PointF pointF5;
        if (pointF.X > pointF2.X)
        {
            pointF5 = pointF;
        }
        else
        {
            pointF5 = pointF2;
        }
        PointF pointF6 = pointF5;
        PointF pointF7;
        // The walk starts at the rightmost floor corner when rotated right, otherwise at the
        // leftmost. It then moves one step per series.
        if (this.IsRotatedRight())
        {
            pointF7 = pointF6;
        }
        else
        {
            pointF7 = pointF4;
        }
        PointF pointF8 = pointF7;
        LineStyle stepVector = new LineStyle();
        stepVector.ᜀ(this.lbk, -this.lbl);
        // The loop is inclusive, so there are SeriesCount + 1 tick marks, one on each series
        // boundary. Each label is placed between the point before a step and the point after it.
        for (int i = 0; i <= this.SeriesCount(); i++)
        {
            if (this.Axis().ldy() != TickMark.None)
            {
                float tickStart = pointF8.X;
                float tickEnd = pointF8.X;
                switch (this.Axis().ldy())
                {
                    // Cross extends the tick by lai.ᜑ() on both sides. Inside and Outside extend
                    // one side only, and the direction flips with IsRotatedRight.
                    case TickMark.Cross:
                        tickStart += this.lai.ᜑ();
                        tickEnd -= this.lai.ᜑ();
                        break;
                    case TickMark.Inside:
                        tickStart += this.IsRotatedRight() ? (-this.lai.ᜑ()) : this.lai.ᜑ();
                        break;
                    case TickMark.Outside:
                        tickStart += this.IsRotatedRight() ? this.lai.ᜑ() : (-this.lai.ᜑ());
                        break;
                }
                this.ᜀ(new PointF(tickStart, pointF8.Y), new PointF(tickEnd, pointF8.Y), this.lai.ᜅ());
            }
            PointF formerPoint = pointF8;
            pointF8 = stepVector.ᜀ(pointF8);
            if (i % this.LabelInterval() == 0)
            {
                int num;
                // In MaxMin order the index is reversed. With 3 items, i = 0 gives index 2. The
                // last pass, where i equals the count, gives -1 in MaxMin order or 3 in MinMax
                // order, and DrawTickLabel skips both.
                if (this.Axis().ᜈ().ᜁ() == Orientation.MaxMin)
                {
                    num = this.lat.ᜏ().Count - (i + 1);
                }
                else
                {
                    num = i;
                }
                this.DrawTickLabel(num, formerPoint, pointF8);
            }
        }
    }
    protected override void ApplyLayout()
    {
        if (this.Axis() == null || this.Axis().ldv())
        {
            return;
        }
        double majorInterval;
        // A NaN major interval defaults to 1 series, and a NaN minor interval defaults to half the
        // major interval. Minor grid lines are added before the major ones.
        if (!double.IsNaN(this.Axis().ᜊ()))
        {
            majorInterval = this.Axis().ᜊ();
        }
        else
        {
            majorInterval = 1.0;
        }
        double minorInterval;
        if (!double.IsNaN(this.Axis().ᜟ()))
        {
            minorInterval = this.Axis().ᜟ();
        }
        else
        {
            minorInterval = majorInterval / 2.0;
        }
        if (this.Axis().ᜧ() != null)
        {
            this.DrawGridLines(this.Axis().ᜧ(), minorInterval, false);
        }
        if (this.Axis().ldx() != null)
        {
            this.DrawGridLines(this.Axis().ldx(), majorInterval, true);
        }
        base.ApplyLayout();
    }
    private void DrawGridLines(LabelBlock format, double interval, bool major)
    {
        if (format == null)
        {
            return;
        }
        LineStyle transformMatrix = new LineStyle();
        // Each repetition moves interval steps deeper, so a fractional interval places lines
        // between series boundaries.
        transformMatrix.ᜀ(this.lbk * (float)interval, -this.lbl * (float)interval);
        PointF pointF = base.ScaleToPoint(lah.ᜬ().ᜋ(), lai.ᜬ().ᜄ());
        PointF pointF2 = base.ScaleToPoint(lah.ᜬ().ᜈ(), lai.ᜬ().ᜄ());
        PointF pointF3 = base.ScaleToPoint(lah.ᜬ().ᜄ(), lai.ᜬ().ᜋ());
        PointF pointF4 = base.ScaleToPoint(lah.ᜬ().ᜄ(), lai.ᜬ().ᜈ());
        // The truncated count and the inclusive loop give num + 1 repetitions. With 4 series and
        // interval 1.5, num is 2, and lines are drawn at depths 0, 1.5 and 3 steps. Each
        // repetition draws one line along lah and one along lai.
        int num = (int)((double)this.SeriesCount() / interval);
        int num2 = 0;
        while (num2 <= num)
        {
            this.ᜀ(pointF, pointF2, format, major);
            this.ᜀ(pointF3, pointF4, format, major);
            pointF = transformMatrix.ᜀ(pointF);
            pointF2 = transformMatrix.ᜀ(pointF2);
            pointF3 = transformMatrix.ᜀ(pointF3);
            pointF4 = transformMatrix.ᜀ(pointF4);
            num2++;
        }
    }
    protected virtual void ApplyScale()
    {
        float num;
        if (!this.laj)
        {
            num = this.lap();
        }
        else
        {
            num = this.ᜯ();
        }
        // The extent chosen by laj, lap() or ᜯ(), is divided by lat.gii(). The result goes through
        // AxisMath.ᜀ with ChartContext().ᜃ() to give the step length.
        float num2 = num / (float)this.lat.gii();
        float majorUnitUnitField = AxisMath.ᜀ(this.lat, num2, this.ChartContext().ᜃ());
        this.SetLength(majorUnitUnitField);
    }
    protected void SetLength(float length)
    {
        // Each angle passes through AngleMath.ᜅ before Math.Sin. The horizontal step follows
        // LabelAngle and the vertical step follows RotationAngle.
        this.lbk = length * (float)Math.Sin(AngleMath.ᜅ(this.LabelAngle()));
        this.lbl = length * (float)Math.Sin(AngleMath.ᜅ(this.RotationAngle()));
        // If the vertical step exceeds MaxDepth, both components are scaled by the same factor,
        // which keeps their ratio. With lap() = 200 and 5 series, MaxDepth is 30, and lbl = 40,
        // lbk = 20 become 30 and 15.
        if (Math.Abs(this.MaxDepth()) < Math.Abs(this.lbl))
        {
            float num = this.MaxDepth() / Math.Abs(this.lbl);
            this.lbl *= num;
            this.lbk *= num;
        }
    }
    private void AddLabelMargins()
    {
        float num;
        if (this.HasDepthLabels())
        {
            num = this.MaxLabelWidth();
        }
        else
        {
            num = 0f;
        }
        float unitDistance = num;
        // The label width goes to the left margin unless rotated right. The depth extent goes to
        // the side lbk points to.
        if (!this.IsRotatedRight())
        {
            this.lad += unitDistance;
        }
        else
        {
            this.lae += unitDistance;
        }
        if (this.lbk > 0f)
        {
            this.lae += this.lbk * (float)this.SeriesCount();
        }
        else
        {
            // Subtracting a negative step adds its magnitude. With lbk = -3 and 4 series, lad
            // grows by 12.
            this.lad -= this.lbk * (float)this.SeriesCount();
        }
    }
    private void RemoveLabelMargins()
    {
        float num;
        if (this.HasDepthLabels())
        {
            num = this.MaxLabelWidth();
        }
        else
        {
            num = 0f;
        }
        float unitDistance = num;
        // This mirrors AddLabelMargins exactly, so calling it with the same lbk and label width
        // cancels an earlier add.
        if (!this.IsRotatedRight())
        {
            this.lad -= unitDistance;
        }
        else
        {
            this.lae -= unitDistance;
        }
        if (this.lbk > 0f)
        {
            this.lae -= this.lbk * (float)this.SeriesCount();
        }
        else
        {
            this.lad += this.lbk * (float)this.SeriesCount();
        }
    }
    private void AddDepthMargin()
    {
        // Upward depth (positive lbl) is added to the top margin laf. Downward depth is added as a
        // magnitude to the bottom margin lag.
        if (this.lbl > 0f)
        {
            this.laf += this.lbl * (float)this.SeriesCount();
        }
        else
        {
            this.lag -= this.lbl * (float)this.SeriesCount();
        }
    }
    private void EnsureMinimumMargins()
    {
        this.lad = Math.Max(this.lad, this.MinLeftMargin());
        this.lae = Math.Max(this.lae, this.MinRightMargin());
        this.laf = Math.Max(this.laf, this.MinTopMargin());
        this.lag = Math.Max(this.lag, this.MinBottomMargin());
    }
    private AxisShape CreateWall(PointF first, PointF second, PointF third, PointF fourth, LabelBlock fill, LabelFormat format, bool front)
    {
        AxisShape shape = AxisShape.ᜀ(new PointF[]
        {
            first,
            second,
            third,
            fourth
        }, true);
        // The front flag picks between the ᜎ() and iqo() values of lak.ᜄ(). Every call in this
        // class passes true.
        if (front)
        {
            AxisMath.ᜀ(shape, fill, format, this.lak.ᜄ().ᜎ(), 0);
        }
        else
        {
            AxisMath.ᜀ(shape, fill, format, this.lak.ᜄ().iqo(), 0);
        }
        // The finished shape is handed to lak.ᜅ() through ᜁ before it is returned.
        this.lak.ᜅ().ᜁ(shape);
        return shape;
    }
    private void DrawTickLabel(int index, PointF start, PointF end)
    {
        if (!this.HasDepthLabels())
        {
            return;
        }
        if (index >= 0 && index < this.lat.ᜏ().Count)
        {
            sprỜ label = this.CreateLabel((SeriesItem)this.lat.ᜏ()[index]);
            float num;
            // When rotated right, the label starts a gap of Axis().ᜆ() after the point. Otherwise
            // it is shifted left by its own width plus that gap, so its right edge ends before the
            // point.
            if (this.IsRotatedRight())
            {
                num = (float)this.Axis().ᜆ();
            }
            else
            {
                num = -(label.ᜂ().Width + (float)this.Axis().ᜆ());
            }
            float unitLabelDistance = num;
            PointF pointF;
            if (this.ShouldHideLabels())
            {
                pointF = new PointF(start.X + unitLabelDistance, start.Y);
            }
            else
            {
                // By default the label sits at the midpoint of the step it belongs to. Subtracting
                // half the label height centres it vertically there.
                pointF = new PointF((start.X + end.X) / 2f + unitLabelDistance, (start.Y + end.Y) / 2f);
            }
            label.ᜃ().ᜀ().ᜀ(pointF.X, pointF.Y - label.ᜂ().Height / 2f);
            this.lak.ᜅ().ᜁ(label.ᜃ());
        }
    }
    private float MeasureMaxLabelWidth()
    {
        // Returns 0 when there are no items.
        float num = 0f;
        foreach (SeriesItem current in this.lat.ᜏ())
        {
            sprỜ label = this.CreateLabel(current);
            num = Math.Max(num, label.ᜂ().Width);
        }
        return num;
    }
    private sprỜ CreateLabel(SeriesItem item)
    {
        return sprỜ.ᜀ(AxisMath.ᜃ(item.ᜇ()), this.Axis().led(), this.Axis().ᜅ(), this.lak.ᜄ().ᜑ().ᜁ(), this.lak.ᜄ().ᜑ().ᜀ(), this.lak.ᜈ(), this.lak, this.lak.ᜄ().ᜊ(), false);
    }
    internal float OffsetX()
    {
        return this.lbk;
    }
    internal float OffsetY()
    {
        return this.lbl;
    }
    internal AxisData Axis()
    {
        // The axis is found by looking up lat's AxIdZ attribute value through lau.ᜈ().ᜀ.
        return this.lau.ᜈ().ᜀ((int)this.lat.ᜐ().ᜀ(DmlChartAttrs.AxIdZ));
    }
    private LineStyle DepthVector()
    {
        // The depth vector is computed from lbk and lbl at the first call and reused afterwards.
        if (this.lbj == null)
        {
            this.lbj = new LineStyle();
            this.lbj.ᜀ(this.lbk * (float)this.SeriesCount(), -this.lbl * (float)this.SeriesCount());
        }
        return this.lbj;
    }
    protected virtual int SeriesCount()
    {
        if (this.Axis() != null)
        {
            return this.lat.ᜏ().Count;
        }
        // Without an axis the count falls back to 1, so the products and divisions that use it
        // still have a non-zero factor.
        return 1;
    }
    protected virtual bool ShouldHideLabels()
    {
        return false;
    }
    protected virtual int RotationAngle()
    {
        return this.ChartContext().ᜄ();
    }
    protected virtual int LabelAngle()
    {
        return this.ChartContext().ᜁ();
    }
    protected ChartModel ChartContext()
    {
        return this.lau.ᜄ();
    }
    private float MaxDepth()
    {
        // The total depth is capped at three quarters of lap(), spread across the series.
        // SetLength compares a single step with this value.
        return this.lap() * 3f / 4f / (float)this.SeriesCount();
    }
    private float MinLeftMargin()
    {
        // With lbk = 0, both MinLeftMargin and MinRightMargin return 0. The ᜰ() value is used only
        // on the side opposite a non-zero step.
        if (!(this.lbk > 0f))
        {
            return Math.Abs(this.lbk * (float)this.SeriesCount());
        }
        return this.ᜰ();
    }
    private float MinRightMargin()
    {
        if (!(this.lbk < 0f))
        {
            return Math.Abs(this.lbk * (float)this.SeriesCount());
        }
        return this.ᜰ();
    }
    private float MinTopMargin()
    {
        if (!(this.lbl < 0f))
        {
            return Math.Abs(this.lbl * (float)this.SeriesCount());
        }
        return this.laq();
    }
    private float MinBottomMargin()
    {
        if (!(this.lbl > 0f))
        {
            return Math.Abs(this.lbl * (float)this.SeriesCount());
        }
        return this.laq();
    }
    private sprᨗ Floor()
    {
        return this.lau.ᜌ();
    }
    private sprᨗ BackWall()
    {
        return this.lau.ᜇ();
    }
    private sprᨗ SideWall()
    {
        return this.lau.ᜆ();
    }
    private bool IsRotatedRight()
    {
        return this.LabelAngle() < 180;
    }
    private float MaxLabelWidth()
    {
        // The width is measured once and cached through the lbn flag.
        if (!this.lbn)
        {
            this.lbm = this.MeasureMaxLabelWidth();
            this.lbn = true;
        }
        return this.lbm;
    }
    private bool HasDepthLabels()
    {
        int num;
        // Depth labels are used only when the rotation is non-negative, the axis exists, and
        // neither ᜀ() nor ldv() is set on it.
        if (this.RotationAngle() < 0 || this.Axis() == null || this.Axis().ᜀ() || this.Axis().ldv())
        {
            num = 1;
        }
        else
        {
            num = 0;
        }
        return num == 0;
    }
    private int LabelInterval()
    {
        return AxisMath.ᜀ(this.lbl, this.Axis().led(), this.lak);
    }
}
