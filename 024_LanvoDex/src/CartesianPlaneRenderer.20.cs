/*
 * Maps chart values onto a rectangular plane, lays out the margins that axis labels need, and
 * draws gridlines, axis lines, tick marks and axis labels. adnz supplies the horizontal coordinate
 * and adog the vertical one. ToPlanePoint is the shared mapping that every drawing method goes
 * through. LayoutElements first sets the label margins, then fits them to where the axes cross,
 * and finally enforces minimum margins. The widest and tallest label on each axis are measured
 * once and cached, and several layout decisions read that cached size.
 */
using System;
using System.Drawing;
internal class CartesianPlaneRenderer : ChartPlaneRenderer
{
    /// <summary>
    /// Cached maximum label sizes. SizeF.Empty means not yet measured, so a label set that measures
    /// 0×0 is measured again on every read.
    /// </summary>
    private System.Drawing.SizeF xLabelSize;
    private System.Drawing.SizeF yLabelSize;

    internal CartesianPlaneRenderer(ChartAxis xAxis, ChartAxis yAxis, RenderContext2 context, System.Drawing.RectangleF bounds, bool transposed) : base(xAxis, yAxis, context, bounds)
    {
        xLabelSize = System.Drawing.SizeF.Empty;
        yLabelSize = System.Drawing.SizeF.Empty;
        // The transposed flag is handed to adov before any layout or drawing reads the plane.
        adov(transposed);
    }
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType GetPlaneType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartPlaneType.Cartesian;
    }
    private float GetYScale()
    {
        // Plane pixels per unit of value, for example a height of 200 over a span of 10 gives 20.
        return adot() / adog.sps();
    }
    private float GetXScale()
    {
        return ados() / adnz.sps();
    }
    private float GetYOriginOffset()
    {
        // Absolute distance in values between spv() and the low end, or between spv() and the high
        // end when spz() reverses the axis.
        float distance = adog.spz() ? adog.spt() - adog.spv() : adog.spv() - adog.spu();
        return System.Math.Abs(distance);
    }
    private float GetYRemainingRange()
    {
        return adog.sps() - GetYOriginOffset();
    }
    private float GetXOriginOffset()
    {
        float distance = adnz.spz() ? adnz.spt() - adnz.spv() : adnz.spv() - adnz.spu();
        return System.Math.Abs(distance);
    }
    private float GetXRemainingRange()
    {
        return adnz.sps() - GetXOriginOffset();
    }
    private bool AreXLabelsRotated()
    {
        // Labels are rotated when the widest one will not fit into the space between two shown
        // labels. For example, a width of 120 against a step of 50 and an interval of 2 gives 120
        // > 100, so the labels rotate.
        return GetMaxXLabelWidth() > GetXStep() * GetXLabelInterval();
    }
    private float GetMaxYLabelWidth()
    {
        return GetYLabelSize().Width;
    }
    private float GetMaxXLabelWidth()
    {
        return GetXLabelSize().Width;
    }
    private float GetXLabelHeight()
    {
        return AreXLabelsRotated() ? GetRotatedExtent(GetXLabelSize()) : GetXLabelSize().Height;
    }
    private float GetYStep()
    {
        // Pixels between neighbouring elements. For example, a height of 400 with 5 elements gives
        // 400/4 = 100, and Math.Max stops a single element from causing a division by zero.
        return adot() / Math.Max(adog.spq().Length - 1, 1);
    }
    private int GetYLabelInterval()
    {
        // Returns how many steps lie between labels that are actually drawn. The tick loops draw a
        // label only where index % interval == 0.
        return SliceLabelLayout.afcx(GetYStep(), adog.spl(), adob);
    }
    private float GetXStep()
    {
        return ados() / Math.Max(adnz.spq().Length - 1, 1);
    }
    private int GetXLabelInterval()
    {
        return SliceLabelLayout.afcx(GetXStep(), adnz.spl(), adob);
    }
    private float GetXHalfStep()
    {
        // Half a step when spp() is set, which moves points and labels to the centre of a slot
        // instead of onto its boundary.
        return adnz.spp() ? GetXStep() / 2f : 0f;
    }
    private float GetYHalfStep()
    {
        return adog.spp() ? GetYStep() / 2f : 0f;
    }
    private System.Drawing.SizeF GetXLabelSize()
    {
        if(xLabelSize.IsEmpty)
        {
            xLabelSize = MeasureLabels(adnz.spq(), adnz);
        }
        return xLabelSize;
    }
    private System.Drawing.SizeF GetYLabelSize()
    {
        if(yLabelSize.IsEmpty)
        {
            yLabelSize = MeasureLabels(adog.spq(), adog);
        }
        return yLabelSize;
    }
    public override System.Drawing.PointF GetOriginPoint()
    {
        return ToPlanePoint(adnz.spv(), adog.spv());
    }
    /// <summary>
    /// first and second swap roles when adoh is set, and the result is shifted right and up by the
    /// half steps so points sit at slot centres.
    /// </summary>
    public override System.Drawing.PointF __n4e07408562bedb8b60ce05c1(float first, float second)
    {
        float x = adoh ? first : second;
        float y = adoh ? second : first;
        System.Drawing.PointF point = ToPlanePoint(x, y);
        return new System.Drawing.PointF(point.X + GetXHalfStep(), point.Y - GetYHalfStep());
    }
    private System.Drawing.PointF ToPlanePoint(float xValue, float yValue)
    {
        // Values are made relative to spu() first, so spu() maps to one edge of the plane.
        xValue -= adnz.spu();
        yValue -= adog.spu();
        // A reversed axis counts from the far edge. The adoo and ador offsets are added afterwards
        // so the point lands inside the margins.
        float x = adnz.spz() ? ados() - xValue * GetXScale() : xValue * GetXScale();
        x += adoo;
        // Screen y grows downward, so a non-reversed axis subtracts from the height. For example,
        // a height of 200, a scale of 20 and a value of 3 give 200 − 60 = 140 before ador is
        // added.
        float y = adog.spz() ? yValue * GetYScale() : adot() - yValue * GetYScale();
        y += ador;
        return new System.Drawing.PointF(x, y);
    }
    protected override void RenderDataLabelsA()
    {
        // Vertical gridlines run from spu() to spt() on the vertical axis. Only the y coordinates
        // of these endpoints are used later.
        System.Drawing.PointF start = ToPlanePoint(adnz.spv(), adog.spu());
        System.Drawing.PointF end = ToPlanePoint(adnz.spv(), adog.spt());
        if(adnz.soy() != null)
        {
            // The minor pass runs before the major pass, so major lines are drawn over minor ones.
            DrawGridLines(adnz, start, end, true, false);
        }
        if(adnz.sow() != null)
        {
            DrawGridLines(adnz, start, end, true, true);
        }
    }
    protected override void __n4e07408562bedb8b60ce05c1()
    {
        System.Drawing.PointF start = ToPlanePoint(adnz.spu(), adog.spv());
        System.Drawing.PointF end = ToPlanePoint(adnz.spt(), adog.spv());
        if(adog.soy() != null)
        {
            DrawGridLines(adog, start, end, false, false);
        }
        if(adog.sow() != null)
        {
            DrawGridLines(adog, start, end, false, true);
        }
    }
    private void DrawGridLines(ChartAxis axis, System.Drawing.PointF start, System.Drawing.PointF end, bool vertical, bool major)
    {
        // The major flag selects both the element list and the line style.
        ChartElement[] elements = major ? axis.spq() : axis.spr();
        ChartLine line = major ? axis.sow() : axis.soy();
        for(int index = 0; index < elements.Length; index++)
        {
            ChartElement element = elements[index];
            // The same value is passed for both coordinates because only the coordinate across the
            // line's direction is used below.
            System.Drawing.PointF point = ToPlanePoint(element.__n5feceb66ffc86f38d952786c(), element.__n5feceb66ffc86f38d952786c());
            System.Drawing.PointF lineStart = vertical ? new System.Drawing.PointF(point.X, start.Y) : new System.Drawing.PointF(start.X, point.Y);
            System.Drawing.PointF lineEnd = vertical ? new System.Drawing.PointF(point.X, end.Y) : new System.Drawing.PointF(end.X, point.Y);
            __nd4735e3a265e16eee03f5971(lineStart, lineEnd, line, major);
        }
    }
    protected override void DrawTickLinesA()
    {
        System.Drawing.PointF start = ToPlanePoint(adnz.spu(), adog.spv());
        System.Drawing.PointF end = ToPlanePoint(adnz.spt(), adog.spv());
        // The axis line is drawn at spv() on the vertical axis, so it follows the crossing point
        // rather than the plane edge.
        __nd4735e3a265e16eee03f5971(start, end, adnz.sph());
        for(int index = 0; index < adnz.spq().Length; index++)
        {
            ChartElement element = adnz.spq()[index];
            System.Drawing.PointF point = ToPlanePoint(element.__n5feceb66ffc86f38d952786c(), adog.spv());
            float tickY;
            // Ticks extend adoa pixels upward when the axis is at the top and downward otherwise.
            if(adnz.soi() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Top)
            {
                tickY = point.Y - adoa;
            }
            else
            {
                tickY = point.Y + adoa;
            }
            System.Drawing.PointF tickStart = new System.Drawing.PointF(point.X, tickY);
            __nd4735e3a265e16eee03f5971(tickStart, point, adnz.sph());
            // Index 0 is always labelled. With an interval of 3, labels fall on indices 0, 3, 6
            // and so on.
            if(index % GetXLabelInterval() == 0)
            {
                adou(element, false);
            }
        }
    }
    protected override void DrawTickLinesB()
    {
        System.Drawing.PointF start = ToPlanePoint(adnz.spv(), adog.spu());
        System.Drawing.PointF end = ToPlanePoint(adnz.spv(), adog.spt());
        __nd4735e3a265e16eee03f5971(start, end, adog.sph());
        for(int index = 0; index < adog.spq().Length; index++)
        {
            ChartElement element = adog.spq()[index];
            System.Drawing.PointF point = ToPlanePoint(adnz.spv(), element.__n5feceb66ffc86f38d952786c());
            float tickX;
            if(adog.soi() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left)
            {
                // Ticks extend adoi pixels to the left when the axis is on the left and to the
                // right otherwise.
                tickX = point.X - adoi;
            }
            else
            {
                tickX = point.X + adoi;
            }
            System.Drawing.PointF tickStart = new System.Drawing.PointF(tickX, point.Y);
            __nd4735e3a265e16eee03f5971(tickStart, point, adog.sph());
            if(index % GetYLabelInterval() == 0)
            {
                adou(element, true);
            }
        }
    }
    protected override void DrawElementLabel(ChartElement element, bool isVertical)
    {
        // The label is anchored at the other axis's spw() value and at the element's own value
        // along its axis.
        float xValue = isVertical ? adnz.spw() : element.__n5feceb66ffc86f38d952786c();
        float yValue = isVertical ? element.__n5feceb66ffc86f38d952786c() : adog.spw();
        ChartAxis axis = isVertical ? adog : adnz;
        System.Drawing.PointF point = ToPlanePoint(xValue, yValue);
        ChartTextBox label = element.__n5feceb66ffc86f38d952786c(adob.adpt(), axis.spl(), axis.sph(), adob);
        float top = point.Y;
        float left = point.X;
        if(isVertical)
        {
            // Vertical labels are centred on the point, moved by the half step, and placed left of
            // the axis when spx() is set or right of it otherwise, with a gap of adod.
            top += -GetYHalfStep() - label.aiwz().Height / 2f;
            left += axis.spx() ? -(label.aiwz().Width + adod) : adod;
        }
        else
        {
            // Horizontal labels go below the point when spx() is set or above it otherwise, with a
            // gap of adoc.
            top += axis.spx() ? adoc : -(label.aiwz().Height + adoc);
            if(AreXLabelsRotated())
            {
                // Rotated labels are aligned by one edge so that the pivot corner used below sits
                // at the tick.
                left += axis.spx() ? GetXHalfStep() - label.aiwz().Width : GetXHalfStep();
            }
            else
            {
                left += GetXHalfStep() - label.aiwz().Width / 2f;
            }
        }
        System.Drawing.PointF position = new System.Drawing.PointF(left, top);
        // Moves the label path to the computed position before it is wrapped in a shape.
        label.aiwy().__nd4735e3a265e16eee03f5971().ahck(position.X, position.Y);
        ChartShape shape = new ChartShape();
        shape.hwu((PathShape)label.aiwy());
        if(!isVertical && AreXLabelsRotated())
        {
            // The pivot is a corner of the label box chosen by the same spx() test, and the box is
            // turned −45° around it.
            float pivotX = axis.spx() ? position.X + label.aiwz().Width : position.X;
            float pivotY = axis.spx() ? position.Y : position.Y + label.aiwz().Height;
            shape.aevt(new LabelOffset());
            shape.__nd4735e3a265e16eee03f5971().ahck(-45f, new System.Drawing.PointF(pivotX, pivotY));
        }
        adob.adpm().hwu((PathShape)shape);
    }
    internal float GetScaledValue(int whole, int percent)
    {
        float step = adoh ? GetXStep() : GetYStep();
        // Splits one step into whole + percent/100 parts. For example, a step of 100 with 2 and 50
        // gives 100/2.5 = 40.
        return step / (whole + percent / 100f);
    }
    protected override void LayoutElements()
    {
        // Y labels are laid out first because they set adoo and adoq. The x pass sets ador and
        // adom, and AdjustMarginsToCrossing then reads all four.
        LayoutYAxisLabels();
        LayoutXAxisLabels();
        AdjustMarginsToCrossing();
    }
    private void AdjustMarginsToCrossing()
    {
        if(adnz.spy())
        {
            if(adnz.spx())
            {
                // FitMargin compares the margin's share of the plane size with the crossing
                // offset's share of the axis span.
                adom = FitMargin(adom, adoj.Height, GetYOriginOffset(), adog.sps(), adof);
            }
            else
            {
                ador = FitMargin(ador, adoj.Height, GetYRemainingRange(), adog.sps(), adof);
            }
        }
        if(adog.spy())
        {
            if(adog.spx())
            {
                adoo = FitMargin(adoo, adoj.Width, GetXOriginOffset(), adnz.sps(), GetLabelOverhang(true));
            }
            else
            {
                adoq = FitMargin(adoq, adoj.Width, GetXRemainingRange(), adnz.sps(), GetLabelOverhang(false));
            }
        }
        // Runs last so that every path ends with margins of at least adoe horizontally and adof
        // vertically.
        ApplyMinimumMargins();
    }
    private void ApplyMinimumMargins()
    {
        adoo = System.Math.Max(adoo, adoe);
        adoq = System.Math.Max(adoq, adoe);
        ador = System.Math.Max(ador, adof);
        adom = System.Math.Max(adom, adof);
    }
    private static float FitMargin(float margin, float size, float range, float totalRange, float minimum)
    {
        // If the margin's share fits inside the range's share, only the minimum is needed. For
        // example, 20/200 = 0.1 ≤ 30/100 = 0.3 returns the minimum, while 50/200 = 0.25 against
        // 0.1 returns 0.9 × 50 = 45.
        float marginRatio = margin / size;
        float rangeRatio = range / totalRange;
        if(marginRatio <= rangeRatio)
        {
            return minimum;
        }
        return (1f - rangeRatio) * margin;
    }
    private void LayoutXAxisLabels()
    {
        // Returns without changing margins when sor() or soh() is set on the horizontal axis.
        if(adnz.sor() || adnz.soh())
        {
            return;
        }
        // The reserved height includes the rotated extent when labels are rotated, plus the adoc
        // gap.
        float space = GetXLabelHeight() + adoc;
        ador = adnz.spx() ? adof : space;
        adom = adnz.spx() ? space : adof;
    }
    private void LayoutYAxisLabels()
    {
        if(!adog.sor() && !adog.soh())
        {
            // Reserves the widest label plus the adod gap on the side chosen by spx(), and only
            // adoe on the other side.
            float space = GetMaxYLabelWidth() + adod;
            adoo = adog.spx() ? space : adoe;
            adoq = adog.spx() ? adoe : space;
        }
        float startOverhang = GetLabelOverhang(true);
        float endOverhang = GetLabelOverhang(false);
        // Widens both horizontal margins to cover the overhang of the edge x labels. The overhangs
        // are read again after each widening, and the loop ends only when both margins are at
        // least the latest values.
        while(adoo < startOverhang || adoq < endOverhang)
        {
            adoo = System.Math.Max(adoo, startOverhang);
            adoq = System.Math.Max(adoq, endOverhang);
            startOverhang = GetLabelOverhang(true);
            endOverhang = GetLabelOverhang(false);
        }
    }
    private float GetLabelOverhang(bool atStart)
    {
        if(adnz.sor() || adnz.soh())
        {
            return 0f;
        }
        // On a reversed axis the last element sits at the start, so the edge label to measure
        // swaps.
        bool fromFirst = atStart ? !adnz.spz() : adnz.spz();
        System.Drawing.SizeF labelSize = GetEdgeLabelSize(fromFirst);
        if(AreXLabelsRotated())
        {
            float extent = GetRotatedExtent(labelSize);
            // Rotated labels lean toward one side only, so the side that spx() does not select
            // gets no overhang.
            if(adnz.spx() != atStart)
            {
                return 0f;
            }
            return adnz.spp() ? extent - GetXStep() / 2f : extent;
        }
        // Unrotated labels centred on boundaries hang half their width past the edge. Centred in
        // slots (spp()), they do not overhang.
        return adnz.spp() ? 0f : labelSize.Width / 2f;
    }
    private System.Drawing.SizeF GetEdgeLabelSize(bool fromFirst)
    {
        int index = fromFirst ? 0 : adnz.spq().Length - 1;
        ChartElement element = adnz.spq()[index];
        if(fromFirst)
        {
            // Skips elements whose uef() is 0 while looking for the first or last label to
            // measure.
            while((int)element.uef() == 0 && index < adnz.spq().Length)
            {
                element = adnz.spq()[index++];
            }
        }
        else
        {
            while((int)element.uef() == 0 && index >= 0)
            {
                element = adnz.spq()[index--];
            }
        }
        ChartTextBox label = element.__n5feceb66ffc86f38d952786c(adob.adpt(), adnz.spl(), adnz.sph(), adob);
        System.Drawing.RectangleF bounds = label.aiwz();
        return bounds.Size;
    }
    private System.Drawing.SizeF MeasureLabels(ChartElement[] elements, ChartAxis axis)
    {
        float width = 0f;
        float height = 0f;
        for(int index = 0; index < elements.Length; index++)
        {
            ChartTextBox label = elements[index].__n5feceb66ffc86f38d952786c(adob.adpt(), axis.spl(), axis.sph(), adob);
            width = System.Math.Max(width, label.aiwz().Width);
            height = System.Math.Max(height, label.aiwz().Height);
        }
        return new System.Drawing.SizeF(width, height);
    }
    private static float GetRotatedExtent(System.Drawing.SizeF size)
    {
        // Width and height of a box turned 45°, each side contributing side/√2. For example, 10×4
        // gives about 7.07 + 2.83 = 9.9.
        float widthPart = (float)System.Math.Sqrt(size.Width * size.Width / 2f);
        float heightPart = (float)System.Math.Sqrt(size.Height * size.Height / 2f);
        return widthPart + heightPart;
    }
}
