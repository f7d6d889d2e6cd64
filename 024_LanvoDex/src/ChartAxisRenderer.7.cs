/*
 * Draws a pseudo-3D chart by shifting 2D axis points along a per-category depth vector (depthX,
 * depthY) that SetDepth derives from the two rotation angles. Walls, floor, grid lines, tick marks
 * and depth labels are all built from ComputeAxisPoint corners moved by GetDepthTransform, a
 * translation across every category, or by one category step. The layout overrides reserve margin
 * room for the depth before and after scaling. depthX and depthY are shared by every drawing
 * method. The depth transform and the widest label width are both cached on first use, so depth
 * should be set before anything asks for the transform.
 */
using System;

internal partial class ChartAxisRenderer : AxisRendererBase
{
    internal ChartAxisRenderer(ChartHost host, IExtendedSource source, LayoutInfo layout, System.Drawing.RectangleF bounds, bool horizontal) : base(host, source, layout, bounds, horizontal)
    {
        // ApplyMinimumMargins then raises each of the four margins to at least the space the depth
        // extent needs on that side.
        GetOptions().aakn();
        ApplyMinimumMargins();
    }


    public override void ArrangeDataLabels()
    {
        System.Drawing.PointF a;
        System.Drawing.PointF b;
        System.Drawing.PointF c;
        System.Drawing.PointF d;
        System.Drawing.PointF e;
        System.Drawing.PointF f;
        System.Drawing.PointF g;
        System.Drawing.PointF h;
        
        // These are the four corners of the front plot rectangle, taken from the rem/rel pairs of
        // uez and ufa. Points e to h below are the same corners pushed back across the full depth.
        a = ComputeAxisPoint(uez.uld().rem(), ufa.uld().rem());
        b = ComputeAxisPoint(uez.uld().rel(), ufa.uld().rem());
        c = ComputeAxisPoint(uez.uld().rem(), ufa.uld().rel());
        d = ComputeAxisPoint(uez.uld().rel(), ufa.uld().rel());
        
        e = GetDepthTransform().akvc(a);
        f = GetDepthTransform().akvc(b);
        g = GetDepthTransform().akvc(c);
        h = GetDepthTransform().akvc(d);
        
        System.Drawing.PointF m = new System.Drawing.PointF();
        System.Drawing.PointF n = new System.Drawing.PointF();
        System.Drawing.PointF o = new System.Drawing.PointF();
        System.Drawing.PointF p = new System.Drawing.PointF();
        
        if (GetBackWall() != null)
        {
            // The back wall is the shifted rectangle. The side wall joins the front edge at uez
            // rem (a, c) to its shifted copy (g, e).
            AttributeKey lineDataPointAndMemberSieries = this.CreateQuad(e, f, h, g, GetBackWall().akre(), GetBackWall().akrd(), true);
            // Each face passes its own value (100, 50 or 75) to ShapeUtil.aokv with its ilu
            // result, so the back wall, side wall and floor end up styled differently.
            lineDataPointAndMemberSieries.ilt(ShapeUtil.aokv(lineDataPointAndMemberSieries.ilu(), 100f));
        }
        if (GetSideWall() != null)
        {
            AttributeKey lineDataPointAndMemberSieries2 = this.CreateQuad(a, c, g, e, GetSideWall().akre(), GetSideWall().akrd(), true);
            lineDataPointAndMemberSieries2.ilt(ShapeUtil.aokv(lineDataPointAndMemberSieries2.ilu(), 50f));
        }
        // The floor's front edge lies at the rep value of whichever axis ufb selects. It spans the
        // full rem..rel range of the other axis, and o and p are its back edge.
        if (ufb)
        {
            m = this.ComputeAxisPoint(uez.uld().rem(), ufa.uld().rep());
        }
        else
        {
            m = this.ComputeAxisPoint(uez.uld().rep(), ufa.uld().rem());
        }
        if (ufb)
        {
            n = this.ComputeAxisPoint(uez.uld().rel(), ufa.uld().rep());
        }
        else
        {
            n = this.ComputeAxisPoint(uez.uld().rep(), ufa.uld().rel());
        }
        
        o = GetDepthTransform().akvc(m);
        p = GetDepthTransform().akvc(n);
        if (GetFloor() != null)
        {
            AttributeKey lineDataPointAndMemberSieries3 = this.CreateQuad(m, n, p, o, GetFloor().akre(), GetFloor().akrd(), true);
            lineDataPointAndMemberSieries3.ilt(ShapeUtil.aokv(lineDataPointAndMemberSieries3.ilu(), 75f));
        }
    }


    /// <summary>
    /// Grows the plot rectangle by the whole depth extent on the side the depth points to. For
    /// example, depthX -5 with 4 categories and uev 50 gives left 30 and a width of ufi() + 20. A
    /// positive depthY moves top up by depthY times the count.
    /// </summary>
    public override System.Drawing.RectangleF GetBounds()
    {
        System.Drawing.RectangleF drawRc;
        var left = depthX < 0 ? uev + depthX * GetCategoryCount() : uev;
        var top = depthY > 0 ? uex - depthY * GetCategoryCount() : uex;
        var width = ufi() + Math.Abs(depthX) * GetCategoryCount();
        var height = ufj() + Math.Abs(depthY) * GetCategoryCount();
        drawRc = new System.Drawing.RectangleF(left, top, width, height);
        return drawRc;
    }


    internal ImageSource2 GetSeriesTransform(int seriesIndex, int gapDepth)
    {
        // gapDepth / 100f keeps the fraction, so gapDepth 150 gives a divisor of 2.5. With depthX 10
        // and series 2, tx = 10 / 2.5 * 0.75 + 20 = 23.
        float tx = depthX / (1 + gapDepth / 100f) * (gapDepth / 200f) + depthX * seriesIndex;
        float ty = depthY / (1 + gapDepth / 100f) * (gapDepth / 200f) + depthY * seriesIndex;
        ImageSource2 matrix = new ImageSource2();
        matrix.akvc(tx, -ty);
        return matrix;
    }


    /// <summary>
    /// For example, depthX 10 and gapDepth 150 give tx 4. ty is negated because screen Y grows
    /// downward.
    /// </summary>
    internal ImageSource2 GetGapTransform(int gapDepth)
    {
        // Same divisor as the series transform, so the offset is the full per-category depth only at
        // gapDepth 0.
        float tx = depthX / (1 + gapDepth / 100f);
        float ty = depthY / (1 + gapDepth / 100f);
        ImageSource2 matrix = new ImageSource2();
        matrix.akvc(tx, -ty);
        return matrix;
    }


    /// <summary>
    /// The depth margins are added after scaling because their size depends on the depthX that
    /// ComputeScale sets.
    /// </summary>
    protected override void ReserveLabelSpace()
    {
        base.ReserveLabelSpace();
        ComputeScale();
        AddDepthMargins();
    }


    protected override void ReserveTitleSpace()
    {
        // The old margins must be taken off before ComputeScale changes depthX. Otherwise the
        // amount removed would not match the amount AddDepthMargins added earlier.
        base.ReserveTitleSpace();
        RemoveDepthMargins();
        ComputeScale();
        AddDepthMargins();
        AddVerticalDepthMargin();
    }


    protected override ShapeNode BuildTickMarks()
    {
        // When the X rotation is negative and uez sits at the bottom, ill is called on the tick
        // marks. Axes at the top are moved to the back plane by the full depth transform.
        ShapeNode axis = base.BuildTickMarks();
        if (GetRotationX() < 0 && uez.ukc() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Bottom)
        {
            axis.ill();
        }
        if (uez.ukc() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top)
        {
            axis.Fill(new ImageSource2());
            axis.Fill().akve(GetDepthTransform());
        }
        return axis;
    }


    protected override ShapeNode BuildValueTickMarks()
    {
        ShapeNode axis = base.BuildValueTickMarks();
        bool shiftToBack;
        // Which value axis moves to the back flips with the Y rotation: Right below 180 degrees,
        // Left from 180 up.
        if (GetRotationY() >= 180)
        {
            shiftToBack = ufa.ukc() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left;
        }
        else
        {
            shiftToBack = ufa.ukc() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Right;
        }
        if (shiftToBack)
        {
            axis.Fill(new ImageSource2());
            axis.Fill().akve(GetDepthTransform());
        }
        return axis;
    }


    protected override void DrawGridSegments(Axis axis, System.Drawing.PointF lineStart, System.Drawing.PointF lineEnd, bool alongX, bool major)
    {
        AxisLine lineStyle;
        if (major)
        {
            lineStyle = axis.ukn();
        }
        else
        {
            lineStyle = axis.ukq();
        }

        AxisLabel[] dataPointAndMemberSieries;
        if (major)
        {
            dataPointAndMemberSieries = axis.uld().rei();
        }
        else
        {
            dataPointAndMemberSieries = axis.uld().rej();
        }

        // For each label, ComputeAxisPoint supplies only the coordinate across the line direction.
        // The line ends come from lineStart and lineEnd.
        for (int i = 0; i < dataPointAndMemberSieries.Length; i++)
        {
            AxisLabel lineDataPointAndMemberSieries = dataPointAndMemberSieries[i];
            System.Drawing.PointF dataPoint = ComputeAxisPoint(lineDataPointAndMemberSieries.wfb(), lineDataPointAndMemberSieries.wfb());
            System.Drawing.PointF start;
            System.Drawing.PointF end;
            if (alongX)
            {
                start = new System.Drawing.PointF(dataPoint.X, lineStart.Y);
                end = new System.Drawing.PointF(dataPoint.X, lineEnd.Y);
            }
            else
            {
                start = new System.Drawing.PointF(lineStart.X, dataPoint.Y);
                end = new System.Drawing.PointF(lineEnd.X, dataPoint.Y);
            }

            var point3 = GetDepthTransform().akvc(start);
            var point4 = GetDepthTransform().akvc(end);
            // The default path runs front start, back start, back end: a short stub into depth,
            // then along the back wall. When ulf is set and the Y rotation is 180 or more, the
            // path goes back start, back end, front end instead.
            if (axis.ulf() && GetRotationY() >= 180)
            {
                __n4e07408562bedb8b60ce05c1(new[]
                {
                    point3,
                    point4,
                    end
                }, lineStyle, major);
            }
            else
            {
                __n4e07408562bedb8b60ce05c1(new[]
                {
                    start,
                    point3,
                    point4
                }, lineStyle, major);
            }
        }
    }


    protected override void DrawTickMarks()
    {
        // Nothing is drawn for a negative X rotation, a missing depth axis, or a depth axis whose
        // ukj is true.
        if (GetRotationX() < 0)
        {
            return;
        }

        if (GetDepthAxis() == null)
        {
            return;
        }

        if (GetDepthAxis().ukj())
        {
            return;
        }

        System.Drawing.PointF a = ComputeAxisPoint(uez.uld().rem(), ufa.uld().rep());
        System.Drawing.PointF point = ComputeAxisPoint(uez.uld().rel(), ufa.uld().rep());
        System.Drawing.PointF c;
        // c and d are the left-most and right-most of the two floor-edge points. The ticks start
        // from the right one below 180 degrees of Y rotation and from the left one otherwise.
        if (a.X < point.X)
        {
            c = a;
        }
        else
        {
            c = point;
        }

        System.Drawing.PointF d;
        if (a.X > point.X)
        {
            d = a;
        }
        else
        {
            d = point;
        }

        System.Drawing.PointF e;
        if (IsRotationYUnder180())
        {
            e = d;
        }
        else
        {
            e = c;
        }

        var matrix = new ImageSource2();
        matrix.akvc(depthX, -depthY);
        int num3 = 0;
        // The loop is inclusive, so count + 1 ticks are drawn, one at each category boundary. Each
        // pass moves e by one category's depth.
        while (num3 <= GetCategoryCount())
        {
            // Inside and Outside extend the tick by ulq in opposite directions, and those
            // directions swap with the Y rotation. Cross extends it both ways. Any other non-None
            // value leaves both ends at e.X.
            if (GetDepthAxis().ukp() != LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.None)
            {
                float num4 = e.X;
                float x = e.X;
                switch (GetDepthAxis().ukp())
                {
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Inside:
                        num4 += IsRotationYUnder180() ? -ufa.ulq() : ufa.ulq();
                        break;
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Outside:
                        num4 += IsRotationYUnder180() ? ufa.ulq() : -ufa.ulq();
                        break;
                    case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.TickMark.Cross:
                        num4 += ufa.ulq();
                        x -= ufa.ulq();
                        break;
                }

                __nd4735e3a265e16eee03f5971(new System.Drawing.PointF(num4, e.Y), new System.Drawing.PointF(x, e.Y),
                    ufa.ukw());
            }

            System.Drawing.PointF pointF4 = e;
            e = matrix.akvc(e);
            // GetLabelInterval is used as a divisor here, so it must not be zero. The label sits
            // between the boundary before the step (pointF4) and the boundary after it.
            if (num3 % GetLabelInterval() == 0)
            {
                int num5;
                // When ahby is 0, labels run in reverse. With 4 categories, pass 0 gets index 3,
                // and the final pass gets -1, which DrawDepthLabel rejects.
                if (GetDepthAxis().uky().ahby() == 0)
                {
                    num5 = ufo.irx().Count - (num3 + 1);
                }
                else
                {
                    num5 = num3;
                }

                int index = num5;
                DrawDepthLabel(index, pointF4, e);
            }

            num3++;
        }
    }


    protected override void __nd59eced1ded07f84c145592f()
    {
        if (GetDepthAxis() == null)
        {
            return;
        }

        if (GetDepthAxis().ukj())
        {
            return;
        }

        double num;
        // A NaN major step falls back to one category, and a NaN minor step to half the major
        // step. Minor lines are drawn before major ones so that the major lines end up on top.
        if (double.IsNaN(GetDepthAxis().ukt()))
        {
            num = 1.0;
        }
        else
        {
            num = GetDepthAxis().ukt();
        }

        double num2;
        if (double.IsNaN(GetDepthAxis().uku()))
        {
            num2 = num / 2.0;
        }
        else
        {
            num2 = GetDepthAxis().uku();
        }

        if (GetDepthAxis().ukq() != null)
        {
            DrawDepthGridLines(GetDepthAxis().ukq(), num2, false);
        }

        if (GetDepthAxis().ukn() != null)
        {
            DrawDepthGridLines(GetDepthAxis().ukn(), num, true);
        }

        base.__nd59eced1ded07f84c145592f();
    }


    /// <summary>
    /// Each pass draws two lines at the current depth: one across the uez range at the ufa rep
    /// value, and one across the ufa range at the uez rep value. Both are then shifted by step
    /// categories.
    /// </summary>
    private void DrawDepthGridLines(AxisLine line, double step, bool major)
    {
        if (line == null)
        {
            return;
        }

        ImageSource2 matrix = new ImageSource2();
        matrix.akvc(depthX * (float)step, -depthY * (float)step);
        System.Drawing.PointF pointF = ComputeAxisPoint(uez.uld().rem(), ufa.uld().rep());
        System.Drawing.PointF pointF2 = ComputeAxisPoint(uez.uld().rel(), ufa.uld().rep());
        System.Drawing.PointF point = ComputeAxisPoint(uez.uld().rep(), ufa.uld().rem());
        System.Drawing.PointF pointF3 = ComputeAxisPoint(uez.uld().rep(), ufa.uld().rel());
        // The inclusive loop draws num + 1 pairs. For example, 4 categories with step 0.5 give num
        // 8 and 9 pairs, the last one at the back plane.
        int num = (int)(GetCategoryCount() / step);
        int i = 0;
        while (i <= num)
        {
            __nd4735e3a265e16eee03f5971(pointF, pointF2, line, major);
            __nd4735e3a265e16eee03f5971(point, pointF3, line, major);
            pointF = matrix.akvc(pointF);
            pointF2 = matrix.akvc(pointF2);
            point = matrix.akvc(point);
            pointF3 = matrix.akvc(pointF3);
            i++;
        }
    }


    /// <summary>
    /// The usable length is ufi() when ufb is set and ufj() otherwise. It is divided by ufo.isd(),
    /// and ChartMath.aimh turns that rate into the depth passed to SetDepth.
    /// </summary>
    protected virtual void ComputeScale()
    {
        float ns = 0;
        if (ufb)
        {
            ns = ufi();
        }
        else
        {
            ns = ufj();
        }

        var rate = ns / ufo.isd();
        var y2 = ChartMath.aimh(ufo, rate, GetOptions().aakj());
        SetDepth(y2);
    }


    /// <summary>
    /// The horizontal and vertical depth come from the sine of the Y and X rotation angles. This is
    /// also why their signs flip with the rotation direction.
    /// </summary>
    protected void SetDepth(float depth)
    {
        depthX = depth * (float)Math.Sin(MathUtil.ajes(GetRotationY()));
        depthY = depth * (float)Math.Sin(MathUtil.ajes(GetRotationX()));
        // The depth is clamped to GetMaxDepthHeight, with both components scaled by the same ratio
        // so the direction is kept. For example, a max of 6 and depthY -8 give a ratio of 0.75, so
        // depthY becomes -6.
        if (Math.Abs(GetMaxDepthHeight()) < Math.Abs(depthY))
        {
            var yxrate = GetMaxDepthHeight() / Math.Abs(depthY);
            depthY *= yxrate;
            depthX *= yxrate;
        }
    }


    /// <summary>
    /// The label column goes on the right below 180 degrees of Y rotation and on the left
    /// otherwise. The depth extent goes on the side depthX points to. For example, depthX -3 with 5
    /// categories raises uev by 15.
    /// </summary>
    private void AddDepthMargins()
    {
        float num = 0f;
        if (ShowDepthLabels())
        {
            num = GetMaxLabelWidth();
        }
        if (IsRotationYUnder180())
        {
            uew = uew + num;
        }
        else
        {
            uev = uev + num;
        }
        if (depthX > 0f)
        {
            uew += depthX * GetCategoryCount();
        }
        else
        {
            uev -= depthX * GetCategoryCount();
        }
    }


    /// <summary>
    /// This exactly mirrors AddDepthMargins. It relies on the same depthX and the cached label
    /// width, so neither may change between the two calls.
    /// </summary>
    private void RemoveDepthMargins()
    {
        float num = 0f;
        if (ShowDepthLabels())
        {
            num = GetMaxLabelWidth();
        }
        if (IsRotationYUnder180())
        {
            uew = uew - num;
        }
        else
        {
            uev = uev - num;
        }
        if (depthX > 0f)
        {
            uew -= depthX * GetCategoryCount();
        }
        else
        {
            uev += depthX * GetCategoryCount();
        }
    }


    /// <summary>
    /// A positive depthY recedes upward, so it takes top margin. A negative one takes bottom
    /// margin. Unlike the horizontal margins, nothing shown here removes this margin again.
    /// </summary>
    private void AddVerticalDepthMargin()
    {
        if (depthY > 0f)
        {
            uex = uex + depthY * GetCategoryCount();
        }
        else
        {
            uey = uey - depthY * GetCategoryCount();
        }
    }


    private void ApplyMinimumMargins()
    {
        uev = Math.Max(uev, GetMinLeftMargin());
        uew = Math.Max(uew, GetMinRightMargin());
        uex = Math.Max(uex, GetMinTopMargin());
        uey = Math.Max(uey, GetMinBottomMargin());
    }


    /// <summary>
    /// All shown callers pass useWallStyle true, so ojo supplies the style. The finished polygon is
    /// added to ufc.agzl() through ilk and also returned, so callers can adjust it afterwards.
    /// </summary>
    private AttributeKey CreateQuad(System.Drawing.PointF p1, System.Drawing.PointF p2, System.Drawing.PointF p3, System.Drawing.PointF p4, AxisLine line, LabelStyle style, bool useWallStyle)
    {
        var l1 = AttributeKey.ilt(new[]
        {
            p1,
            p2,
            p3,
            p4
        }, true);
        if (!useWallStyle)
        {
            ChartMath.aimh(l1, line, style, ufc.agzm().ojz(), 0);
        }
        else
        {
            ChartMath.aimh(l1, line, style, ufc.agzm().ojo(), 0);
        }

        ufc.agzl().ilk(l1);
        return l1;
    }


    private void DrawDepthLabel(int index, System.Drawing.PointF start, System.Drawing.PointF end)
    {
        if (!ShowDepthLabels())
        {
            return;
        }

        // Out-of-range indices are skipped, including the -1 that the reversed ordering yields on
        // the last tick.
        if (index < 0 || index >= ufo.irx().Count)
        {
            return;
        }

        LabelItem valText = this.CreateLabel((DataPoint)ufo.irx()[index]);
        float num;
        // Below 180 degrees the label starts ulr to the right of the anchor. Otherwise it is moved
        // left by its own width plus ulr, so its right edge ends ulr before the anchor.
        if (IsRotationYUnder180())
        {
            num = GetDepthAxis().ulr();
        }
        else
        {
            System.Drawing.RectangleF imageBounds = valText.amvk();
            num = -(imageBounds.Width + GetDepthAxis().ulr());
        }

        System.Drawing.PointF pointF;
        // By default the anchor is the midpoint of the category band. The vertical shift of half
        // the label height centres the text on that anchor.
        if (AlignLabelsToStart())
        {
            pointF = new System.Drawing.PointF(start.X + num, start.Y);
        }
        else
        {
            pointF = new System.Drawing.PointF((start.X + end.X) / 2f + num, (start.Y + end.Y) / 2f);
        }

        valText.amvj().Fill().akvc(pointF.X, pointF.Y - valText.amvk().Height / 2f);
        ufc.agzl().ilk(valText.amvj());
    }


    /// <summary>
    /// Builds every category label once to find the widest. It returns 0 when there are no
    /// categories.
    /// </summary>
    private float MeasureMaxLabelWidth()
    {
        float num = 0;
        foreach (DataPoint dataVal in ufo.irx())
        {
            LabelItem valText = this.CreateLabel(dataVal);
            num = Math.Max(num, valText.amvk().Width);
        }

        return num;
    }


    private LabelItem CreateLabel(DataPoint dataPoint)
    {
        FontInfo textProp = ChartMath.aimn(dataPoint.aqbi());
        var text = LabelItem.amvh(textProp, GetDepthAxis().ulb(), GetDepthAxis().ukw(), ufc.agzm().oje().oib(), ufc.agzm().oje().oie(),
            ufc.agzs(), ufc, ufc.agzm().oji(), false);
        return text;
    }


    internal float GetDepthX()
    {
        return depthX;
    }


    internal float GetDepthY()
    {
        return depthY;
    }


    /// <summary>
    /// The depth axis is looked up by the chart's AxIdZ attribute on each call. It is null when no
    /// axis matches, and many methods check for that.
    /// </summary>
    internal Axis GetDepthAxis()
    {
        return ufp.ahar().aqbr((int)ufo.isb().amwa(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.AxIdZ));
    }

    /// <summary>
    /// The transform is built on first use from the depth values at that moment and then kept. It
    /// translates by the full depth of all categories.
    /// </summary>
    private ImageSource2 GetDepthTransform()
    {
        if (ImageSource2.akve(depthTransform, null))
        {
            depthTransform = new ImageSource2();
            depthTransform.akvc(depthX * GetCategoryCount(), -depthY * GetCategoryCount());
        }

        return depthTransform;
    }


    /// <summary>
    /// Without a depth axis, one category is assumed, so the depth margins and transform cover a
    /// single step.
    /// </summary>
    protected virtual int GetCategoryCount()
    {
        if (GetDepthAxis() != null)
        {
            return ufo.irx().Count;
        }

        return 1;
    }


    protected virtual bool AlignLabelsToStart()
    {
        return false;
    }


    protected virtual int GetRotationX()
    {
        return GetOptions().aakl();
    }


    protected virtual int GetRotationY()
    {
        return GetOptions().aako();
    }


    protected ChartOptions GetOptions()
    {
        return ufp.ahas();
    }


    /// <summary>
    /// This caps the total vertical depth at three quarters of ufj(). For example, ufj() 160 with 4
    /// categories allows 30 per category.
    /// </summary>
    private float GetMaxDepthHeight()
    {
        return ufj() * 3f / 4f / GetCategoryCount();
    }


    /// <summary>
    /// When the depth points left or is zero, the left margin must hold the whole horizontal
    /// extent. Otherwise ufl() is the minimum.
    /// </summary>
    private float GetMinLeftMargin()
    {
        float l1 = 0;
        if (depthX <= 0)
        {
            l1 = Math.Abs(depthX * GetCategoryCount());
        }
        else
        {
            l1 = ufl();
        }

        return l1;
    }


    private float GetMinRightMargin()
    {
        float l1 = 0;
        if (depthX >= 0)
        {
            l1 = Math.Abs(depthX * GetCategoryCount());
        }
        else
        {
            l1 = ufl();
        }

        return l1;
    }


    /// <summary>
    /// A depthY of zero or more needs the full vertical extent at the top. A negative depthY falls
    /// back to ufk().
    /// </summary>
    private float GetMinTopMargin()
    {
        if (!(depthY < 0))
        {
            return Math.Abs(depthY * GetCategoryCount());
        }

        return ufk();
    }


    private float GetMinBottomMargin()
    {
        if (!(depthY > 0))
        {
            return Math.Abs(depthY * GetCategoryCount());
        }

        return ufk();
    }


    private LabelFormat GetFloor()
    {
        return ufp.ahao();
    }


    private LabelFormat GetBackWall()
    {
        return ufp.ahan();
    }


    private LabelFormat GetSideWall()
    {
        return ufp.ahap();
    }


    private bool IsRotationYUnder180()
    {
        return GetRotationY() < 180;
    }


    private float GetMaxLabelWidth()
    {
        if (!maxLabelWidthMeasured)
        {
            maxLabelWidth = MeasureMaxLabelWidth();
            maxLabelWidthMeasured = true;
        }

        return maxLabelWidth;
    }


    /// <summary>
    /// Labels are hidden for a negative X rotation, when there is no depth axis, or when ujz or ukj
    /// of the depth axis is true.
    /// </summary>
    private bool ShowDepthLabels()
    {
        if (GetRotationX() < 0)
        {
            return false;
        }

        if (GetDepthAxis() == null)
        {
            return false;
        }

        if (GetDepthAxis().ujz())
        {
            return false;
        }

        return !GetDepthAxis().ukj();
    }


    private int GetLabelInterval()
    {
        // The interval is derived from depthY and the depth axis's ulb, which is the same value
        // CreateLabel passes into each label.
        return ChartMath.aimh(depthY, GetDepthAxis().ulb(), ufc);
    }
}
