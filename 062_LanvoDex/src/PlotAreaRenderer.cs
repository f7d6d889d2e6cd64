/*
 * Lays out and draws a chart's plot area. Render opens a document node and lays out the chart
 * layout. It then assigns each chart in the series list to a plane shared by charts with the same
 * axis pair, and applies the largest margins reported by any plane to all planes. After that it
 * draws the background and each chart, and finally translates the node to the area's origin. The
 * planes table carries planes from LayoutPlanes into RenderChart, and the margins used by
 * GetPlotBounds are only meaningful once LayoutPlanes has run.
 */
using System;
using System.Collections;
using System.Drawing;

internal class PlotAreaRenderer
{
    private readonly Hashtable planes = new Hashtable();
    private readonly ChartContext2 context;
    private readonly ChartLayout2 layout;
    private readonly RectangleF area;
    /// <summary>
    /// Margins start at zero and only grow, because each one is the maximum over every plane seen
    /// in LayoutPlanes.
    /// </summary>
    private float bottomMargin;
    private float leftMargin;
    private float rightMargin;
    private float topMargin;

    internal PlotAreaRenderer(ChartLayout2 layout, ChartContext2 context, RectangleF bounds)
    {
        area = sprᾫ.ResolveRectangle(bounds, layout.TextFormat(), context);
        this.context = context;
        this.layout = layout;
    }

    private float InnerWidth()
    {
        return area.Width - (leftMargin + rightMargin);
    }

    private float InnerHeight()
    {
        return area.Height - (topMargin + bottomMargin);
    }

    /// <summary>
    /// A null text format counts as not inner, as does any target other than Inner.
    /// </summary>
    private bool IsInnerLayout()
    {
        if (layout.TextFormat() != null)
        {
            return layout.TextFormat().Target() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.LayoutTarget.Inner;
        }
        return false;
    }

    internal void Render()
    {
        DocumentNode node = new DocumentNode();
        context.PushState(node);
        LayoutPlanes();
        DrawBackground();
        RenderCharts();
        node.SetParent(new TransformMatrix());
        // The transform is attached after drawing, so everything drawn under this node, which uses
        // area-relative coordinates, is shifted by the area's top-left corner.
        node.GetParent().ᜀ(area.X, area.Y);
        context.PopState();
    }

    private void DrawBackground()
    {
        RectangleF bounds = GetPlotBounds();
        sprḖ path = sprḖ.FromRectangleSegment(bounds);
        sprᾫ.AppendElements(path, layout.Labels(), (ThemedShapeBase)context.StyleResolver().ᜋ(), 1);
        context.CurrentState().Add3((sprᯩ)path);
    }

    /// <summary>
    /// Works in two passes so that all planes receive the same final margins. For example, if one
    /// plane reports a left margin of 20 and another reports 30, both are given 30.
    /// </summary>
    private void LayoutPlanes()
    {
        sprᷯ chart;
        IChartPlane plane;
        layout.Layout(area, context);
        IEnumerator enumerator = layout.SeriesList().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                chart = (sprᷯ)enumerator.Current;
                plane = GetPlane(chart);
                AccumulateMargins(plane);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        IDictionaryEnumerator entries = planes.GetEnumerator();
        try
        {
            while (entries.MoveNext())
            {
                DictionaryEntry entry = (DictionaryEntry)entries.Current;
                IChartPlane entryPlane = (IChartPlane)entry.Value;
                entryPlane.SetBounds(leftMargin, rightMargin, topMargin, bottomMargin);
            }
        }
        finally
        {
            IDisposable disposable = entries as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    private void AccumulateMargins(IChartPlane plane)
    {
        leftMargin = Math.Max(leftMargin, plane.Left());
        rightMargin = Math.Max(rightMargin, plane.Top());
        topMargin = Math.Max(topMargin, plane.Width());
        bottomMargin = Math.Max(bottomMargin, plane.Height());
    }

    /// <summary>
    /// Charts for which dif() is true share a plane per axis pair, and radar charts get a polar
    /// plane. All other charts share one sprᾈ plane under key 0, sized to the area. A plane is
    /// created only on the first request, so the later call from RenderChart returns the same
    /// instance.
    /// </summary>
    private IChartPlane GetPlane(sprᷯ chart)
    {
        long key = 0L;
        if (chart.dif())
        {
            IAxisProvider axes = (IAxisProvider)chart;
            key = MakeAxisKey(axes.ᜁ(), axes.ᜂ());
            if (planes[key] == null)
            {
                LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType chartType = chart.ᜀ();
                if (chartType == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartType.RadarChart)
                {
                    planes[key] = new PolarChartPlane(axes.ᜁ(), axes.ᜂ(), context, area, IsInnerLayout());
                }
                else
                {
                    planes[key] = new sprᬁ(axes.ᜁ(), axes.ᜂ(), context, area, IsInnerLayout());
                }
            }
        }
        else if (planes[key] == null)
        {
            planes[key] = new sprᾈ(area.Size, IsInnerLayout());
        }
        return planes[key] as IChartPlane;
    }

    /// <summary>
    /// Puts the first axis value in the upper 32 bits and adds the second. For example, 2 and 5
    /// give (2 &lt;&lt; 32) + 5 = 8589934597.
    /// </summary>
    private static long MakeAxisKey(sprṌ first, sprṌ second)
    {
        long high = first.ᜢ();
        long low = second.ᜢ();
        return (high << 0x20) + low;
    }

    private void RenderCharts()
    {
        sprᷯ chart;
        IEnumerator enumerator = layout.SeriesList().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                chart = (sprᷯ)enumerator.Current;
                RenderChart(chart);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }

    /// <summary>
    /// The plane is refreshed before the chart draws and reset afterwards. Drawing happens in a
    /// node whose handle is a rectangle path built from the plane's ᜆ() rectangle. The second chart
    /// call runs after that state is popped, so it draws into the enclosing node.
    /// </summary>
    private void RenderChart(sprᷯ chart)
    {
        IChartPlane plane = GetPlane(chart);
        plane.Refresh();
        DocumentNode node = new DocumentNode();
        node.SetHandle(sprḖ.FromRectangleSegment(plane.ᜆ()));
        context.PushState(node);
        chart.ᜀ(plane, context);
        context.PopState();
        chart.ᜀ(context);
        plane.Reset();
    }

    /// <summary>
    /// Returns the inner rectangle in area-relative coordinates. For example, a 400x300 area with
    /// margins of left 40, right 10, top 20 and bottom 30 gives (40, 20, 350, 250).
    /// </summary>
    internal RectangleF GetPlotBounds()
    {
        return new RectangleF(leftMargin, topMargin, InnerWidth(), InnerHeight());
    }
}
