/*
 * Lays out and draws a chart's plot area inside bounds computed from the given area and the
 * plotter's palette. Render opens a group shape and has the plotter render its series. It then
 * gets a plane layout per chart, shared by charts with the same axis pair, folds the planes into
 * four common margins and gives those margins back to every plane. Last, it draws the plot-area
 * background and each chart. MeasurePlanes must run before anything reads the margins.
 */
using System.Collections;
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartLayout
{
    private readonly ChartRenderContext context;
    private readonly ChartPlotter plotter;
    private readonly System.Drawing.RectangleF bounds;

    private float bottomMargin;
    private float leftMargin;
    private float rightMargin;
    private float topMargin;

    /// <summary>
    /// Plane layouts keyed by GetAxisKey, or by 0 for charts without axes; filled lazily by
    /// GetPlane and reused by both the measuring and the drawing pass.
    /// </summary>
    private readonly Hashtable planes = new Hashtable();
    internal ChartLayout(ChartPlotter chartPlotter, ChartRenderContext renderContext, System.Drawing.RectangleF area)
    {
        this.bounds = TextLayoutHelper.ComputeBounds(area, chartPlotter.GetPalette(), renderContext);
        this.context = renderContext;
        this.plotter = chartPlotter;
    }
    private float PlotWidth()
    {
        return this.bounds.Width - (this.leftMargin + this.rightMargin);
    }
    private float PlotHeight()
    {
        return this.bounds.Height - (this.topMargin + this.bottomMargin);
    }
    private bool IsInnerLayout()
    {
        if (this.plotter.GetPalette() != null)
        {
            return this.plotter.GetPalette().Target() == LayoutTarget.Inner;
        }
        return false;
    }

    internal void Render()
    {
        ChartSeriesElement clipGraphics = new ChartSeriesElement();
        this.context.PushShape(clipGraphics);

        // Margins are final only after this pass, and DrawPlotArea reads them through
        // GetPlotBounds.
        this.MeasurePlanes();
        this.DrawPlotArea();
        this.DrawCharts();

        // The translation is set after all children are added, so every child is placed relative
        // to the bounds' top-left corner; this is why GetPlotBounds starts at the margins rather
        // than at bounds.X and bounds.Y.
        clipGraphics.Data(new TransformMatrix());
        clipGraphics.Effect().Translate(this.bounds.X, this.bounds.Y);

        this.context.PopShape();
    }

    private void DrawPlotArea()
    {
        RectangleF backWallRect = this.GetPlotBounds();
        PathGeometry2 graphics = PathGeometry2.FromRect2(backWallRect);
        TextLayoutHelper.AddSeriesItems(graphics, this.plotter.GetGrid(), (ShapeStyleBase)this.context.StyleResolver().GetPlotAreaStyle(), 1);
        this.context.CurrentShape().AddChild(graphics);
    }

    private void MeasurePlanes()
    {
        this.plotter.RenderSeries(this.bounds, this.context);

        foreach (DmlChartBase plotArea in this.plotter.GetSeriesItems())
        {
            IPlaneLayout renderer = this.GetPlane(plotArea);

            this.UpdateMargins(renderer);
        }

        // Every plane receives the same final margins, so all planes share one plot rectangle.
        foreach (DictionaryEntry entry in this.planes)
        {
            IPlaneLayout renderer =
                (IPlaneLayout)entry.Value;
            renderer.SetMargins(
                this.leftMargin, this.rightMargin, this.topMargin, this.bottomMargin);
        }
    }
    private void UpdateMargins(IPlaneLayout plane)
    {
        // Margins only grow: each keeps the larger of its current value and a value read from the
        // plane, so after the loop each one holds the maximum over all planes.
        this.leftMargin = System.Math.Max(this.leftMargin, plane.Left());
        this.rightMargin = System.Math.Max(this.rightMargin, plane.Top());
        this.topMargin = System.Math.Max(this.topMargin, plane.Width());
        this.bottomMargin = System.Math.Max(this.bottomMargin, plane.Height());
    }

    private IPlaneLayout GetPlane(DmlChartBase chartModel)
    {
        long chartKey = 0;

        // Charts without axes all share key 0 and a single ChartAreaLayout.
        if (chartModel.HasAxes())
        {
            IChartAxisPair chart = (IChartAxisPair)chartModel;
            chartKey = ChartLayout.GetAxisKey(
                chart.Leading(),
                chart.Trailing());

            // Hashtable returns null for a missing key, so a plane is created only the first time
            // its axis pair is seen; radar charts get a polar layout, all others a Cartesian one.
            if (this.planes[chartKey] == null)
            {
                DmlChartType chartType = chartModel.ChartType();
                if (chartType == DmlChartType.RadarChart)
                {
                    this.planes[chartKey] = new PolarChartRenderer(
                        chart.Leading(),
                        chart.Trailing(),
                        this.context, this.bounds, this.IsInnerLayout());
                }
                else
                {
                    this.planes[chartKey] = new CartesianPlaneRenderer(
                        chart.Leading(),
                        chart.Trailing(),
                        this.context, this.bounds, this.IsInnerLayout());
                }
            }
        }
        else
        {
            if (this.planes[chartKey] == null)
            {
                this.planes[chartKey] = new ChartAreaLayout(this.bounds.Size, this.IsInnerLayout());
            }
        }

        return (IPlaneLayout)this.planes[chartKey];
    }
    private static long GetAxisKey(ChartAxis first, ChartAxis second)
    {
        long high = first.AxisId();
        long low = second.AxisId();
        // The first id goes into the upper 32 bits and the second is added, e.g. ids 1 and 2 give
        // 4294967298, so the order of the pair matters.
        return (high << 32) + low;
    }

    private void DrawCharts()
    {
        foreach (DmlChartBase plotArea in this.plotter.GetSeriesItems())
        {
            this.DrawChart(plotArea);
        }
    }
    private void DrawChart(DmlChartBase chartModel)
    {
        IPlaneLayout renderer = this.GetPlane(chartModel);

        renderer.DrawThirdLayer();

        ChartSeriesElement backRegionClipGraphics = new ChartSeriesElement();
        backRegionClipGraphics.Parent(
            PathGeometry2.FromRect2(renderer.DrawSecondLayer()));
        this.context.PushShape(backRegionClipGraphics);

        chartModel.RenderPlot(renderer, this.context);

        this.context.PopShape();

        // Labels are added after the pop, so they are not placed under the element that wraps the
        // plot.
        chartModel.RenderLabels(this.context);

        // The same plane object is handed to every chart with that axis pair, so it is reset after
        // each chart.
        renderer.Reset();
    }
    internal RectangleF GetPlotBounds()
    {
        return new RectangleF(this.leftMargin, this.topMargin,
            this.PlotWidth(), this.PlotHeight());
    }
}
