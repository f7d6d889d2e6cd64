/*
 * Draws bar and column charts. Draw picks a stacked or side-by-side layout from the chart's
 * grouping, and each layout maps every series point to a canvas end point. DrawBar then turns a
 * start and end pair into a rectangle, paints it and records it. Each layout method sets the
 * thickness in tkt before its first DrawBar call, because GetBarBounds reads it.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class BarChartRenderer : spr5025 {
    /// <summary>
    /// The cast means the chart must be an spr2761; any other spr1144 throws InvalidCastException
    /// here.
    /// </summary>
    public BarChartRenderer(spr1144 chart) : base(chart) {
        this.tks = (spr2761)chart;
    }
    private BarDirection Direction {
        get {
            return this.tks.ill();
        }
    }
    internal override void Draw(spr1044 canvas, spr221 context) {
        // PercentStacked and Stacked share the stacked path; every other grouping value draws bars
        // side by side.
        switch (this.tks.ilo())
        {
            case Grouping.PercentStacked:
            case Grouping.Stacked:
                this.DrawStacked((spr5022)canvas, context);
                break;
            default:
                this.DrawClustered((spr5022)canvas, context);
                break;
        }
        // Called after the bars, whichever layout drew them.
        this.ldd().nsu(canvas, context);
    }
    private void DrawClustered(spr5022 canvas, spr221 context) {
        // The series count is passed in, so tkt is a per-series thickness; GetBarBounds multiplies
        // it back by the count to get the group width.
        this.tkt = canvas.anzo((int)this.tks.ilb().Count, (int)this.tks.ilm());
        System.Drawing.PointF origin = canvas.__n9f14025af0065b30e47e23eb();
        int seriesIndex = 0;
        foreach (spr3688 series in this.tks.ilb())
        {
            uint pointIndex = 0u;
            while ((ulong)pointIndex < (ulong)((long)series.aocj()))
            {
                spr676 xValue = series.aocg().aqqt((int)pointIndex);
                spr676 yValue = series.aoch().aqqt((int)pointIndex);
                System.Drawing.PointF end;
                // A point missing either value ends at the origin, giving a zero-length bar that
                // still takes its slot and is still recorded.
                if (xValue != null && yValue != null)
                {
                    end = canvas.__n86e50149658661312a9e0b35(xValue.__n5feceb66ffc86f38d952786c(), yValue.__n5feceb66ffc86f38d952786c());
                }
                else
                {
                    end = origin;
                }
                this.DrawBar((int)this.tks.ilb().Count, seriesIndex, (int)pointIndex, origin, end, series, context);
                pointIndex += 1u;
            }
            seriesIndex++;
        }
    }
    private void DrawStacked(spr5022 canvas, spr221 context) {
        // Stacked bars share one lane, so thickness is computed for a single series, and DrawBar
        // gets seriesCount 1 and seriesIndex 0.
        this.tkt = canvas.anzo(1, (int)this.tks.ilm());
        System.Drawing.PointF[] array = BarChartRenderer.CreateBaselinePoints(this.tks, canvas);
        foreach (spr3688 series in this.tks.ilb())
        {
            uint pointIndex = 0u;
            while ((ulong)pointIndex < (ulong)((long)series.aocj()))
            {
                spr676 xValue = series.aocg().aqqt((int)pointIndex);
                spr676 yValue = series.aoch().aqqt((int)pointIndex);
                System.Drawing.PointF pointF;
                if (xValue != null && yValue != null)
                {
                    pointF = canvas.__n86e50149658661312a9e0b35(xValue.__n5feceb66ffc86f38d952786c(), yValue.__n5feceb66ffc86f38d952786c());
                }
                else
                {
                    // A missing value ends where the stack currently ends, so the bar has zero
                    // length and the baseline stays where it is.
                    pointF = array[(int)pointIndex];
                }
                this.DrawBar(1, 0, (int)pointIndex, array[(int)pointIndex], pointF, series, context);
                // This end becomes the start for the next series at the same point index, which is
                // what stacks them: if series one ends at y 80 and series two at y 60, the second
                // bar spans 80 to 60.
                array[(int)pointIndex] = pointF;
                pointIndex += 1u;
            }
        }
    }
    /// <summary>
    /// Builds one starting point per category (ilh() entries), all equal to the canvas position of
    /// tmx() from __nd4735e3a265e16eee03f5971() paired with 0, the line every stack grows from.
    /// </summary>
    private static System.Drawing.PointF[] CreateBaselinePoints(spr2761 chart, spr5022 canvas)
    {
        System.Drawing.PointF[] array = new System.Drawing.PointF[chart.ilh()];
        System.Drawing.PointF pointF = canvas.__n86e50149658661312a9e0b35(chart.__nd4735e3a265e16eee03f5971().tmx(), 0f);
        int num = 0;
        while (num < array.Length)
        {
            array[num] = pointF;
            num++;
        }
        return array;
    }
    /// <summary>
    /// Bounds come from GetBarBounds. A surface over them gets the point's formatting via
    /// spr506.agyw and is handed to context.afob(). An spr5721 built from the same geometry is then
    /// passed to the inherited __n5feceb66ffc86f38d952786c.
    /// </summary>
    private void DrawBar(int seriesCount, int seriesIndex, int pointIndex, System.Drawing.PointF start, System.Drawing.PointF end, spr3688 series, spr221 context)
    {
        System.Drawing.RectangleF bars = this.GetBarBounds(seriesCount, seriesIndex, start, end);
        SurfaceSource surface = SurfaceSource.ift(bars);
        spr506.agyw(surface, series.aocq().qnq(pointIndex).xij(), context.afoc().nvn(), series.aoca());
        context.afob().ifi(surface);
        spr5721 item = spr5721.aobg(pointIndex, series, this.tks, context, bars, start, end);
        this.__n5feceb66ffc86f38d952786c(item);
    }
    private System.Drawing.RectangleF GetBarBounds(int seriesCount, int seriesIndex, System.Drawing.PointF start, System.Drawing.PointF end)
    {
        // num is the width of the whole group of bars at one category, and x is this series'
        // offset within it, counted from the far end when tnc() is true.
        float num = this.tkt * (float)seriesCount;
        float x;
        if (this.tks.__nd4735e3a265e16eee03f5971().tnc())
        {
            x = num - this.tkt * (float)(seriesIndex + 1);
        }
        else
        {
            x = this.tkt * (float)seriesIndex;
        }
        float x2;
        // Worked column case: with tkt 10, three series, index 1 and end.X 100, num is 30, x2 is
        // 85 and x is 10, so the bar spans X 95 to 105, centred on the category; with tnc() true,
        // index 0 instead gets offset 20.
        if (this.Direction == BarDirection.Column)
        {
            x2 = end.X - num / 2f;
        }
        else
        {
            x2 = start.X;
        }
        float y;
        // Horizontal bars centre the group on end.Y instead, with top edge end.Y + num/2 - tkt -
        // x, so index 0 takes the largest Y.
        if (this.Direction == BarDirection.Bar)
        {
            y = end.Y + num / 2f - this.tkt;
        }
        else
        {
            y = start.Y;
        }
        float num2;
        if (this.Direction == BarDirection.Column)
        {
            num2 = x2 + x;
        }
        else
        {
            num2 = x2;
        }
        float y3;
        if (this.Direction == BarDirection.Bar)
        {
            y3 = y - x;
        }
        else
        {
            y3 = end.Y;
        }
        // Columns run from start to end vertically, so height is start.Y - end.Y and width is tkt;
        // bars run horizontally, so width is end.X - start.X and height is tkt.
        float width;
        if (this.Direction == BarDirection.Column)
        {
            width = this.tkt;
        }
        else
        {
            width = end.X - start.X;
        }
        float width2 = width;
        float height;
        if (this.Direction == BarDirection.Bar)
        {
            height = this.tkt;
        }
        else
        {
            height = start.Y - end.Y;
        }
        return new System.Drawing.RectangleF(num2, y3, width2, height);
    }
}
