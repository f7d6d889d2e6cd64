/*
 * Lays out and draws the depth axis of a 3D cartesian chart plane: back and side walls, floor,
 * depth grid lines, tick marks and category labels along the receding direction. A per-category
 * depth step (kzp, kzq) comes from the plane size and the chart's rotation and label angles, and
 * that step times the category count is the front-to-back offset. The margin overrides grow kyi,
 * kyj, kyk and kyl to make room for this depth and for the widest category label. Drawing maps
 * front corners through ToPlanePoint and shifts them by the cached depth offset to get the back
 * corners.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Uof.Dml.Geometry;

internal partial class ValueAxisRenderer : CartesianChartPlane
{
    internal ValueAxisRenderer(ChartModel maje, AxisModel ev, ChartGroup c, RectangleF clp, bool b)
        : base(maje, ev, c, clp, b)
    {
        GetChartSettings().ᜂ();
        // Runs after GetChartSettings().ᜂ(), so each margin becomes at least the depth extent on
        // the side the step points to, or the fallback from ᜰ() or kyv().
        EnsureMargins();
    }

    public override void RenderAxis()
    {
        // Front corners come from pairing the ᜋ() and ᜈ() ends of both axis ranges; the four back
        // corners below are the same points moved by the full depth offset.
        PointF frontLeftDown = ToPlanePoint(AngularAxis.ᜬ().ᜋ(), RadialAxis.ᜬ().ᜋ());
        PointF frontLeftTop = ToPlanePoint(AngularAxis.ᜬ().ᜈ(), RadialAxis.ᜬ().ᜋ());
        PointF frontRightDown = ToPlanePoint(AngularAxis.ᜬ().ᜋ(), RadialAxis.ᜬ().ᜈ());
        PointF frontRightTop = ToPlanePoint(AngularAxis.ᜬ().ᜈ(), RadialAxis.ᜬ().ᜈ());

        PointF backLeftDown = GetDepthOffset().ᜀ(frontLeftDown);
        PointF backLeftTop = GetDepthOffset().ᜀ(frontLeftTop);
        PointF backRightDown = GetDepthOffset().ᜀ(frontRightDown);
        PointF backRightTop = GetDepthOffset().ᜀ(frontRightTop);

        if (GetBackWall() != null)
        {
            LineBox pr = CreateWall(backLeftDown, backLeftTop, backRightTop, backRightDown, GetBackWall().ᜀ(), GetBackWall().ᜂ(), true);
            pr.ᜀ(sprṵ.ᜀ(pr.ᜈ(), 100));
        }

        if (GetSideWall() != null)
        {
            // The side wall joins the two lower front corners to their back copies, so it lies
            // along the depth direction.
            LineBox pr1 = CreateWall(frontLeftDown, frontRightDown, backRightDown, backLeftDown, GetSideWall().ᜀ(), GetSideWall().ᜂ(), true);
            pr1.ᜀ(sprṵ.ᜀ(pr1.ᜈ(), 50));
        }

        {
            PointF frontDown;
            // kyo decides which axis takes its ᜄ() value for the floor edge; the other axis still
            // spans from ᜋ() to ᜈ().
            if (kyo)
                frontDown = ToPlanePoint(AngularAxis.ᜬ().ᜋ(), RadialAxis.ᜬ().ᜄ());
            else
                frontDown = ToPlanePoint(AngularAxis.ᜬ().ᜄ(), RadialAxis.ᜬ().ᜋ());

            PointF frontTop;
            if (kyo)
                frontTop = ToPlanePoint(AngularAxis.ᜬ().ᜈ(), RadialAxis.ᜬ().ᜄ());
            else
                frontTop = ToPlanePoint(AngularAxis.ᜬ().ᜄ(), RadialAxis.ᜬ().ᜈ());

            PointF backDown = GetDepthOffset().ᜀ(frontDown);
            PointF backDownTop = GetDepthOffset().ᜀ(frontTop);

            if (GetFloor() != null)
            {
                LineBox pr2 = CreateWall(frontDown, frontTop, backDownTop, backDown, GetFloor().ᜀ(), GetFloor().ᜂ(), true);
                pr2.ᜀ(sprṵ.ᜀ(pr2.ᜈ(), 75));
            }
        }
    }

    public override RectangleF GetBounds()
    {
        // A negative kzp makes the depth run to the left, so the box starts further left. Example:
        // kzp -4 with 5 categories moves x left by 20.
        float x;
        if (kzp < 0)
            x = kyi + kzp * GetCategoryCount();
        else
            x = kyi;

        float y;
        // A positive kzq makes the depth rise, so the top edge moves up by kzq times the count.
        if (kzq > 0)
            y = kyk - kzq * GetCategoryCount();
        else
            y = kyk;

        // Width and height grow by the absolute depth extent whichever way it points.
        float width = ᜯ() + Math.Abs(kzp) * GetCategoryCount();
        float height = kyu() + Math.Abs(kzq) * GetCategoryCount();
        return new RectangleF(x, y, width, height);
    }

    internal Fill ComputeOffset(int index, int gapWidth)
    {
        // gapWidth / 100f keeps the fraction: gapWidth 150 gives 1 + 1.5 = 2.5, and the second factor
        // gives 0.75, so the lead-in is kzp / 2.5 * 0.75.
        float x = kzp / (1 + gapWidth / 100f) * (gapWidth / 200f) + kzp * index;
        // The index term places the offset at that category. y is negated because the Fill vectors
        // in this class all use -kzq, so a positive kzq moves up on screen.
        float y = kzq / (1 + gapWidth / 100f) * (gapWidth / 200f) + kzq * index;
        Fill offset = new Fill();
        offset.ᜀ(x, -y);
        return offset;
    }

    internal Fill ComputeUnitOffset(int gapWidth)
    {
        // Same divisor as ComputeOffset: only gapWidth 0 leaves the per-category step at the full kzp
        // and kzq.
        float x = kzp / (1 + gapWidth / 100f);
        float y = kzq / (1 + gapWidth / 100f);
        Fill offset = new Fill();
        offset.ᜀ(x, -y);
        return offset;
    }

    /// <summary>
    /// The depth margin is added only after UpdateScale, because it uses the new kzp.
    /// </summary>
    protected override void ApplyLeftMargin()
    {
        base.ApplyLeftMargin();
        UpdateScale();
        AddHorizontalDepth();
    }

    protected override void ApplyTopMargin()
    {
        base.ApplyTopMargin();
        // The old horizontal depth must be subtracted before UpdateScale changes kzp. Otherwise
        // the subtraction would not match what ApplyLeftMargin added, and the margin would be
        // counted twice.
        RemoveHorizontalDepth();
        UpdateScale();
        AddHorizontalDepth();
        AddVerticalDepth();
    }

    protected override EffectTarget CreateMajorTickMarks()
    {
        EffectTarget tickMarks = base.CreateMajorTickMarks();
        // With a negative label angle and the angular axis at the bottom, ᜉ() is called on the
        // major tick marks.
        if (GetLabelAngle() < 0 && AngularAxis.ᜪ() == AxisPosition.Bottom)
        {
            tickMarks.ᜉ();
        }
        // When the axis sits at the top, the ticks get a Fill shifted by the depth offset, which
        // moves them onto the back plane.
        if (AngularAxis.ᜪ() == AxisPosition.Top)
        {
            tickMarks.ᜀ(new Fill());
            tickMarks.ᜀ().ᜁ(GetDepthOffset());
        }
        return tickMarks;
    }

    protected override EffectTarget CreateMinorTickMarks()
    {
        EffectTarget tickMarks = base.CreateMinorTickMarks();
        bool shift;
        // The side that counts as shifted swaps at 180 degrees: below it the radial axis on the
        // right gets the depth offset, from 180 on the one on the left.
        if (GetRotationAngle() < 180)
            shift = RadialAxis.ᜪ() == AxisPosition.Right;
        else
            shift = RadialAxis.ᜪ() == AxisPosition.Left;

        if (shift)
        {
            tickMarks.ᜀ(new Fill());
            tickMarks.ᜀ().ᜁ(GetDepthOffset());
        }
        return tickMarks;
    }

    protected override void DrawAxisGridLine(AxisBase axis, PointF start, PointF end, bool vertical, bool isMajor)
    {
        // Major and minor lines take their positions and style from separate lists and labels on
        // the axis.
        DataPoint[] points;
        if (isMajor)
            points = axis.ᜬ().ᜇ();
        else
            points = axis.ᜬ().ᜊ();

        ChartDataLabel gridLine;
        if (isMajor)
            gridLine = axis.lca();
        else
            gridLine = axis.ᜧ();

        for (int i = 0; i < points.Length; i++)
        {
            DataPoint point = points[i];
            // The value goes into both coordinates; only X is kept for vertical lines and only Y
            // for horizontal ones.
            PointF value = ToPlanePoint(point.ᜀ(), point.ᜀ());

            PointF frontStart;
            if (vertical)
                frontStart = new PointF(value.X, start.Y);
            else
                frontStart = new PointF(start.X, value.Y);

            PointF frontEnd;
            if (vertical)
                frontEnd = new PointF(value.X, end.Y);
            else
                frontEnd = new PointF(end.X, value.Y);

            PointF backStart = GetDepthOffset().ᜀ(frontStart);
            PointF backEnd = GetDepthOffset().ᜀ(frontEnd);

            // From 180 degrees on the grid line turns at the front corner instead of the back one, so
            // it follows the visible wall.
            if (axis.ᜋ() && GetRotationAngle() >= 180)
                ᜁ(new PointF[] { backStart, backEnd, frontEnd }, gridLine, isMajor);
            else
                ᜁ(new PointF[] { frontStart, backStart, backEnd }, gridLine, isMajor);
        }
    }

    //主要坐标轴
    protected override void DrawTickMarks()
    {
        // Ticks and labels are skipped for a negative label angle, a missing depth axis, or when
        // its lby() is true.
        if (GetLabelAngle() < 0)
            return;
        if (GetAxisSeries() == null)
            return;
        if (GetAxisSeries().lby())
            return;

        PointF frontDownLeft = ToPlanePoint(AngularAxis.ᜬ().ᜋ(), RadialAxis.ᜬ().ᜄ());
        PointF frontDownRight = ToPlanePoint(AngularAxis.ᜬ().ᜈ(), RadialAxis.ᜬ().ᜄ());

        PointF lineStart;
        PointF lineEnd;

        // Ordering by X gives the left and right ends of the front lower edge, whatever the
        // projection does to the corners.
        if (frontDownLeft.X < frontDownRight.X)
            lineStart = frontDownLeft;//起点
        else
            lineStart = frontDownRight;//起点

        if (frontDownLeft.X > frontDownRight.X)
            lineEnd = frontDownLeft;//结尾
        else
            lineEnd = frontDownRight;//结尾

        PointF tickStart;
        // Below 180 degrees the ticks start at the right end, otherwise at the left, matching the
        // side AddHorizontalDepth widens for labels.
        if (IsRotationBelow180())
            tickStart = lineEnd;
        else
            tickStart = lineStart;

        Fill d = new Fill();
        d.ᜀ(kzp, -kzq);

        // The loop runs count + 1 times, so there is one tick at each category boundary, including
        // both ends.
        for (int i = 0; i <= GetCategoryCount(); i++)
        {
            if (GetAxisSeries().lcb() != TickMark.None)
            {
                float left = tickStart.X;
                float right = tickStart.X;

                TickMark tickMark = GetAxisSeries().lcb();//刻度线方式

                switch (tickMark)
                {
                    case TickMark.Cross://交叉
                        left += RadialAxis.ᜑ();
                        right -= RadialAxis.ᜑ();
                        break;

                    case TickMark.Inside://内刻度
                        // Inside and Outside extend only one way, and the sign flips at 180
                        // degrees so that outside always points away from the plane. Cross extends
                        // both ways by the same length.
                        left += IsRotationBelow180() ? -RadialAxis.ᜑ() : RadialAxis.ᜑ();
                        break;

                    case TickMark.None://无
                        break;

                    case TickMark.Outside://外刻度
                        left += IsRotationBelow180() ? RadialAxis.ᜑ() : -RadialAxis.ᜑ();
                        break;
                }

                ᜀ(new PointF(left, tickStart.Y), new PointF(right, tickStart.Y), RadialAxis.ᜅ());
            }

            PointF indexLast = tickStart;
            // The label for step i sits between the tick just drawn and the next one, so the old
            // position is kept before stepping.
            tickStart = d.ᜀ(tickStart);

            // Only every GetLabelInterval()-th step gets a label; the ticks are still drawn at
            // every step.
            if (i % GetLabelInterval() != 0)
            {
                continue;
            }

            //分类名
            {
                int index = i;
                if (GetAxisSeries().ᜈ().ᜁ() == 0)
                {
                    // The order is reversed here. With 4 entries, i 0 gives index 3, and i 4 gives
                    // -1, which DrawSeriesLabel skips.
                    index = AxisDefinition.ᜏ().Count - (i + 1);
                }
                DrawSeriesLabel(index, indexLast, tickStart);
            }
        }
    }

    protected override void LayoutLabels()
    {
        if (GetAxisSeries() == null)
        {
            return;
        }
        else if (GetAxisSeries().lby())
        {
            return;
        }

        double yMax;
        double yMin;

        // A missing major unit defaults to 1 category, and a missing minor unit to half the major
        // one.
        if (double.IsNaN(GetAxisSeries().ᜊ()))
            yMax = 1;
        else yMax = GetAxisSeries().ᜊ();

        if (double.IsNaN(GetAxisSeries().ᜟ()))
            yMin = yMax / 2;
        else yMin = GetAxisSeries().ᜟ();

        if (GetAxisSeries().ᜧ() != null)
        {
            DrawDepthGridLines(GetAxisSeries().ᜧ(), yMin, false);
        }
        if (GetAxisSeries().lca() != null)
        {
            DrawDepthGridLines(GetAxisSeries().lca(), yMax, true);
        }

        base.LayoutLabels();
    }

    private void DrawDepthGridLines(ChartDataLabel gridLine, double yValue, bool isMajor)
    {
        Fill a = null;

        PointF LeftUp = default(PointF);
        PointF LeftDown = default(PointF);
        PointF RightUp = default(PointF);
        PointF RightDown = default(PointF);

        int count;

        // A null style ends the method without drawing.
        if (gridLine == null)
            return;
        else
        {
            a = new Fill();
            // The step is the per-category depth times yValue, so yValue counts categories between
            // lines.
            a.ᜀ(kzp * (float)yValue, -kzq * (float)yValue);

            LeftDown = ToPlanePoint(AngularAxis.ᜬ().ᜋ(), RadialAxis.ᜬ().ᜄ());
            RightDown = ToPlanePoint(AngularAxis.ᜬ().ᜈ(), RadialAxis.ᜬ().ᜄ());
            LeftUp = ToPlanePoint(AngularAxis.ᜬ().ᜄ(), RadialAxis.ᜬ().ᜋ());
            RightUp = ToPlanePoint(AngularAxis.ᜬ().ᜄ(), RadialAxis.ᜬ().ᜈ());

            // Example: 5 categories with yValue 2 give count 2, so lines are drawn at depths 0, 2
            // and 4. A yValue of 0.5 gives 11 lines, half a category apart.
            count = (int)(GetCategoryCount() / yValue);
            for (int i = 0; i <= count; i++)
            {
                // Each step draws a pair of lines, one along the front lower edge and one along
                // the edge at the other axis's ᜄ() value.
                ᜀ(LeftDown, RightDown, gridLine, isMajor);
                ᜀ(LeftUp, RightUp, gridLine, isMajor);

                LeftDown = a.ᜀ(LeftDown);
                RightDown = a.ᜀ(RightDown);
                LeftUp = a.ᜀ(LeftUp);
                RightUp = a.ᜀ(RightUp);
            }
        }
    }

    protected virtual void UpdateScale()
    {
        float dValue;
        // kyo picks whether kyu() or ᜯ() is the length measured along the depth. It is divided by
        // AxisDefinition.ggo() and passed through AxisMath.ᜀ to get the step length.
        if (!kyo)
            dValue = kyu();
        else
            dValue = ᜯ();
        float yValue = dValue / AxisDefinition.ggo();
        float zValue = AxisMath.ᜀ(AxisDefinition, yValue, GetChartSettings().ᜃ());
        SetRotation(zValue);
    }

    protected void SetRotation(float dValue)
    {
        // The sine of ColorMath.ᜅ of each angle splits the length: the rotation angle sets the
        // horizontal step and the label angle the vertical one.
        kzp = dValue * (float)Math.Sin(ColorMath.ᜅ(GetRotationAngle()));
        kzq = dValue * (float)Math.Sin(ColorMath.ᜅ(GetLabelAngle()));

        // The vertical step is capped and both parts are scaled by the same ratio so the direction
        // stays the same. Example: kzq 40 against a cap of 30 gives s 0.75, so kzq becomes 30 and
        // kzp shrinks by the same factor.
        if (Math.Abs(GetMaxDepthStep()) < Math.Abs(kzq))
        {
            float s = GetMaxDepthStep() / Math.Abs(kzq);
            kzq = kzq * s;
            kzp = kzp * s;
        }
    }

    private void AddHorizontalDepth()
    {
        float offset;
        if (ShowsSeriesLabels())
            offset = GetLabelWidth();
        else
            offset = 0;

        // The label width goes to the right margin below 180 degrees, where labels are drawn to
        // the right of the ticks, and to the left margin otherwise.
        if (IsRotationBelow180())
        {
            kyj += offset;
        }
        else
        {
            kyi += offset;
        }

        if (kzp > 0)
        {
            kyj += kzp * GetCategoryCount();
        }
        else
        {
            // Here kzp is zero or negative, so subtracting adds |kzp| times the count to the left
            // margin.
            kyi -= kzp * GetCategoryCount();
        }
    }

    private void RemoveHorizontalDepth()
    {
        float offset;
        if (ShowsSeriesLabels())
            offset = GetLabelWidth();
        else
            offset = 0;

        // Mirrors AddHorizontalDepth step for step. It gives an exact undo only while kzp and the
        // label width are unchanged.
        if (IsRotationBelow180())
        {
            kyj -= offset;
        }
        else
        {
            kyi -= offset;
        }

        if (kzp > 0)
        {
            kyj -= kzp * GetCategoryCount();
        }
        else
        {
            kyi += kzp * GetCategoryCount();
        }
    }

    private void AddVerticalDepth()
    {
        if (kzq > 0)
        {
            // Rising depth (positive kzq) needs room at the top and falling depth needs room at
            // the bottom.
            kyk += kzq * GetCategoryCount();
        }
        else
        {
            kyl -= kzq * GetCategoryCount();
        }
    }

    private void EnsureMargins()
    {
        kyi = Math.Max(kyi, GetLeftMargin());
        kyj = Math.Max(kyj, GetRightMargin());
        kyk = Math.Max(kyk, GetTopMargin());
        kyl = Math.Max(kyl, GetBottomMargin());
    }

    private LineBox CreateWall(PointF LeftUpFront, PointF LeftUpBack, PointF RightDownBack, PointF RightDownFront, ChartDataLabel o, LayoutOptions o2, bool IsShowOutline)
    {
        LineBox a = null;

        PointF[] pArray = { LeftUpFront, LeftUpBack, RightDownBack, RightDownFront };
        a = LineBox.ᜀ(pArray, true);

        if (IsShowOutline)
        {
            // The outline flag only picks which Canvas2.ᜄ() style is passed. The wall is added to
            // Canvas2.ᜅ() and returned so the caller can change it further.
            AxisMath.ᜀ(a, o, o2, (sprὭ)Canvas2.ᜄ().ᜎ(), 0);
        }
        else
        {
            AxisMath.ᜀ(a, o, o2, (sprὭ)Canvas2.ᜄ().ioz(), 0);
        }

        Canvas2.ᜅ().ᜁ(a);

        return a;
    }

    private void DrawSeriesLabel(int index, PointF lineStart, PointF lineEnd)
    {
        if (!ShowsSeriesLabels())
            return;
        // The index can fall outside the list, either end; such labels are skipped.
        if (index < 0 || index >= AxisDefinition.ᜏ().Count)
            return;

        sprộ te = CreateLabelText((LabelEntry)AxisDefinition.ᜏ()[index]);
        float k;
        // Below 180 degrees the label starts a gap of ᜆ() to the right of the point. Otherwise it
        // is moved left by its own width plus the gap, so its right edge ends before the point.
        if (IsRotationBelow180())
        {
            k = GetAxisSeries().ᜆ();
        }
        else
        {
            k = -(te.ᜂ().Width + GetAxisSeries().ᜆ());
        }

        PointF p2;
        // Stacked layouts anchor the label at the tick itself, others at the midpoint between two
        // ticks.
        if (IsStacked())
            p2 = new PointF(lineStart.X + k, lineStart.Y);
        else
            p2 = new PointF((lineStart.X + lineEnd.X) / 2 + k, (lineStart.Y + lineEnd.Y) / 2);

        // Subtracting half the text height centres the label vertically on the anchor.
        p2.Y -= te.ᜂ().Height / 2;

        te.ᜃ().ᜀ().ᜀ(p2.X, p2.Y);
        Canvas2.ᜅ().ᜁ(te.ᜃ());
    }

    private float GetMaxLabelWidth()
    {
        float max = 0;
        // Each entry's text is built only to measure it. With no entries the result is 0.
        foreach (LabelEntry item in AxisDefinition.ᜏ())
        {
            sprộ te = CreateLabelText(item);
            max = Math.Max(max, te.ᜂ().Width);
        }
        return max;
    }

    private sprộ CreateLabelText(LabelEntry item)
    {
        LabelStyle gf2 = AxisMath.ᜃ(item.ᜇ());
        return sprộ.ᜀ(gf2, GetAxisSeries().lcg(), GetAxisSeries().ᜅ(), Canvas2.ᜄ().ᜑ().ᜁ(), Canvas2.ᜄ().ᜑ().ᜀ(), Canvas2.ᜈ(), Canvas2, (sprὭ)Canvas2.ᜄ().ᜊ(), false);
    }

    #region propertys

    internal float OffsetX()
    {
        return kzp;
    }
    internal float OffsetY()
    {
        return kzq;
    }


    internal AxisBase GetAxisSeries()
    {
        // The depth axis is found by the AxIdZ attribute of this axis definition.
        return ChartDocument.ᜈ().ᜀ((int)AxisDefinition.ᜐ().ᜀ(DmlChartAttrs.AxIdZ));
    }

    private Fill GetDepthOffset()
    {
        if (kzo == null)
        {
            kzo = new Fill();
            // Built on the first call while kzo is null and reused after that, so it keeps the
            // kzp, kzq and category count of that moment.
            kzo.ᜀ(kzp * GetCategoryCount(), -kzq * GetCategoryCount());
        }
        return kzo;
    }

    protected virtual int GetCategoryCount()
    {
        if (GetAxisSeries() != null)
        {
            // With a depth axis this is the entry count and can be 0. Without one it is 1, so the
            // depth still spans one step.
            return AxisDefinition.ᜏ().Count;

        }
        else
        {
            return 1;
        }

    }


    protected virtual bool IsStacked()
    {
        return false;
    }



    protected virtual int GetLabelAngle()
    {
        return GetChartSettings().ᜄ();
    }

    protected virtual int GetRotationAngle()
    {
        return GetChartSettings().ᜁ();
    }

    protected ChartSettings GetChartSettings()
    {
        return ChartDocument.ᜄ();
    }

    private float GetMaxDepthStep()
    {
        // Example: kyu() of 200 and 5 categories give (200 * 3 / 4) / 5 = 30 as the largest
        // vertical step.
        return (kyu() * 3 / 4) / GetCategoryCount();
    }

    private float GetLeftMargin()
    {
        // When kzp is 0, both the left and right depth margins are 0. Otherwise the side away from
        // the depth falls back to ᜰ().
        if (kzp <= 0)
        {
            return Math.Abs(kzp * GetCategoryCount());
        }
        else
        {
            return ᜰ();
        }
    }

    private float GetRightMargin()
    {
        if (kzp >= 0)
        {
            return Math.Abs(kzp * GetCategoryCount());
        }
        else
        {
            return ᜰ();
        }
    }

    private float GetTopMargin()
    {
        // The same rule applies vertically, with kyv() as the fallback.
        if (kzq >= 0)
        {
            return Math.Abs(kzq * GetCategoryCount());
        }
        else
        {
            return kyv();
        }
    }

    private float GetBottomMargin()
    {
        if (kzq <= 0)
        {
            return Math.Abs(kzq * GetCategoryCount());
        }
        else
        {
            return kyv();
        }
    }

    #endregion


    #region


    private AxisLayout GetFloor()
    {
        return ChartDocument.ᜌ();
    }

    private AxisLayout GetBackWall()
    {
        return ChartDocument.ᜇ();
    }

    private AxisLayout GetSideWall()
    {
        return ChartDocument.ᜆ();
    }

    private bool IsRotationBelow180()
    {
        return GetRotationAngle() < 180;
    }

    private float GetLabelWidth()
    {
        // The widest label width is measured once, and kzs marks it as done so later margin passes
        // reuse kzr.
        switch (kzs)
        {
            case false:
                kzr = GetMaxLabelWidth();
                kzs = true;
                break;

        }
        return kzr;
    }

    private bool ShowsSeriesLabels()
    {
        if (GetAxisSeries() == null)
        {
            return false;
        }

        // Labels are hidden when the axis's ᜀ() is true, the label angle is negative, or lby() is
        // true.
        if (GetAxisSeries().ᜀ())
        {
            return false;
        }

        if (GetLabelAngle() < 0/*绕X*/)
        {
            return false;
        }


        if (GetAxisSeries().lby() == true)
        {
            return false;
        }
        return true;

    }


    private int GetLabelInterval()
    {
        // The interval depends on the vertical depth step kzq and the axis's lcg() value.
        return AxisMath.ᜀ(kzq, GetAxisSeries().lcg(), Canvas2);
    }

    #endregion
}
