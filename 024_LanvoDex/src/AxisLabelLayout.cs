/*
 * Lays out and draws a 3-D cartesian chart. Its core is a per-series depth step (kyb, kyc),
 * derived from the model's X and Y rotations. Margin hooks remove and re-add depth and label space
 * around the plot area. The drawing overrides then shift walls, the floor, tick lines and grid
 * lines along that step, and place the depth-axis ticks and labels. GetDepthOffset caches the
 * full-depth vector in kya on first use, and GetDepthLabelWidth caches the widest label in kyd
 * behind kye, so both are reused by later calls.
 */
using System;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class AxisLabelLayout : CartesianChartRenderer
{
    internal AxisLabelLayout(ChartContext context, ChartStyle style, AxisBoundsInfo boundsInfo, System.Drawing.RectangleF bounds, bool flag)
        : base(context, style, boundsInfo, bounds, flag)
    {
        // EnsureDepthMargins runs with whatever kyb and kyc hold at this point. It only ever
        // raises kwu, kwv, kww and kwx, never lowers them.
        GetChartModel().ᜂ();
        EnsureDepthMargins();
    }

    public override void ᜡ()
    {
        // A to D are the four plot corners, taken at the ᜋ and ᜈ ends of each bounds' ᜬ(). The
        // offset copies below are the same corners pushed back by the full depth.
        PointF A = base.ToScaledPoint(HorizontalBounds.ᜬ().ᜋ(), VerticalBounds.ᜬ().ᜋ());
        PointF B = base.ToScaledPoint(HorizontalBounds.ᜬ().ᜈ(), VerticalBounds.ᜬ().ᜋ());
        PointF C = base.ToScaledPoint(HorizontalBounds.ᜬ().ᜋ(), VerticalBounds.ᜬ().ᜈ());
        PointF D = base.ToScaledPoint(HorizontalBounds.ᜬ().ᜈ(), VerticalBounds.ᜬ().ᜈ());

        PointF offsetA = GetDepthOffset().ᜀ(A);
        PointF offsetB = GetDepthOffset().ᜀ(B);
        PointF offsetC = GetDepthOffset().ᜀ(C);
        PointF offsetD = GetDepthOffset().ᜀ(D);

        if (GetBackWall() != null)
        {
            // The corners are passed as A, B, D, C so that the four-point closed path runs around
            // the rectangle rather than crossing it.
            ElementKey backWall = CreateWall(offsetA, offsetB, offsetD, offsetC, GetBackWall().ᜀ(), GetBackWall().ᜂ(), true);
            backWall.ᜀ(sprṶ.ᜀ(backWall.ᜈ(), 100f));
        }

        if (GetSideWall() != null)
        {
            // The side wall joins the near edge A–C to its far copy, so it spans the depth along
            // the ᜋ side of the horizontal bounds.
            ElementKey sideWall = CreateWall(A, C, offsetC, offsetA, GetSideWall().ᜀ(), GetSideWall().ᜂ(), true);
            sideWall.ᜀ(sprṶ.ᜀ(sideWall.ᜈ(), 50f));
        }

        PointF floorStart;
        // kxa picks which axis is held at its ᜄ() value, so the floor edge runs along the other
        // axis.
        if (kxa)
        {
            floorStart = base.ToScaledPoint(HorizontalBounds.ᜬ().ᜋ(), VerticalBounds.ᜬ().ᜄ());
        }
        else
        {
            floorStart = base.ToScaledPoint(HorizontalBounds.ᜬ().ᜄ(), VerticalBounds.ᜬ().ᜋ());
        }

        PointF floorEnd;
        if (kxa)
        {
            floorEnd = base.ToScaledPoint(HorizontalBounds.ᜬ().ᜈ(), VerticalBounds.ᜬ().ᜄ());
        }
        else
        {
            floorEnd = base.ToScaledPoint(HorizontalBounds.ᜬ().ᜄ(), VerticalBounds.ᜬ().ᜈ());
        }

        PointF floorStartOffset = GetDepthOffset().ᜀ(floorStart);
        PointF floorEndOffset = GetDepthOffset().ᜀ(floorEnd);

        if (GetFloor() != null)
        {
            ElementKey floor = CreateWall(floorStart, floorEnd, floorEndOffset, floorStartOffset, GetFloor().ᜀ(), GetFloor().ᜂ(), true);
            floor.ᜀ(sprṶ.ᜀ(floor.ᜈ(), 75f));
        }
    }

    public override RectangleF ᜣ()
    {
        // A negative kyb extends the rectangle to the left. For example, kwu 40, kyb −5 and depth
        // count 3 give locX 25 and a width of ᜯ() + 15.
        float locX = kyb < 0f ? kwu + kyb * GetDepthCount() : kwu;
        float locY = kyc > 0f ? kww - kyc * GetDepthCount() : kww;
        float imageWidth = ᜯ() + Math.Abs(kyb) * GetDepthCount();
        float imageHeight = kxg() + Math.Abs(kyc) * GetDepthCount();
        return new RectangleF(locX, locY, imageWidth, imageHeight);
    }

    internal OffsetVector GetSeriesOffset(int index, int gapDepth)
    {
        // gapDepth / 100f keeps the fraction: gapDepth 150 gives kyb / 2.5 * 0.75.
        float unitWidth = kyb / (1 + gapDepth / 100f) * (gapDepth / 200f) + kyb * index;
        // For index 2, kyb 10 and gapDepth 100, X is 10 / 2 × 0.5 + 20 = 22.5. Y is built the same
        // way and stored negated, as in GetGapOffset and GetDepthOffset.
        float unitHeight = kyc / (1 + gapDepth / 100f) * (gapDepth / 200f) + kyc * index;

        OffsetVector location = new OffsetVector();
        location.ᜀ(unitWidth, -unitHeight);

        return location;
    }

    internal OffsetVector GetGapOffset(int gapDepth)
    {
        // Same divisor again: gapDepth 0 leaves the full kyb and kyc, and 100 halves them.
        float unitWidth = kyb / (1 + gapDepth / 100f);
        float unitHeight = kyc / (1 + gapDepth / 100f);
        OffsetVector location = new OffsetVector();
        location.ᜀ(unitWidth, -unitHeight);
        return location;
    }

    protected override void ApplyAxisMargins()
    {
        base.ApplyAxisMargins();
        // kyb and kyc are recomputed before AddDepthMargins reads them, so the margins match the
        // new depth.
        UpdateDepthOffsets();
        AddDepthMargins();
    }

    protected override void LayoutPlotBounds()
    {
        base.LayoutPlotBounds();
        // RemoveDepthMargins must run before UpdateDepthOffsets. It subtracts using the current
        // kyb and cached label width, undoing exactly what the last AddDepthMargins added.
        RemoveDepthMargins();
        UpdateDepthOffsets();
        AddDepthMargins();
        // Only this path adds the vertical depth space to kww or kwx.
        AddVerticalDepthMargins();
    }

    protected override AxisLine BuildPrimaryTickMarks()
    {
        AxisLine transform = base.BuildPrimaryTickMarks();

        if (GetRotationX() < 0)
        {
            // When the X rotation is negative and the horizontal axis position is 0, ᜉ() is called
            // on the transform.
            if (HorizontalBounds.ᜪ() == 0)
            {
                transform.ᜉ();
            }
        }

        // An axis at Top gets a fresh OffsetVector, and the full depth offset is handed to its ᜁ.
        if (HorizontalBounds.ᜪ() == AxisPosition.Top)
        {
            transform.ᜀ(new OffsetVector());
            transform.ᜀ().ᜁ(GetDepthOffset());
        }
        return transform;
    }

    protected override AxisLine BuildSecondaryTickMarks()
    {
        AxisLine transform = base.BuildSecondaryTickMarks();

        // The depth offset is applied in two cases: a Right axis with Y rotation below 180, or a
        // Left axis with Y rotation of 180 or more. Every other case returns the base transform
        // untouched.
        if (GetRotationY() < 180)
        {
            if (VerticalBounds.ᜪ() != AxisPosition.Right)
            {
                return transform;
            }
        }
        else if (VerticalBounds.ᜪ() != AxisPosition.Left)
        {
            return transform;
        }

        transform.ᜀ(new OffsetVector());
        transform.ᜀ().ᜁ(GetDepthOffset());

        return transform;
    }

    protected override void DrawLineSeries(ChartAxis axis, PointF start, PointF end, bool horizontal, bool major)
    {
        DataSeries[] ticks;
        if (major)
        {
            ticks = axis.ᜬ().ᜇ();
        }
        else
        {
            ticks = axis.ᜬ().ᜊ();
        }

        SeriesLabelFormat format;
        if (major)
        {
            format = axis.lam();
        }
        else
        {
            format = axis.ᜧ();
        }

        for (int i = 0; i < ticks.Length; i++)
        {
            DataSeries tick = ticks[i];
            // tick.ᜀ() feeds both coordinates. Only X is used for horizontal lines and only Y for
            // vertical ones.
            PointF point = base.ToScaledPoint(tick.ᜀ(), tick.ᜀ());

            PointF p0;
            if (horizontal) { p0 = new PointF(point.X, start.Y); }
            else { p0 = new PointF(start.X, point.Y); }

            PointF p1;
            if (horizontal) { p1 = new PointF(point.X, end.Y); }
            else { p1 = new PointF(end.X, point.Y); }

            // p2 and p3 are p0 and p1 moved to the far plane. Each polyline is three points: one
            // depth edge plus the far-plane line.
            PointF p2 = GetDepthOffset().ᜀ(p0);
            PointF p3 = GetDepthOffset().ᜀ(p1);

            // When the axis flag is set and the Y rotation is 180 degrees or more, the line is drawn
            // on the far plane and the opposite edge instead of the near corner, so it stays on
            // the visible wall.
            if (!axis.ᜋ() || GetRotationY() < 180)
            {
                ᜁ(new PointF[] { p0, p2, p3 }, format, major);
            }
            else
            {
                ᜁ(new PointF[] { p2, p3, p1 }, format, major);
            }
        }
    }

    protected override void ᜤ()
    {
        // Depth ticks and labels are skipped when the X rotation is negative, when there is no
        // depth axis, or when its lak() is true.
        if (GetRotationX() < 0)
        {
            return;
        }

        if (GetDepthAxis() == null)
        {
            return;
        }

        if (GetDepthAxis().lak())
        {
            return;
        }

        PointF first = base.ToScaledPoint(HorizontalBounds.ᜬ().ᜋ(), VerticalBounds.ᜬ().ᜄ());
        PointF second = base.ToScaledPoint(HorizontalBounds.ᜬ().ᜈ(), VerticalBounds.ᜬ().ᜄ());

        // The start point is the rightmost bottom corner when the Y rotation is below 180,
        // otherwise the leftmost. The walk then steps one series depth at a time from there.
        PointF left = first.X < second.X ? first : second;
        PointF right = first.X > second.X ? first : second;

        PointF drawPoint;
        if (IsRotationYBelow180())
        {
            drawPoint = right;
        }
        else
        {
            drawPoint = left;
        }

        OffsetVector pDiff = new OffsetVector();
        pDiff.ᜀ(kyb, -kyc);
        PointF ptemp = drawPoint;

        // The inclusive bound draws count + 1 ticks, one at each series boundary.
        for (int tick = 0; tick <= GetDepthCount(); tick++)
        {
            if (GetDepthAxis().lan() != TickMark.None)
            {
                float x0 = ptemp.X;
                float x1 = ptemp.X;
                TickMark mark = GetDepthAxis().lan();

                // Cross reaches VerticalBounds.ᜑ() on both sides. Inside and Outside reach it on
                // one side only, and the side flips with the Y rotation.
                if (mark == TickMark.Cross)
                {
                    x0 += VerticalBounds.ᜑ();
                    x1 -= VerticalBounds.ᜑ();
                }
                else if (mark == TickMark.Inside)
                {
                    x0 += IsRotationYBelow180() ? -VerticalBounds.ᜑ() : VerticalBounds.ᜑ();
                }
                else if (mark == TickMark.Outside)
                {
                    x0 += IsRotationYBelow180() ? VerticalBounds.ᜑ() : -VerticalBounds.ᜑ();
                }

                ᜀ(new PointF(x0, ptemp.Y), new PointF(x1, ptemp.Y), VerticalBounds.ᜅ());
            }

            PointF previousPoint = ptemp;
            ptemp = pDiff.ᜀ(ptemp);

            // Labels go only on ticks that are multiples of GetLabelInterval. Each label sits
            // between the previous and the new tick point.
            if (tick % GetLabelInterval() != 0)
            {
                continue;
            }

            int tickNumber;
            if (GetDepthAxis().ᜈ().ᜁ() == 0)
            {
                // When the axis ᜈ().ᜁ() is 0, indices run backwards. With 3 series, tick 0 labels
                // series 2 and tick 3 gives −1, which DrawDepthLabel rejects. In the other order,
                // tick 3 gives 3 and is rejected too.
                tickNumber = ChartSeries.ᜏ().Count - (tick + 1);
            }
            else
            {
                tickNumber = tick;
            }
            DrawDepthLabel(tickNumber, previousPoint, ptemp);
        }
    }

    protected override void ᜢ()
    {
        double majorUnit = 0;
        double minorUnit = 0;

        if (GetDepthAxis() == null)
        {
            base.ᜢ();
            return;
        }
        if (GetDepthAxis().lak())
        {
            base.ᜢ();
            return;
        }

        majorUnit = GetDepthAxis().ᜊ();
        // A NaN major unit falls back to 1, and a NaN minor unit to half the major.
        if (double.IsNaN(GetDepthAxis().ᜊ()))
        {
            majorUnit = 1;
        }

        minorUnit = GetDepthAxis().ᜟ();
        if (double.IsNaN(GetDepthAxis().ᜟ()))
        {
            minorUnit = majorUnit / 2;
        }

        // Minor grid lines are issued before major ones, then the base lines last.
        if (GetDepthAxis().ᜧ() != null)
        {
            DrawDepthGridLines(GetDepthAxis().ᜧ(), minorUnit, false);
        }
        if (GetDepthAxis().lam() != null)
        {
            DrawDepthGridLines(GetDepthAxis().lam(), majorUnit, true);
        }

        base.ᜢ();
    }

    private void DrawDepthGridLines(SeriesLabelFormat format, double unit, bool major)
    {
        if (format == null)
        {
            return;
        }

        OffsetVector step = new OffsetVector();
        // Each pass moves every line by unit series depths. The sign pattern matches
        // GetDepthOffset.
        step.ᜀ(kyb * (float)unit, -kyc * (float)unit);

        PointF bottomStart = base.ToScaledPoint(HorizontalBounds.ᜬ().ᜋ(), VerticalBounds.ᜬ().ᜄ());
        PointF bottomEnd = base.ToScaledPoint(HorizontalBounds.ᜬ().ᜈ(), VerticalBounds.ᜬ().ᜄ());
        PointF sideStart = base.ToScaledPoint(HorizontalBounds.ᜬ().ᜄ(), VerticalBounds.ᜬ().ᜋ());
        PointF sideEnd = base.ToScaledPoint(HorizontalBounds.ᜬ().ᜄ(), VerticalBounds.ᜬ().ᜈ());

        // The cast truncates the count. With 3 series, unit 0.5 gives 6 steps (7 lines), unit 1
        // gives 4 lines, and unit 2 gives 2 lines.
        int count = (int)(GetDepthCount() / unit);
        for (int i = 0; i <= count; i++)
        {
            ᜀ(bottomStart, bottomEnd, format, major);
            ᜀ(sideStart, sideEnd, format, major);
            bottomStart = step.ᜀ(bottomStart);
            bottomEnd = step.ᜀ(bottomEnd);
            sideStart = step.ᜀ(sideStart);
            sideEnd = step.ᜀ(sideEnd);
        }
    }

    protected virtual void UpdateDepthOffsets()
    {
        // The base length is ᜯ() when kxa is set, otherwise kxg(). It is divided by
        // ChartSeries.gfi() and passed through ChartMath.ᜀ with the model's ᜃ() before being
        // stored.
        float alpha = ᜯ();

        if (!(kxa))
        {
            alpha = kxg();
        }
        float majorUnit = alpha / ChartSeries.gfi();
        float majorUnitLow = ChartMath.ᜀ(ChartSeries, majorUnit, GetChartModel().ᜃ());
        SetDepthOffsets(majorUnitLow);
    }

    protected void SetDepthOffsets(float depth)
    {
        // kyb follows the Y rotation and kyc the X rotation, each as depth × Math.Sin of
        // MathUtil.ᜅ applied to the angle.
        kyb = depth * (float)(Math.Sin(MathUtil.ᜅ(GetRotationY())));
        kyc = depth * (float)(Math.Sin(MathUtil.ᜅ(GetRotationX())));

        // Both components are scaled by the same ratio, so the direction and the signs are kept.
        // For example, a limit of 20 with kyc 40 and kyb 30 gives a ratio of 0.5, so kyc becomes
        // 20 and kyb 15.
        if (System.Math.Abs(GetMaxDepthOffset()) < System.Math.Abs(kyc))
        {
            float ratio = GetMaxDepthOffset() / System.Math.Abs(kyc);
            kyc *= ratio;
            kyb *= ratio;
        }
    }

    private void AddDepthMargins()
    {
        float labelWidth;
        if (ShowsDepthLabels())
        {
            labelWidth = GetDepthLabelWidth();
        }
        else
        {
            labelWidth = 0;
        }

        // Label space goes on the side the depth labels face: kwv when the Y rotation is below
        // 180, otherwise kwu.
        if (IsRotationYBelow180())
        {
            kwv += labelWidth;
        }
        else
        {
            kwu += labelWidth;
        }

        // The depth extent goes on kwv when kyb is positive. Otherwise it goes on kwu, where
        // subtracting a negative kyb adds its size.
        if (kyb > 0)
        {
            kwv += kyb * GetDepthCount();
        }
        else
        {
            kwu -= kyb * GetDepthCount();
        }
    }

    private void RemoveDepthMargins()
    {
        float labelWidth;
        if (ShowsDepthLabels())
        {
            labelWidth = GetDepthLabelWidth();
        }
        else
        {
            labelWidth = 0;
        }

        // This mirrors AddDepthMargins term for term. It only cancels correctly while kyb and the
        // label width are unchanged since that call.
        if (IsRotationYBelow180())
        {
            kwv -= labelWidth;
        }
        else
        {
            kwu -= labelWidth;
        }

        if (kyb > 0)
        {
            kwv -= kyb * GetDepthCount();
        }
        else
        {
            kwu += kyb * GetDepthCount();
        }
    }

    private void AddVerticalDepthMargins()
    {
        // A positive kyc grows kww. A zero or negative kyc grows kwx by its size.
        if (kyc > 0)
        {
            kww += kyc * GetDepthCount();
        }
        else
        {
            kwx -= kyc * GetDepthCount();
        }
    }

    private void EnsureDepthMargins()
    {
        // On the side the depth extends toward, the floor is the depth extent. On the other side
        // it is ᜰ() for left and right, or kxh() for top and bottom.
        kwu = Math.Max(kwu, GetLeftDepthMargin());
        kwv = Math.Max(kwv, GetRightDepthMargin());
        kww = Math.Max(kww, GetTopDepthMargin());
        kwx = Math.Max(kwx, GetBottomDepthMargin());
    }

    private ElementKey CreateWall(PointF p0, PointF p1, PointF p2, PointF p3, SeriesLabelFormat format, LineStyle lineStyle, bool isWall)
    {
        // The four points form one closed path. Every call in this class passes isWall true, so
        // the ᜎ() style is used.
        ElementKey drawingPath = ElementKey.ᜀ(new PointF[] { p0, p1, p2, p3 }, true);
        if (isWall)
        {
            ChartMath.ᜀ(drawingPath, format, lineStyle, (sprὯ)ChartWorkbook.ᜄ().ᜎ(), 0);
        }
        else
        {
            ChartMath.ᜀ(drawingPath, format, lineStyle, (sprὯ)ChartWorkbook.ᜄ().inf(), 0);
        }

        ChartWorkbook.ᜅ().ᜁ(drawingPath);
        return drawingPath;
    }

    private void DrawDepthLabel(int index, PointF start, PointF end)
    {
        if (!ShowsDepthLabels())
        {
            return;
        }

        // The index may fall outside the series list at the ends of the tick walk, so out-of-range
        // values draw nothing.
        if (index < 0 || index >= ChartSeries.ᜏ().Count)
        {
            return;
        }

        sprỚ name = CreateDepthLabel((DataPoint)ChartSeries.ᜏ()[index]);
        float value;
        if (IsRotationYBelow180())
        {
            value = GetDepthAxis().ᜆ();
        }
        else
        {
            // With a Y rotation of 180 or more, the label is shifted left by its own width plus
            // the axis ᜆ(). It then ends short of the tick point instead of starting after it.
            RectangleF boundRect = name.ᜂ();
            value = -(boundRect.Width + GetDepthAxis().ᜆ());
        }

        PointF size;
        if (IsLabelAtTick())
        {
            size = new PointF(start.X + value, start.Y);
        }
        else
        {
            // IsLabelAtTick returns false here, so labels sit at the midpoint of the two tick
            // points unless a subclass overrides it.
            size = new PointF((start.X + end.X) / 2f + value, (start.Y + end.Y) / 2f);
        }

        OffsetVector textTransform = name.ᜃ().ᜀ();
        float pointX = size.X;
        float pointY = size.Y;
        RectangleF bounds = name.ᜂ();
        // Subtracting half the label height centres the text vertically on the chosen point.
        textTransform.ᜀ(pointX, pointY - bounds.Height / 2f);
        ChartWorkbook.ᜅ().ᜁ(name.ᜃ());
    }

    private float GetMaxLabelWidth()
    {
        // The result is 0 when there are no series points.
        float size = 0;
        foreach (DataPoint s in ChartSeries.ᜏ())
        {
            sprỚ label = CreateDepthLabel(s);
            size = Math.Max(size, label.ᜂ().Width);
        }
        return size;
    }

    private sprỚ CreateDepthLabel(DataPoint point)
    {
        ShapeData labelTypeStyle = ChartMath.ᜃ(point.ᜇ());
        return sprỚ.ᜀ(labelTypeStyle, GetDepthAxis().las(), GetDepthAxis().ᜅ(), ChartWorkbook.ᜄ().ᜑ().ᜁ(),
            ChartWorkbook.ᜄ().ᜑ().ᜀ(), ChartWorkbook.ᜈ(), ChartWorkbook, (sprὯ)ChartWorkbook.ᜄ().ᜊ(), false);
    }

    internal float GetDepthX()
    {
        return kyb;
    }

    internal float GetDepthY()
    {
        return kyc;
    }

    internal ChartAxis GetDepthAxis()
    {
        // The depth axis is looked up by the series' AxIdZ attribute. Other members here treat a
        // null result as "no depth axis".
        return ChartRoot.ᜈ().ᜀ((int)ChartSeries.ᜐ().ᜀ(DmlChartAttrs.AxIdZ));
    }

    private OffsetVector GetDepthOffset()
    {
        // kya is built once from kyb and kyc as they stand on the first call. Later calls return
        // that same vector.
        if (kya == null)
        {
            kya = new OffsetVector();
            kya.ᜀ(kyb * GetDepthCount(), -kyc * GetDepthCount());
        }
        return kya;
    }

    protected virtual int GetDepthCount()
    {
        if (GetDepthAxis() != null)
        {
            // With a depth axis, each series is one depth step. Without one, the whole depth
            // counts as a single step.
            return ChartSeries.ᜏ().Count;
        }
        return 1;
    }

    protected virtual bool IsLabelAtTick()
    {
        return false;
    }

    protected virtual int GetRotationX()
    {
        return GetChartModel().ᜄ();
    }

    protected virtual int GetRotationY()
    {
        return GetChartModel().ᜁ();
    }

    protected ChartModel GetChartModel()
    {
        return ChartRoot.ᜄ();
    }

    private float GetMaxDepthOffset()
    {
        // The limit is three quarters of kxg(), shared across the depth steps. For example, kxg()
        // 200 with 3 steps gives 50 per step.
        return kxg() * 3f / 4f / GetDepthCount();
    }

    private float GetLeftDepthMargin()
    {
        if (kyb <= 0)
        {
            return System.Math.Abs(kyb * GetDepthCount());
        }
        return ᜰ();
    }

    private float GetRightDepthMargin()
    {
        if (kyb >= 0)
        {
            return System.Math.Abs(kyb * GetDepthCount());
        }
        return ᜰ();
    }

    private float GetTopDepthMargin()
    {
        if (kyc >= 0)
        {
            return System.Math.Abs(kyc * GetDepthCount());
        }
        return kxh();
    }

    private float GetBottomDepthMargin()
    {
        if (kyc <= 0)
        {
            return System.Math.Abs(kyc * GetDepthCount());
        }
        return kxh();
    }

    private sprᨗ GetFloor()
    {
        return ChartRoot.ᜌ();
    }

    private sprᨗ GetBackWall()
    {
        return ChartRoot.ᜇ();
    }

    private sprᨗ GetSideWall()
    {
        return ChartRoot.ᜆ();
    }

    private bool IsRotationYBelow180()
    {
        return GetRotationY() < 180;
    }

    private float GetDepthLabelWidth()
    {
        // The width is measured once and reused. This keeps RemoveDepthMargins subtracting the
        // same amount that AddDepthMargins added.
        if (kye)
        {
            return kyd;
        }
        kyd = GetMaxLabelWidth();
        kye = true;
        return kyd;
    }

    private bool ShowsDepthLabels()
    {
        // Labels are hidden when the X rotation is negative, when there is no depth axis, or when
        // the axis ᜀ() or lak() is true.
        if (GetRotationX() < 0)
        {
            return false;
        }

        if (GetDepthAxis() == null)
        {
            return false;
        }

        if (GetDepthAxis().ᜀ())
        {
            return false;
        }

        return !(GetDepthAxis().lak());
    }

    private int GetLabelInterval()
    {
        // The interval comes from ChartMath.ᜀ, using kyc and the depth axis las().
        return ChartMath.ᜀ(kyc, GetDepthAxis().las(), ChartWorkbook);
    }
}
