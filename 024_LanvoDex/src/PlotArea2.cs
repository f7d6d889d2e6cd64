/*
 * Lays out and renders a chart's plot area. The constructor derives the plot rectangle from the
 * chart bounds and the plot-area layout. Render pushes a layout element, lays out one plane per
 * distinct axis pair, and paints the background. It then renders every chart into its plane,
 * offsets the element by the plot rectangle's origin and closes it. Planes are cached in a
 * hashtable by axis key, and the margins are the largest values reported by any plane, applied
 * back to every plane.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System;
using System.Collections;
using System.Drawing;

internal class PlotArea2
{
    private readonly ChartLayoutEngine2 layoutEngine;
    private readonly ChartHost2 host;
    private readonly ChartContext context;
    private readonly RectangleF plotRect;
    private readonly RectangleF chartRect;
    private float marginLeft;
    private float marginRight;
    private float marginTop;
    private float marginBottom;
    /// <summary>
    /// Plane layouts keyed by GetAxisKey, so charts with the same axis pair share one plane.
    /// </summary>
    private Hashtable layouts = new Hashtable();

    internal PlotArea2(ChartHost2 host, ChartContext context, RectangleF bounds)
    {
        this.host = host;
        layoutEngine = host.ahmv();
        chartRect = bounds;
        plotRect = ChartFormatHelper.ComputeLayoutRectangle(bounds, layoutEngine.PlotArea, context);
        this.context = context;
    }

    internal void Render()
    {
        LayoutElement2 element = new LayoutElement2();
        context.ahlo(element);
        LayoutPlanes();
        RenderBackground();
        RenderCharts();
        // The element is placed after rendering, shifting its content by the plot origin;
        // GetPlotBounds works in coordinates local to that origin.
        element.SetParentElement(new TransformMatrix2());
        element.Page().alhe(plotRect.X, plotRect.Y);
        context.ahly();
    }

    private void RenderBackground()
    {
        FillStyle graphics;
        // This is the same host check as in GetPlotBounds, choosing between two fills from the
        // context.
        if (host.ahmw() != null)
            graphics = context.ahlq().oxm();
        else
            graphics = context.ahlq().oxl();
        LineShape shape = LineShape.__n1253e9373e781b7500266caa(GetPlotBounds());
        ChartFormatHelper.RenderChartPart(shape, layoutEngine.LayoutState, null, graphics, 1);
        if (shape.izs() != null && !shape.izs().__n7a61b53701befdae0eeeffae())
        {
            context.ahlp().Add3(shape);
        }
    }

    private void LayoutPlanes()
    {
        layoutEngine.LayoutSeries(plotRect, context);
        foreach (ChartBase item in layoutEngine.Series)
        {
            IPlaneLayout layout = GetPlaneLayout(item);
            AccumulateMargins(layout);
        }

        // Bounds are set only after every chart's plane has contributed, so each plane receives
        // the same final margins.
        foreach (IPlaneLayout value in layouts.Values)
        {
            value.SetBounds(marginLeft, marginRight, marginTop, marginBottom);
        }
    }

    private void AccumulateMargins(IPlaneLayout layout)
    {
        // Each margin keeps the largest value any plane has reported so far, starting from zero.
        marginLeft = Math.Max(marginLeft, layout.Left);
        marginRight = Math.Max(marginRight, layout.__n6b51d431df5d7f141cbececc());
        marginTop = Math.Max(marginTop, layout.Right);
        marginBottom = Math.Max(marginBottom, layout.Bottom);
    }

    private IPlaneLayout GetPlaneLayout(ChartBase chart)
    {
        object key = GetAxisKey(chart);
        // Hashtable returns null for an unknown key, which leads to building a plane by chart
        // type.
        IPlaneLayout layout = (IPlaneLayout)layouts[key];
        if (layout != null)
        {
            return layout;
        }
        switch (chart.ChartType)
        {
            case DmlChartType.PieChart:
            case DmlChartType.DoughnutChart:
            case DmlChartType.Pie3DChart:
            case DmlChartType.OfPieChart:
                layout = new PlotAreaLayout(host, context, plotRect, chartRect.Size, IsInnerLayout);
                break;
            case DmlChartType.SurfaceChart:
            case DmlChartType.Surface3DChart:
                layout = new Surface3DAxis(host, (ISourceWrapper)chart, context, plotRect, IsInnerLayout);
                break;
            case DmlChartType.RadarChart:
                layout = new spr4410((IChannelPair)chart, context, plotRect, IsInnerLayout);
                break;
            // All other types get an axis-based plane, 3D or flat depending on the chart.
            default:
                if (chart.Is3DChart())
                {
                    layout = new AxisLayout(host, (ISourceWrapper)chart, context, plotRect, IsInnerLayout);
                }
                else
                {
                    layout = new CartesianChartPlane(host, (IChannelPair)chart, context, plotRect, IsInnerLayout);
                }
                break;
        }

        layouts[key] = layout;
        return layout;
    }

    private static long GetAxisKey(ChartBase chart)
    {
        // Every chart without axes gets key 0 and therefore shares one layout.
        if (!chart.HasAxes())
        {
            return 0L;
        }
        IChannelPair pair = (IChannelPair)chart;
        long primary = pair.Primary.uyn();
        long secondary = pair.__n4e07408562bedb8b60ce05c1().uyn();
        // The primary value fills the upper 32 bits: primary 2 and secondary 5 give (2 << 32) + 5
        // = 8589934597.
        return (primary << 32) + secondary;
    }

    private void RenderCharts()
    {
        foreach (ChartBase item in layoutEngine.Series)
        {
            RenderChart(item);
        }
    }

    private void RenderChart(ChartBase chart)
    {
        IPlaneLayout layout = GetPlaneLayout(chart);
        // Begin and End run before the bounds are read; only a non-empty rectangle becomes the
        // element's style shape.
        layout.Begin();
        layout.End();
        LayoutElement2 element = new LayoutElement2();
        RectangleF bounds = layout.GetBounds();
        if (!bounds.IsEmpty)
        {
            element.SetElementStyle(LineShape.__n1253e9373e781b7500266caa(layout.GetBounds()));
        }

        // The first render call runs inside the pushed element and the second after it is closed;
        // ClearBounds runs once both are done.
        context.ahlo(element);
        chart.__n5feceb66ffc86f38d952786c(layout, context);
        context.ahly();
        chart.__n5feceb66ffc86f38d952786c(context);
        layout.ClearBounds();
    }

    internal RectangleF GetPlotBounds()
    {
        // With host.ahmw() set, the whole plot rectangle is used from the origin. Otherwise
        // margins inset it: a 400 by 300 plot with left 30, right 10, top 20 and bottom 40 gives
        // (30, 20, 360, 240).
        if (host.ahmw() != null)
        {
            return new RectangleF(0f, 0f, plotRect.Width, plotRect.Height);
        }
        return new RectangleF(marginLeft, marginTop, PlotWidth, PlotHeight);
    }

    private float PlotWidth
    {
        get { return plotRect.Width - (marginLeft + marginRight); }
    }

    private float PlotHeight
    {
        get { return plotRect.Height - (marginTop + marginBottom); }
    }

    private bool IsInnerLayout
    {
        get
        {
            // Without a plot-area layout, planes are never given the inner-layout flag.
            if (layoutEngine.PlotArea == null)
            {
                return false;
            }
            return layoutEngine.PlotArea.aozc() == LayoutTarget.Inner;
        }
    }
}
