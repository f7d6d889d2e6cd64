/*
 * Maps chart values to page coordinates on a flat two-axis plane, lays out the margins around the
 * plot area, and draws axis lines, ticks, grid lines and axis labels. LayoutChart works out the
 * margins from label sizes and then shrinks them where an axis crosses inside the plot. MapPoint
 * turns two values into a page point using those margins. The drawing overrides, TransformPoint
 * and DrawDataLabel all place their output through MapPoint. The widest and tallest label sizes of
 * the two axes are measured once and cached in two fields.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Uses usp for the X direction and usw for the Y direction throughout, and adds page offsets ute
/// and uth in MapPoint.
/// </summary>
internal class CartesianChartRenderer : ChartRendererBase
{
    /// <summary>
    /// Largest width and height of the usp labels, cached by CategoryLabelSize; SizeF.Empty means
    /// not yet measured.
    /// </summary>
    private SizeF cachedPrimarySize;
    /// <summary>
    /// Largest width and height of the usw labels, cached by ValueLabelSize in the same way.
    /// </summary>
    private SizeF cachedSecondarySize;

    #region Constructors

    internal CartesianChartRenderer(Axis chart, Axis nAxisY, 
        RenderContext render, RectangleF bound, bool zChart) : base(chart, nAxisY, render, bound)
    {
        // Both caches start empty, so the first size request measures the labels.
        cachedPrimarySize = SizeF.Empty;
        cachedSecondarySize = SizeF.Empty;
        utl(zChart);
    }

    #endregion

    #region Properties

    public override DmlChartPlaneType PlaneType()
    {
        return DmlChartPlaneType.Cartesian;
    }

    private float VerticalUnitLength()
    {
        // Page length of one value unit along Y; for example, 200 divided by a range of 50 gives 4
        // per unit.
        return utj()/usw.lwp();
    }

    private float HorizontalUnitLength()
    {
        return uti()/usp.lwp();
    }

    private float VerticalCrossDistance()
    {
        // Distance from the crossing value lws() to the end that lww() selects, as a positive
        // number. For example, with lwr 0, lwq 100, lws 25 and lww false, the result is 25.
        float val;
        if (usw.lww())
        {
            val = usw.lwq() - usw.lws();
        }
        else
        {
            val = usw.lws() - usw.lwr();
        }
        return Math.Abs(val);
    }

    private float VerticalRemainingDistance()
    {
        // What is left of the range past the crossing; with lwp 100 and a cross distance of 25,
        // the result is 75.
        return usw.lwp() - VerticalCrossDistance();
    }

    private float HorizontalCrossDistance()
    {
        float val;
        if (usp.lww())
        {
            val = usp.lwq() - usp.lws();
        }
        else
        {
            val = usp.lws() - usp.lwr();
        }
        return Math.Abs(val);
    }

    private float HorizontalRemainingDistance()
    {
        return usp.lwp() - HorizontalCrossDistance();
    }

    private bool CategoryLabelsRotated()
    {
        // Labels rotate when the widest label does not fit in the space between two shown labels.
        // For example, a step of 30 and a skip of 2 leave 60, so a label 70 wide rotates.
        return CategoryLabelWidth()>HorizontalStep()*HorizontalLabelSkip();
    }

    /// <summary>
    /// Основной ordinate axis labels 
    /// </summary>
    private float VerticalLabelWidth()
    {
        return ValueLabelSize().Width;
    }

    /// <summary>
    /// Основной category axis labels
    /// </summary>
    private float CategoryLabelWidth()
    {
        return CategoryLabelSize().Width;
    }

    /// <summary>
    /// Основной category axis labels
    /// </summary>
    private float CategoryLabelHeight()
    {
        if (!CategoryLabelsRotated())
        {
            return CategoryLabelSize().Height;
        }
        // A rotated label takes up the height of its 45-degree projection, not its plain height.
        return RotatedHeight(CategoryLabelSize());
    }

    private float VerticalStep()
    {
        // Spacing between adjacent usw entries; n entries span n-1 gaps.
        return utj()/(usw.lwn().Length - 1);
    }

    private int VerticalLabelSkip()
    {
        // How many entries pass between shown labels; the tick loops label index i when i modulo
        // this value is 0.
        return AxisMath.wcz(VerticalStep(), usw.lwi(), usr);
    }    

    private float HorizontalStep()
    {
        return uti()/(usp.lwn().Length - 1);
    }

    private int HorizontalLabelSkip()
    {
        return AxisMath.wcz(HorizontalStep(), usp.lwi(), usr);
    }

    private float HorizontalHalfStep()
    {
        // Half a step is added only when lwm() is true, so points sit between ticks instead of on
        // them.
        if (!usp.lwm())
        {
            return 0;
        }
        return HorizontalStep()/2;
    }

    private float VerticalHalfStep()
    {
        if (!usw.lwm())
        {
            return 0;
        }
        return VerticalStep()/2;
    }

    private SizeF CategoryLabelSize()
    {       
        // IsEmpty holds only when both width and height are zero, so a measured 0 by 0 size is
        // measured again on the next call.
        if (cachedPrimarySize.IsEmpty)
        {
            cachedPrimarySize = MeasureLabels(usp.lwn(), usp);
        }
        return cachedPrimarySize;
    }

    private SizeF ValueLabelSize()
    {
        if (cachedSecondarySize.IsEmpty)
        {
            cachedSecondarySize = MeasureLabels(usw.lwn(), usw);
        }
        return cachedSecondarySize;
    }

    #endregion

    #region Members

    public override PointF Origin()
    {
        return MapPoint(usp.lws(), usw.lws());
    }

    public override PointF TransformPoint(float x, float y)
    {
        // When usx is set, the two inputs swap, so x is placed along usw and y along usp.
        float val1 = usx ? x : y;
        float val2 = usx ? y : x;
        PointF a = MapPoint(val1, val2);
        // The half-step shift moves X right and Y up on the page, because page Y grows downward.
        return new PointF(
            a.X + HorizontalHalfStep(),a.Y - VerticalHalfStep());
    }

    private PointF MapPoint(float x, float y)
    {
        // Values are made relative to each axis minimum lwr() before scaling.
        x = x - usp.lwr();
        y = y - usw.lwr();

        float px;
        float py;

        if (usp.lww())
        {
            // When lww() is true the X direction runs from the right edge, for example uti() 300
            // minus 40 gives 260.
            px = uti() - x*HorizontalUnitLength();
        }
        else
        {
            px = x * HorizontalUnitLength();
        }

        if (usw.lww())
        {
            py = y*VerticalUnitLength();
        }
        else
        {
            // Page Y grows downward, so a normal Y axis subtracts from utj(). When lww() is true,
            // values grow downward from the top instead.
            py = utj() - y*VerticalUnitLength();
        }

        // Only ute and uth are added; the other two margins shape the plot size, not the origin.
        px = px + ute;
        py = py + uth;
        return new PointF(px, py);
    }

    protected override void DrawHorizontalAxes()
    {
        // The two points span the full Y range at the X crossing value; grid lines for usp run
        // between their Y values.
        PointF min = MapPoint(usp.lws(), usw.lwr());
        PointF max = MapPoint(usp.lws(), usw.lwq());
        if (usp.lvv() != null)
        {
            // The minor pass runs first, so major lines are drawn over it.
            DrawGridLines(usp, min, max, true, false);
        }
        if (usp.lvt() != null)
        {
            DrawGridLines(usp, min, max, true, true);
        }
    }

    protected override void DrawVerticalAxes()
    {
        PointF min = MapPoint(usp.lwr(), usw.lws());
        PointF max = MapPoint(usp.lwq(), usw.lws());
        if (usw.lvv() != null)
        {
            DrawGridLines(usw, min, max, false, false);
        }
        if (usw.lvt() != null)
        {
            DrawGridLines(usw, min, max, false, true);
        }
    }

    private void DrawGridLines(Axis axis, PointF min, PointF max, bool horizontal, 
        bool major)
    {
        ChartPointGroup[] fields = major ? axis.lwn() : axis.lwo();
        ActionElement lines = major ? axis.lvt() : axis.lvv();
        for (int i = 0; i < fields.Length; i++)
        {
            ChartPointGroup field = fields[i];
            // The same value goes to both coordinates, but only the coordinate for the chosen
            // orientation is kept; the other comes from min and max.
            PointF p = MapPoint(field.__n5feceb66ffc86f38d952786c(),
                field.__n5feceb66ffc86f38d952786c());
            PointF start = horizontal
                ? new PointF(p.X, min.Y)
                : new PointF(min.X, p.Y);
            PointF end = horizontal
                ? new PointF(p.X, max.Y)
                : new PointF(max.X, p.Y);
            __nd4735e3a265e16eee03f5971(start, end, lines, major);
        }
    }

    protected override void DrawMajorTicks()
    {
        PointF min = MapPoint(usp.lwr(), usw.lws());
        PointF max = MapPoint(usp.lwq(), usw.lws());
        // The axis line is drawn first, then a tick of length usq at each usp entry. The tick is
        // drawn above the line when the axis is at the top and below it otherwise.
        __nd4735e3a265e16eee03f5971(min, max, usp.lwe());

        for (int n = 0; n < usp.lwn().Length; n++)
        {
            ChartPointGroup field = usp.lwn()[n];
            PointF p = MapPoint(field.__n5feceb66ffc86f38d952786c(), usw.lws());
            float tickY = usp.lvg() == AxisPosition.Top ? p.Y - usq : p.Y + usq;
            __nd4735e3a265e16eee03f5971(new PointF(p.X, tickY), p, usp.lwe());
            // With a skip of 3, labels go on entries 0, 3, 6 and so on.
            if (n % HorizontalLabelSkip() == 0)
            {
                utk(field, false);
            }
        }
    }

    protected override void DrawMinorTicks()
    {
        PointF min = MapPoint(usp.lws(), usw.lwr());
        PointF max = MapPoint(usp.lws(), usw.lwq());
        // Mirrors DrawMajorTicks for usw: the line runs along Y at the usp crossing, and ticks of
        // length usy point left or right by AxisPosition.
        __nd4735e3a265e16eee03f5971(min, max, usw.lwe());

        for (int i = 0; i < usw.lwn().Length; i++)
        {
            ChartPointGroup field = usw.lwn()[i];
            PointF 
                p = MapPoint(usp.lws(), field.__n5feceb66ffc86f38d952786c());
            float tickX = usw.lvg() == AxisPosition.Left ? p.X - usy : p.X + usy;
            __nd4735e3a265e16eee03f5971(new PointF(tickX, p.Y), p, usw.lwe());
            if(i%VerticalLabelSkip()==0)
            {
                utk(field, true);
            }
        }
    }

    protected override void DrawDataLabel(ChartPointGroup field, bool vertical)
    {
        float x, y;
        Axis axis;
        if (vertical)
        {
            x = usp.lwt();
            y = field.__n5feceb66ffc86f38d952786c();
            axis = usw;
        }
        else
        {
            x = field.__n5feceb66ffc86f38d952786c();
            y = usw.lwt();
            axis = usp;
        }
        PointF source = MapPoint(x, y);
        ChartElement fieldText = field.__n5feceb66ffc86f38d952786c(
            usr.uuj(), axis.lwi(), axis.lwe(),usr);
        // Offsets start at the mapped anchor. Vertical labels are centered on the point, lowered
        // by the half step, and placed left or right by lwu(). Horizontal labels are shifted by
        // uss in Y and centered unless rotated.
        float py = source.Y, px = source.X;
        if (vertical)
        {
            py = py + (-VerticalHalfStep() - fieldText.zkc().Height/2f);
            px = px + (axis.lwu()
                ? -(fieldText.zkc().Width + ust)
                : ust);
        }
        else
        {
            py = py + (axis.lwu()
                ? uss
                : -(fieldText.zkc().Height + uss));
            if (!CategoryLabelsRotated())
            {
                px = px + (HorizontalHalfStep() - fieldText.zkc().Width/2f);
            }
            else
            {
                // Rotated labels are aligned by one edge instead of centered, so the rotation
                // pivot below lands near the tick.
                px = px + (axis.lwu()
                    ? HorizontalHalfStep() - fieldText.zkc().Width
                    : HorizontalHalfStep());
            }
        }

        PointF location = new PointF(px, py);
        fieldText.zkb().__nd4735e3a265e16eee03f5971().
            xul(location.X, location.Y);
        Node2 text = new Node2();
        text.ets((PathSegment)fieldText.zkb());
        if (!vertical && CategoryLabelsRotated())
        {
            // The pivot is the label corner next to the axis. The -45 degree rotation about it
            // keeps that corner fixed.
            float rx = axis.lwu()
                ? location.X + fieldText.zkc().Width
                : location.X;
            float ry = axis.lwu()
                ? location.Y
                : location.Y + fieldText.zkc().Height;
            text.SetTarget(new TransformMatrix());
            text.GetTarget().xul(-45f,new PointF(rx, ry));
        }
        // The positioned text, with any rotation, is added through usr.uuc().
        usr.uuc().ets((PathSegment)text);
    }

    internal float ComputeStep(int count, int space)
    {
        float length;
        if (usx)
        {
            length = HorizontalStep();
        }
        else
        {
            length = VerticalStep();
        }
        // Divides one step among count items plus a gap given in percent of an item. For example,
        // step 60, count 3 and space 150 give 60 / 4.5 = 13.33.
        return length/(count + space/100f);
    }

    protected override void LayoutChart()
    {
        // Order matters: the margins from label sizes must exist before the crossing adjustment
        // scales them, and the minimum clamp runs last.
        LayoutVerticalAxis();
        LayoutHorizontalAxis();
        AdjustMarginsForCrossing();
    }

    private void AdjustMarginsForCrossing()
    {
        if (usp.lwv())
        {
            if (!usp.lwu())
            {
                // When the X axis crosses inside the plot, its label margin is shrunk to fit the
                // space on that side of the crossing.
                uth = ComputeMargin(uth, 
                    usz.Height, VerticalRemainingDistance(), usw.lwp(), usv);
            }
            else
            {
                utc = ComputeMargin(utc, 
                    usz.Height, VerticalCrossDistance(), usw.lwp(), usv);
            }
        }
        if (usw.lwv())
        {
            if (!usw.lwu())
            {
                utg = ComputeMargin(utg, 
                    usz.Width, HorizontalRemainingDistance(), usp.lwp(), GetLabelOverhang(false));
            }
            else
            {
                ute = ComputeMargin(ute, 
                    usz.Width, HorizontalCrossDistance(), usp.lwp(), GetLabelOverhang(true));
            }
        }
        ApplyMinimumMargins();
    }

    private void ApplyMinimumMargins()
    {
        // Floors each margin at usu for left and right and usv for top and bottom, whatever the
        // steps before produced.
        ute = Math.Max(ute, usu);
        utg = Math.Max(utg, usu);
        uth = Math.Max(uth, usv);
        utc = Math.Max(utc, usv);
    }

    private static float ComputeMargin(
        float curMargin, float oldDim, float newDim, 
        float lowDim, float end)
    {
        // Keeps the margin, scaled, only when it uses a larger share of the size than the space
        // past the crossing. For example, 40/400 = 0.1 against 30/100 = 0.3 returns end. Against
        // 5/100 = 0.05 it returns 0.95 × 40 = 38.
        float ratio2 = curMargin/oldDim;
        float ratio1 = newDim/lowDim;
        if (ratio2 <= ratio1)
        {
            return end;
        }
        return (1 - ratio1)*curMargin;
    }

    private void LayoutHorizontalAxis()
    {
        // With no labels to place, the top and bottom margins are left as they are.
        if (usp.lvo() || usp.lvf())
        {
            return;
        }
        float dval = CategoryLabelHeight() + uss;
        // Label height plus the gap uss goes on the side lwu() picks; the other side gets the
        // minimum usv.
        uth = usp.lwu() ? usv : dval;
        utc = usp.lwu() ? dval : usv;
    }

    private void LayoutVerticalAxis()
    {
        float dval, min, max;
        if (!usw.lvo() && !usw.lvf())
        {
            dval = VerticalLabelWidth() + ust;
            ute = usw.lwu() ? dval : usu;
            utg = usw.lwu() ? usu : dval;
        }
        min = GetLabelOverhang(true);
        max = GetLabelOverhang(false);
        // The overhang is worked out again after each raise. The loop stops once neither margin is
        // below its latest value.
        while (ute < min || utg < max)
        {
            ute = Math.Max(ute, min);
            utg = Math.Max(utg, max);
            min = GetLabelOverhang(true);
            max = GetLabelOverhang(false);
        }
    }

    #endregion

    #region Label overhang

    private float GetLabelOverhang(bool first)
    {
        if (usp.lvo() || usp.lvf())
        {
            return 0;
        }
        // Which edge label is checked depends on lww(), so a reversed axis checks the other end.
        bool reverse = first ? !usp.lww() : usp.lww();
        SizeF b = GetEdgeLabelSize(reverse);
        if (!CategoryLabelsRotated())
        {
            if (usp.lwm())
            {
                return 0;
            }
            // An unrotated label centered on an end tick sticks out by half its width. With lwm()
            // the label sits half a step inward, so nothing sticks out.
            return b.Width/2;
        }
        float c = RotatedHeight(b);
        // A rotated label extends only toward one side, so the other margin gets no overhang.
        if (usp.lwu() != first)
        {
            return 0;
        }
        if (usp.lwm())
        {
            return c - HorizontalStep()/2;
        }
        return c;
    }

    #endregion

    #region Label measurement

    private SizeF GetEdgeLabelSize(bool first)
    {
        // Starts at the chosen end and moves inward past entries whose nbh() is 0.
        int index = first ? 0 : usp.lwn().Length - 1;
        ChartPointGroup field = usp.lwn()[index];
        if (first)
        {
            while ((int)field.nbh() == 0 && index < usp.lwn().Length)
            {
                field = usp.lwn()[index++];
            }
        }
        else
        {
            while ((int)field.nbh() == 0 && index >= 0)
            {
                field = usp.lwn()[index--];
            }
        }
        ChartElement fieldText =
            field.__n5feceb66ffc86f38d952786c(
            usr.uuj(), usp.lwi(), usp.lwe(),usr);
        return fieldText.zkc().Size;
    }

    private SizeF MeasureLabels(
        ChartPointGroup[] fields, Axis axis)
    {
        float width = 0;
        float height = 0;
        for (int i = 0; i < fields.Length; i++)
        {
            ChartElement text = 
                fields[i].__n5feceb66ffc86f38d952786c(
                usr.uuj(), axis.lwi(), axis.lwe(),usr);
            // Width and height maximums are kept apart and may come from different labels; an
            // empty array gives 0 by 0.
            width = Math.Max(width, text.zkc().Width);
            height = Math.Max(
                height, text.zkc().Height);
        }
        return new SizeF(width, height);
    }

    private static float RotatedHeight(
        SizeF size)
    {
        // Width and height of a box turned 45 degrees, projected onto one axis; 100 by 20 gives
        // 70.71 + 14.14 = 84.85.
        float width = 
            (float)Math.Sqrt((double)(size.Width*size.Width/2));
        float height = 
            (float)Math.Sqrt((double)(size.Height*size.Height/2));
        return width + height;
    }

    #endregion
}
