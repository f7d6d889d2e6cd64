/*
 * Draws a 3D cartesian chart by shifting each series along a depth step (depthOffsetX,
 * depthOffsetY) that is derived from the view's two rotation angles. Each layout pass runs
 * ComputeLayout and ApplyDepth to set that step, then widens the margins so the total depth and
 * the depth-axis labels fit. The walls, floor, gridlines, ticks and labels are then drawn by
 * projecting front points to the back plane with GetDepthTransform or by stepping them one series
 * at a time. Because every drawing method reads the same step, the layout passes must run before
 * any of them.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartViewBase : CartesianChartRenderer
{
    /// <summary>
    /// Translation by the full depth, which is the step times GetLastSeriesIndex(), with Y negated.
    /// It is built on the first call to GetDepthTransform from the offsets current at that moment
    /// and is kept unchanged afterwards.
    /// </summary>
    private TextProperties depthTransform;
    /// <summary>
    /// Per-series depth in X. Its sign decides whether ltm or ltn grows, and whether the bounds in
    /// ᜣ extend to the left.
    /// </summary>
    private float depthOffsetX;
    /// <summary>
    /// Per-series depth in Y. Every translation negates it, so a positive value moves points up on
    /// the screen.
    /// </summary>
    private float depthOffsetY;
    private float maxLabelWidth;
    /// <summary>
    /// Separates a width that has not been measured yet from a measured width of 0, for example
    /// when there are no series.
    /// </summary>
    private bool maxLabelWidthComputed;

    internal ChartViewBase(ChartModel model, ChartOptions options, ChartArea area, RectangleF rect, bool disableView)
        : base(model, options, area, rect, disableView)
    {
        GetView3D().ᜂ();
        // Raises ltm, ltn, lto and ltp to at least the size their margin getters ask for, based on
        // whatever depth offsets are set at this point.
        EnsureMinimumMargins();
    }

    #region rendering

    /// <summary>
    /// Draws the back wall, the side wall and the floor.
    /// </summary>
    public override void ᜡ()
    {
        // The front corners pair the two ltq values with the two ltr values. Each back corner is
        // the same point shifted by the full depth transform.
        PointF frontBottomLeft = MapToPoint(ltq.ᜬ().ᜋ(), ltr.ᜬ().ᜋ());
        PointF frontBottomRight = MapToPoint(ltq.ᜬ().ᜈ(), ltr.ᜬ().ᜋ());
        PointF frontTopLeft = MapToPoint(ltq.ᜬ().ᜋ(), ltr.ᜬ().ᜈ());
        PointF frontTopRight = MapToPoint(ltq.ᜬ().ᜈ(), ltr.ᜬ().ᜈ());
        PointF backBottomLeft = GetDepthTransform().ᜀ(frontBottomLeft);
        PointF backBottomRight = GetDepthTransform().ᜀ(frontBottomRight);
        PointF backTopLeft = GetDepthTransform().ᜀ(frontTopLeft);
        PointF backTopRight = GetDepthTransform().ᜀ(frontTopRight);

        if (GetBackWall() != null)
        {
            // The corners are passed in perimeter order so that the four-point polygon does not
            // cross itself.
            sprᲢ backWall = CreateWall(backBottomLeft, backBottomRight, backTopRight, backTopLeft, GetBackWall().ᜀ(), GetBackWall().ᜂ(), true);
            backWall.ᜀ(sprᢹ.ᜀ(backWall.ᜈ(), 100f));
        }

        if (GetSideWall() != null)
        {
            // Joins the left front edge to the left back edge, forming the side face.
            sprᲢ sideWall = CreateWall(frontBottomLeft, frontTopLeft, backTopLeft, backBottomLeft, GetSideWall().ᜀ(), GetSideWall().ᜂ(), true);
            sideWall.ᜀ(sprᢹ.ᜀ(sideWall.ᜈ(), 50f));
        }

        // When lts is true, the floor runs across the ltq range at ltr's ᜄ() value. Otherwise it
        // runs across the ltr range at ltq's ᜄ() value. In both cases it is extruded back by the
        // full depth.
        PointF floorStart = lts
            ? MapToPoint(ltq.ᜬ().ᜋ(), ltr.ᜬ().ᜄ())
            : MapToPoint(ltq.ᜬ().ᜄ(), ltr.ᜬ().ᜋ());
        PointF floorEnd = lts
            ? MapToPoint(ltq.ᜬ().ᜈ(), ltr.ᜬ().ᜄ())
            : MapToPoint(ltq.ᜬ().ᜄ(), ltr.ᜬ().ᜈ());
        PointF floorStartBack = GetDepthTransform().ᜀ(floorStart);
        PointF floorEndBack = GetDepthTransform().ᜀ(floorEnd);

        if (GetFloor() != null)
        {
            sprᲢ floor = CreateWall(floorStart, floorEnd, floorEndBack, floorStartBack, GetFloor().ᜀ(), GetFloor().ᜂ(), true);
            floor.ᜀ(sprᢹ.ᜀ(floor.ᜈ(), 75f));
        }
    }

    public override RectangleF ᜣ()
    {
        // Grows the plot rectangle by the total depth on the side the offsets point to. For
        // example, with depthOffsetX = -4 and three series, left becomes ltm - 12 and width grows
        // by 12. A positive depthOffsetY raises the top because Y runs downward.
        float left = depthOffsetX < 0f ? ltm + depthOffsetX * GetLastSeriesIndex() : ltm;
        float top = depthOffsetY > 0f ? lto - depthOffsetY * GetLastSeriesIndex() : lto;
        float width = ᜯ() + Math.Abs(depthOffsetX) * GetLastSeriesIndex();
        float height = lty() + Math.Abs(depthOffsetY) * GetLastSeriesIndex();

        return new RectangleF(left, top, width, height);
    }

    internal TextProperties GetSeriesOffset(int seriesIndex, int gapDepth)
    {
        // gapDepth / 100f keeps the fraction, so gapDepth 150 gives a divisor of 2.5. With
        // depthOffsetX 10 this gives 10 / 2.5 * 0.75 + 10 * seriesIndex, i.e. 3 for series 0.
        float x = depthOffsetX / (1 + gapDepth / 100f) * (gapDepth / 200f) + depthOffsetX * seriesIndex;
        float y = depthOffsetY / (1 + gapDepth / 100f) * (gapDepth / 200f) + depthOffsetY * seriesIndex;
        TextProperties offset = new TextProperties();
        // Y is negated so that a positive depthOffsetY moves the point up on the screen.
        offset.ᜀ(x, -y);
        return offset;
    }

    internal TextProperties GetGapOffset(int gapDepth)
    {
        // Same divisor as in GetSeriesOffset: only gapDepth 0 leaves the full offset.
        float x = depthOffsetX / (1 + gapDepth / 100f);
        float y = depthOffsetY / (1 + gapDepth / 100f);
        TextProperties offset = new TextProperties();
        offset.ᜀ(x, -y);
        return offset;
    }

    #endregion

    #region layout

    protected override void ApplyHorizontalLayout()
    {
        base.ApplyHorizontalLayout();
        // ComputeLayout runs after the base pass so that it measures the sizes that pass has just
        // set.
        ComputeLayout();
        ExpandMargins();
    }

    protected override void ApplyVerticalLayout()
    {
        base.ApplyVerticalLayout();
        // Subtracts exactly what a previous ExpandMargins added, using the current offsets and
        // label width, before new offsets are computed. Without this step, repeated layout passes
        // would keep adding depth to ltm and ltn.
        ShrinkMargins();
        ComputeLayout();
        ExpandMargins();
        ExpandVerticalMargins();
    }

    protected override ShapeGroup CreateXAxisTicks()
    {
        ShapeGroup ticks = base.CreateXAxisTicks();
        // Ticks of a bottom X axis seen from below, that is with a negative rotation angle, get
        // ᜉ() applied.
        if (GetRotationAngle() < 0 && ltq.ᜪ() == AxisPosition.Bottom)
        {
            ticks.ᜉ();
        }
        // A top X axis is moved onto the back plane. A fresh TextProperties is installed first, so
        // the depth transform is applied to that fresh object and not to any transform the base
        // set.
        if (ltq.ᜪ() == AxisPosition.Top)
        {
            ticks.ᜀ(new TextProperties());
            ticks.ᜀ().ᜁ(GetDepthTransform());
        }
        return ticks;
    }

    protected override ShapeGroup CreateYAxisTicks()
    {
        ShapeGroup ticks = base.CreateYAxisTicks();
        bool rotationUnder180 = GetRotationYAngle() < 180;
        // The Y-axis ticks move to the back plane when the axis is on the side facing away: Right
        // below 180 degrees, Left at 180 degrees or more.
        if ((rotationUnder180 && ltr.ᜪ() == AxisPosition.Right) ||
            (!rotationUnder180 && ltr.ᜪ() == AxisPosition.Left))
        {
            ticks.ᜀ(new TextProperties());
            ticks.ᜀ().ᜁ(GetDepthTransform());
        }
        return ticks;
    }

    #endregion

    #region axes and gridlines

    protected override void DrawAxisLine(Axis axis, PointF start, PointF end, bool isHorizontalAxis, bool isMajor)
    {
        // isMajor selects the major or minor tick list and the matching gridline data together.
        ChartElement[] ticks = isMajor ? axis.ᜬ().ᜇ() : axis.ᜬ().ᜊ();
        AxisData gridlines = isMajor ? axis.lxb() : axis.ᜧ();

        for (int i = 0; i < ticks.Length; i++)
        {
            ChartElement tick = ticks[i];
            // The tick value is passed as both coordinates. Only X is kept for a horizontal axis
            // and only Y for a vertical one, and the other coordinate comes from start or end.
            PointF position = MapToPoint(tick.ᜀ(), tick.ᜀ());
            PointF front = isHorizontalAxis ? new PointF(position.X, start.Y) : new PointF(start.X, position.Y);
            PointF frontEnd = isHorizontalAxis ? new PointF(position.X, end.Y) : new PointF(end.X, position.Y);
            PointF back = GetDepthTransform().ᜀ(front);
            PointF backEnd = GetDepthTransform().ᜀ(frontEnd);

            // The gridline runs from the front edge to the back and then along the back wall; at 180
            // degrees or more on an axis where ᜋ() holds, it runs along the back wall and then forward
            // on the far side.
            if (!axis.ᜋ() || GetRotationYAngle() < 180)
            {
                ᜁ(new PointF[] { front, back, backEnd }, gridlines, isMajor);
            }
            else
            {
                ᜁ(new PointF[] { back, backEnd, frontEnd }, gridlines, isMajor);
            }
        }
    }

    /// <summary>
    /// Draws the tick marks and series labels of the depth axis.
    /// </summary>
    protected override void ᜤ()
    {
        // Nothing is drawn when the chart is seen from below, when there is no depth axis, or when
        // lwz() is set on the depth axis.
        if (GetRotationAngle() < 0)
            return;
        if (GetDepthAxis() == null)
            return;
        if (GetDepthAxis().lwz())
            return;

        PointF start = MapToPoint(ltq.ᜬ().ᜋ(), ltr.ᜬ().ᜄ());
        PointF end = MapToPoint(ltq.ᜬ().ᜈ(), ltr.ᜬ().ᜄ());
        PointF leftPoint = start.X < end.X ? start : end;
        PointF rightPoint = start.X > end.X ? start : end;
        // Ticks start at the right-hand end below 180 degrees and at the left-hand end otherwise.
        // This is the same side to which ExpandMargins adds the label width.
        PointF tickPoint = IsRotationYUnder180() ? rightPoint : leftPoint;

        // One series' depth per step, so tickPoint walks back one series on each pass through the
        // loop.
        TextProperties step = new TextProperties();
        step.ᜀ(depthOffsetX, -depthOffsetY);

        // Runs GetLastSeriesIndex() + 1 times, placing a tick at every series boundary including
        // both ends. For example, three series give four ticks.
        for (int index = 0; index <= GetLastSeriesIndex(); index++)
        {
            if (GetDepthAxis().lxc() != TickMark.None)
            {
                float tickStart = tickPoint.X;
                float tickEnd = tickPoint.X;
                switch (GetDepthAxis().lxc())
                {
                    case TickMark.Cross:
                        // Cross extends the tick by ltr.ᜑ() on both sides. Inside and Outside
                        // extend it on one side only, and that side flips at 180 degrees.
                        tickStart += ltr.ᜑ();
                        tickEnd -= ltr.ᜑ();
                        break;
                    case TickMark.Inside:
                        tickStart += IsRotationYUnder180() ? -ltr.ᜑ() : ltr.ᜑ();
                        break;
                    case TickMark.Outside:
                        tickStart += IsRotationYUnder180() ? ltr.ᜑ() : -ltr.ᜑ();
                        break;
                }
                ᜀ(new PointF(tickStart, tickPoint.Y), new PointF(tickEnd, tickPoint.Y), ltr.ᜅ());
            }

            PointF previousPoint = tickPoint;
            tickPoint = step.ᜀ(tickPoint);

            // GetLabelInterval() acts as a stride. With 2, labels are drawn at indices 0, 2, 4 and
            // so on, each placed between the previous tick and the new one.
            if (index % GetLabelInterval() == 0)
            {
                // When ᜈ().ᜁ() is 0, series are labelled in reverse. With three series, index 0
                // shows series 2, and the last index 3 maps to -1, which DrawDepthSeriesLabel
                // skips.
                int seriesIndex = GetDepthAxis().ᜈ().ᜁ() == 0
                    ? luc.ᜏ().Count - (index + 1)
                    : index;
                DrawDepthSeriesLabel(seriesIndex, previousPoint, tickPoint);
            }
        }
    }

    /// <summary>
    /// Draws the gridlines of the depth axis.
    /// </summary>
    protected override void ᜢ()
    {
        if (GetDepthAxis() == null)
            return;
        if (GetDepthAxis().lwz())
            return;

        // A NaN major unit falls back to one series, and a NaN minor unit falls back to half of
        // the major unit.
        double majorUnit = double.IsNaN(GetDepthAxis().ᜊ()) ? 1d : GetDepthAxis().ᜊ();
        double minorUnit = double.IsNaN(GetDepthAxis().ᜟ()) ? majorUnit / 2d : GetDepthAxis().ᜟ();

        if (GetDepthAxis().ᜧ() != null)
        {
            // Minor gridlines are drawn before major ones, so major lines lie on top. The base
            // gridlines are drawn last of all.
            DrawDepthGridlines(GetDepthAxis().ᜧ(), minorUnit, false);
        }
        if (GetDepthAxis().lxb() != null)
        {
            DrawDepthGridlines(GetDepthAxis().lxb(), majorUnit, true);
        }
        base.ᜢ();
    }

    private void DrawDepthGridlines(AxisData gridlines, double unit, bool isMajor)
    {
        if (gridlines == null)
            return;

        TextProperties step = new TextProperties();
        // The step is the per-series depth scaled by the unit. A unit of 0.5, for example, places
        // a line every half series.
        step.ᜀ(depthOffsetX * (float)unit, -depthOffsetY * (float)unit);

        PointF xStart = MapToPoint(ltq.ᜬ().ᜋ(), ltr.ᜬ().ᜄ());
        PointF xEnd = MapToPoint(ltq.ᜬ().ᜈ(), ltr.ᜬ().ᜄ());
        PointF yStart = MapToPoint(ltq.ᜬ().ᜄ(), ltr.ᜬ().ᜋ());
        PointF yEnd = MapToPoint(ltq.ᜬ().ᜄ(), ltr.ᜬ().ᜈ());
        // Truncated toward zero. Three series with a unit of 0.5 give 6, so 7 line pairs are drawn
        // from front to back; with a unit of 1, 4 pairs are drawn.
        int count = (int)(GetLastSeriesIndex() / unit);

        for (int i = 0; i <= count; i++)
        {
            // Each step draws one line across the ltq range and one across the ltr range, both
            // starting at the ᜄ() values.
            ᜀ(xStart, xEnd, gridlines, isMajor);
            ᜀ(yStart, yEnd, gridlines, isMajor);
            xStart = step.ᜀ(xStart);
            xEnd = step.ᜀ(xEnd);
            yStart = step.ᜀ(yStart);
            yEnd = step.ᜀ(yEnd);
        }
    }

    #endregion

    #region depth and margins

    protected virtual void ComputeLayout()
    {
        // The length runs along ᜯ() when lts is true and along lty() otherwise. It is split by
        // luc.hbm() into a per-series length, from which LayoutUtils derives the depth.
        float length = lts ? ᜯ() : lty();
        float seriesLength = length / luc.hbm();
        float depth = LayoutUtils.ᜀ(luc, seriesLength, GetView3D().ᜃ());
        ApplyDepth(depth);
    }

    protected void ApplyDepth(float depth)
    {
        // Splits the depth into screen components using the sine of each rotation angle. The Y
        // rotation drives X and the X rotation drives Y.
        depthOffsetX = depth * (float)Math.Sin(AngleUtil.ᜅ(GetRotationYAngle()));
        depthOffsetY = depth * (float)Math.Sin(AngleUtil.ᜅ(GetRotationAngle()));

        // Caps the total Y depth at three quarters of lty(). For example, with lty() = 200 and
        // three series the cap is 50; an offset of 80 gives a scale of 0.625, and X is scaled by
        // the same factor so the direction is kept.
        if (Math.Abs(GetMaxDepthOffset()) < Math.Abs(depthOffsetY))
        {
            float scale = GetMaxDepthOffset() / Math.Abs(depthOffsetY);
            depthOffsetY *= scale;
            depthOffsetX *= scale;
        }
    }

    private void ExpandMargins()
    {
        float labelWidth = ShouldShowSeriesLabels() ? GetMaxLabelWidth() : 0f;
        // Label space goes to ltn below 180 degrees and to ltm otherwise, which matches the side
        // where the depth ticks are placed.
        if (IsRotationYUnder180())
        {
            ltn += labelWidth;
        }
        else
        {
            ltm += labelWidth;
        }

        // Depth space goes to ltn for a positive X step. Otherwise ltm grows by -depthOffsetX
        // times the count, which is never negative, and it grows by 0 when the step is 0.
        if (depthOffsetX > 0f)
        {
            ltn += depthOffsetX * GetLastSeriesIndex();
            return;
        }
        ltm -= depthOffsetX * GetLastSeriesIndex();
    }

    private void ShrinkMargins()
    {
        float labelWidth = ShouldShowSeriesLabels() ? GetMaxLabelWidth() : 0f;
        if (IsRotationYUnder180())
        {
            ltn -= labelWidth;
        }
        else
        {
            ltm -= labelWidth;
        }

        if (depthOffsetX > 0f)
        {
            ltn -= depthOffsetX * GetLastSeriesIndex();
            return;
        }
        ltm += depthOffsetX * GetLastSeriesIndex();
    }

    private void ExpandVerticalMargins()
    {
        // A positive Y step adds the total depth to lto. Otherwise ltp grows by its magnitude.
        if (depthOffsetY > 0f)
        {
            lto += depthOffsetY * GetLastSeriesIndex();
            return;
        }
        ltp -= depthOffsetY * GetLastSeriesIndex();
    }

    private void EnsureMinimumMargins()
    {
        ltm = Math.Max(ltm, GetLeftMargin());
        ltn = Math.Max(ltn, GetRightMargin());
        lto = Math.Max(lto, GetTopMargin());
        ltp = Math.Max(ltp, GetBottomMargin());
    }

    #endregion

    #region shapes and labels

    private sprᲢ CreateWall(PointF p1, PointF p2, PointF p3, PointF p4, AxisData fill, sprᦘ line, bool useWallStyle)
    {
        sprᲢ wall = sprᲢ.ᜀ(new PointF[] { p1, p2, p3, p4 }, true);
        if (useWallStyle)
        {
            // Both branches style the polygon through LayoutUtils and differ only in the value
            // taken from ltt.ᜄ().
            LayoutUtils.ᜀ(wall, fill, line, (fx)ltt.ᜄ().ᜎ(), 0);
        }
        else
        {
            LayoutUtils.ᜀ(wall, fill, line, (fx)ltt.ᜄ().jjp(), 0);
        }
        ltt.ᜅ().ᜁ((ShapeElement)wall);
        return wall;
    }

    private void DrawDepthSeriesLabel(int seriesIndex, PointF start, PointF end)
    {
        if (!ShouldShowSeriesLabels())
            return;
        if (seriesIndex < 0 || seriesIndex >= luc.ᜏ().Count)
            return;

        LabelStyle label = CreateSeriesLabel((sprⅹ)luc.ᜏ()[seriesIndex]);
        float offset;
        if (IsRotationYUnder180())
        {
            offset = GetDepthAxis().ᜆ();
        }
        else
        {
            RectangleF bounds = label.ᜂ();
            // At 180 degrees or more, the label is moved left by its own width plus the gap, so
            // its right edge ends at the gap before the tick.
            offset = -(bounds.Width + GetDepthAxis().ᜆ());
        }

        // The default layout anchors the label at the tick it starts from. Otherwise it sits at
        // the midpoint between the two ticks.
        PointF position = IsDefaultLayout()
            ? new PointF(start.X + offset, start.Y)
            : new PointF((start.X + end.X) / 2f + offset, (start.Y + end.Y) / 2f);

        TextProperties transform = label.ᜃ().ᜀ();
        RectangleF labelBounds = label.ᜂ();
        // Subtracting half the label height centres the label vertically on the anchor.
        transform.ᜀ(position.X, position.Y - labelBounds.Height / 2f);
        ltt.ᜅ().ᜁ((ShapeElement)label.ᜃ());
    }

    private float ComputeMaxLabelWidth()
    {
        float max = 0f;
        foreach (sprⅹ series in luc.ᜏ())
        {
            LabelStyle label = CreateSeriesLabel(series);
            RectangleF bounds = label.ᜂ();
            max = Math.Max(max, bounds.Width);
        }
        return max;
    }

    private LabelStyle CreateSeriesLabel(sprⅹ series)
    {
        bps text = LayoutUtils.ᜃ(series.ᜇ());
        return LabelStyle.ᜀ(text, GetDepthAxis().lxh(), GetDepthAxis().ᜅ(), ltt.ᜄ().ᜑ().ᜁ(), ltt.ᜄ().ᜑ().ᜀ(), ltt.ᜈ(), ltt, (fx)ltt.ᜄ().ᜊ(), false);
    }

    #endregion

    #region accessors

    internal float GetDepthOffsetX()
    {
        return depthOffsetX;
    }

    internal float GetDepthOffsetY()
    {
        return depthOffsetY;
    }

    internal Axis GetDepthAxis()
    {
        // Resolves the depth axis through the AxIdZ attribute stored on luc. Callers treat a null
        // result as meaning no depth axis.
        return lud.ᜈ().ᜀ((int)luc.ᜐ().ᜀ(DmlChartAttrs.AxIdZ));
    }

    private TextProperties GetDepthTransform()
    {
        if (TextProperties.ᜁ(depthTransform, (TextProperties)null))
        {
            depthTransform = new TextProperties();
            depthTransform.ᜀ(depthOffsetX * GetLastSeriesIndex(), -depthOffsetY * GetLastSeriesIndex());
        }
        return depthTransform;
    }

    /// <summary>
    /// Returns the series count when a depth axis exists and 1 otherwise. This count multiplies the
    /// per-series step everywhere the total depth is needed.
    /// </summary>
    protected virtual int GetLastSeriesIndex()
    {
        if (GetDepthAxis() != null)
        {
            return luc.ᜏ().Count;
        }
        return 1;
    }

    protected virtual bool IsDefaultLayout()
    {
        return false;
    }

    protected virtual int GetRotationAngle()
    {
        return GetView3D().ᜄ();
    }

    protected virtual int GetRotationYAngle()
    {
        return GetView3D().ᜁ();
    }

    protected atc GetView3D()
    {
        return lud.ᜄ();
    }

    private float GetMaxDepthOffset()
    {
        // Three quarters of lty() shared across the series count. ApplyDepth uses it to limit the
        // Y step.
        return lty() * 3f / 4f / GetLastSeriesIndex();
    }

    private float GetLeftMargin()
    {
        // When the X step does not point right, this side must hold the full depth span. Otherwise
        // the value comes from ᜰ().
        if (!(depthOffsetX > 0f))
        {
            return Math.Abs(depthOffsetX * GetLastSeriesIndex());
        }
        return ᜰ();
    }

    private float GetRightMargin()
    {
        if (!(depthOffsetX < 0f))
        {
            return Math.Abs(depthOffsetX * GetLastSeriesIndex());
        }
        return ᜰ();
    }

    private float GetTopMargin()
    {
        // Mirrors GetLeftMargin on the vertical axis: lto takes the depth span unless depthOffsetY
        // is negative, in which case the value comes from ltz().
        if (!(depthOffsetY < 0f))
        {
            return Math.Abs(depthOffsetY * GetLastSeriesIndex());
        }
        return ltz();
    }

    private float GetBottomMargin()
    {
        if (!(depthOffsetY > 0f))
        {
            return Math.Abs(depthOffsetY * GetLastSeriesIndex());
        }
        return ltz();
    }

    private bpt GetFloor()
    {
        return lud.ᜌ();
    }

    private bpt GetBackWall()
    {
        return lud.ᜇ();
    }

    private bpt GetSideWall()
    {
        return lud.ᜆ();
    }

    private bool IsRotationYUnder180()
    {
        return GetRotationYAngle() < 180;
    }

    private float GetMaxLabelWidth()
    {
        // The width is measured once, by laying out every series label, and then reused by both
        // ExpandMargins and ShrinkMargins. This keeps the amounts they add and remove equal.
        if (!maxLabelWidthComputed)
        {
            maxLabelWidth = ComputeMaxLabelWidth();
            maxLabelWidthComputed = true;
        }
        return maxLabelWidth;
    }

    private bool ShouldShowSeriesLabels()
    {
        // Labels are hidden when the chart is seen from below, when there is no depth axis, or
        // when either the depth axis's ᜀ() or lwz() is set.
        if (GetRotationAngle() < 0)
            return false;
        if (GetDepthAxis() == null)
            return false;
        if (GetDepthAxis().ᜀ())
            return false;
        return !GetDepthAxis().lwz();
    }

    private int GetLabelInterval()
    {
        // The stride used by ᜤ comes from the Y step, the depth axis's lxh() and ltt.
        return LayoutUtils.ᜀ(depthOffsetY, GetDepthAxis().lxh(), ltt);
    }

    #endregion
}
