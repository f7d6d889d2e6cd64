/*
 * Draws a stock chart on a Cartesian plane from up to four series whose labels assign them the
 * open, high, low or close role. CollectSeries sorts the series into those roles and fetches their
 * plotted points and the bar width. RenderPlot then draws lines between high and low when both
 * exist. It draws one up/down bar per point index when open and close both exist, and finally each
 * present series with its curve, markers and labels. The role fields persist between calls and are
 * overwritten only when a matching series is found.
 */
using System.Drawing;

using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ChartSeriesRenderer2
	: ChartSeriesBuilder
{
    private readonly StockChart2 chart;
    private float barWidth;

    private DataPoint closeSeries;
    private System.Drawing.PointF[] closePoints;

    private DataPoint highSeries;
    private System.Drawing.PointF[] highPoints;

    private DataPoint lowSeries;
    private System.Drawing.PointF[] lowPoints;

    private DataPoint openSeries;
    private System.Drawing.PointF[] openPoints;

    public ChartSeriesRenderer2(DmlChartBase chartModel)
        : base(chartModel)
    {
        this.chart = (StockChart2)chartModel;
    }
    protected override DataPoint UpperSeries()
    {
        return this.highSeries;
    }
    protected override DataPoint LowerSeries()
    {
        return this.lowSeries;
    }
    internal override void RenderPlot(IPlaneLayout plane, ChartRenderContext context)
    {
        base.DataTable().Prepare(plane, context);

        // The cast throws if the plane is not Cartesian, for example the polar plane built for
        // radar charts.
        CartesianPlaneRenderer lineChartRenderer = (CartesianPlaneRenderer)plane;

        this.CollectSeries(lineChartRenderer);

        if (this.UpperSeries() != null && this.LowerSeries() != null)
        {
            if (this.chart.IsDropLinesVisible())
            {
                this.RenderHighLowLines(lineChartRenderer, context);
            }
            this.RenderDropLines(lineChartRenderer, context);
        }
        // Runs to the chart's largest point count, so openPoints and closePoints must hold at
        // least that many entries whenever both series are present.
        for (int i = 0; i < this.chart.GetMaxPointCount(); i++)
        {
            this.DrawUpDownBar(i, context);
        }
        // DrawSeries skips null series; series drawn later are added after earlier ones, open
        // first and low last.
        this.DrawSeries(this.openPoints, this.openSeries, context);
        this.DrawSeries(this.closePoints, this.closeSeries, context);
        this.DrawSeries(this.highPoints, this.highSeries, context);
        this.DrawSeries(this.lowPoints, this.lowSeries, context);
    }
    protected override void AddCategoryEntries(LegendLayout legend, ChartRenderContext context)
    {
        // Categories get no separate entries; the legend lists one entry per series.
        this.AddSeries(legend, context);
    }
    protected override void AddSeries(LegendLayout legend, ChartRenderContext context)
    {
        foreach (DataPoint dataLabel in this.chart.GetSeriesList())
        {
            ChartSeriesElement effectExtentGraphics = ShapeFactory2.CreatePointShape(dataLabel.GetIndex(), dataLabel.GetRenderer().GetMarker(), legend.CenterPoint, context);
            legend.AddEntries(effectExtentGraphics, dataLabel.BuildLabel());
        }
    }

    private void DrawUpDownBar(int index, ChartRenderContext context)
    {
        if (this.openSeries != null && this.closeSeries != null)
        {
            ChartSeriesRenderer2.DrawBar(this.openPoints[index], this.closePoints[index], this.barWidth, this.chart.UpDownBars(), context);
        }
    }
    internal static void DrawBar(PointF openPoint, PointF closePoint, float width, ChartElement2 upDownBars, ChartRenderContext context)
    {
        // Height 0 or more (close Y at or below open Y in value) selects the down style and
        // SecondaryOptions, and a negative height selects the up style and PrimaryOptions.
        // Example: open at (100, 40), close Y 70 and width 8 give a rectangle at x 96, y 40 with
        // height 30 in the down style.
        float height = closePoint.Y - openPoint.Y;
        float x = openPoint.X - width / 2f;
        float y = openPoint.Y;

        RectangleF alignRect = new RectangleF(x, y, width, height);

        ShapeStyleBase theme = default(ShapeStyleBase);
        ElementConfig shapeProperties = default(ElementConfig);
        if (height >= 0f)
        {
            theme = context.StyleResolver().GetDownBarStyle();
        }
        else
        {
            theme = context.StyleResolver().GetUpBarStyle();
        }
        // Without up/down bar settings an empty ElementConfig is used, leaving only the resolved
        // style.
        shapeProperties = new ElementConfig();
        if (upDownBars != null)
        {
            if (height >= 0f)
            {
                shapeProperties = upDownBars.SecondaryOptions;
            }
            else
            {
                shapeProperties = upDownBars.PrimaryOptions;
            }
        }
        {
            PathGeometry2 graphics = PathGeometry2.FromRect2(alignRect);
            TextLayoutHelper.AddSeriesItems(graphics, shapeProperties, theme, 0);
            context.CurrentState().AddChild(graphics);
        }
    }

    private void DrawSeries(PointF[] points, DataPoint series, ChartRenderContext context)
    {
        if (series != null)
        {
            CurveRenderer.AppendCurve(points, context, series, false, false);
            CurveRenderer.AppendMarkers(points, context, series);

            LabelLayout[] parts = LabelLayout.CreateAll(series, this.chart, context, points);
            this.DrawLabels(parts);
        }
    }
    private void CollectSeries(CartesianPlaneRenderer renderer)
    {
        foreach (DataPoint dataLabel in this.chart.GetSeriesList())
        {
            // A series without a label takes no role.
            string label = dataLabel.BuildLabel();
            if (label == null)
            {
                continue;
            }
            // The label is compared with four strings from PdfNamedAction.b, tied to the open,
            // high, low and close roles in that order; only the first matching branch assigns.
            if (label == LanvoDex.Actions.PdfNamedAction.b("", 5))
            {
                this.openSeries = dataLabel;
                this.openPoints = renderer.GetPoints(this.openSeries);
            }
            else if (label == LanvoDex.Actions.PdfNamedAction.b("", 5))
            {
                this.highSeries = dataLabel;
                this.highPoints = renderer.GetPoints(this.highSeries);
            }
            else if (label == LanvoDex.Actions.PdfNamedAction.b("", 5))
            {
                this.lowSeries = dataLabel;
                this.lowPoints = renderer.GetPoints(this.lowSeries);
            }
            else if (label == LanvoDex.Actions.PdfNamedAction.b("", 5))
            {
                this.closeSeries = dataLabel;
                this.closePoints = renderer.GetPoints(this.closeSeries);
            }
        }
        // The bar width comes from the plane's axis scale, using the up/down bar Threshold, or 0
        // when the chart has no up/down bars.
        this.barWidth = renderer.GetAxisScale(1, this.chart.UpDownBars() != null ? this.chart.UpDownBars().Threshold : 0);
    }
}
