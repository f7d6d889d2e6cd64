/// <summary>
/// Draws each series of a bar chart as filled rectangles, either side by side within each category
/// or stacked, depending on the chart's grouping. Render picks a layout, and each layout maps a
/// point's x and y values to a canvas end point and passes a start and end point to DrawBar.
/// DrawBar sizes the rectangle with GetBarBounds, styles and emits the path, then records a data
/// point. Each layout sets barWidth before its first DrawBar call, and GetBarBounds reads that
/// field, so this order must hold.
/// </summary>
internal class BarSeriesRenderer : ChartRendererBase
{
    private BarChart chart;
    
    private float barWidth;
    
    public BarSeriesRenderer(ChartContext context) : 
            base(context)
    {
        // The context must be a BarChart, or this cast throws InvalidCastException.
        this.chart = ((BarChart)(context));
    }
    
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection Direction
    {
        get
        {
            return this.chart.fnr();
        }
    }
    
    internal override void Render(ChartGraphics graphics, RenderOptions options)
    {
        LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping grouping = this.chart.fnu();
        // Stacked and PercentStacked take the same path here, and every other grouping value falls
        // through to the clustered layout.
        switch (grouping)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.Stacked:
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.PercentStacked:
                this.RenderStacked(((ChartCanvas)(graphics)), options);
                break;
            default:
                this.RenderClustered(((ChartCanvas)(graphics)), options);
                break;
        }
        // The base call runs after the bars of either layout have been drawn.
        base.hho().irv(graphics, options);
    }
    
    private void RenderClustered(ChartCanvas canvas, RenderOptions options)
    {
        System.Drawing.PointF origin;
        int seriesIndex;
        // The width is computed for the full series count, so each category slot fits one bar per
        // series.
        this.barWidth = canvas.abou(this.chart.fnh().Count, this.chart.fns());
        origin = canvas.__nef2d127de37b942baad06145();
        for (seriesIndex = 0; (seriesIndex < this.chart.fnh().Count); seriesIndex = (seriesIndex + 1))
        {
            ChartSeries series = ((ChartSeries)(this.chart.fnh()[seriesIndex]));
            for (int pointIndex = 0; (pointIndex < series.abrp()); pointIndex = (pointIndex + 1))
            {
                DataValues xValue = series.abrm().advu(pointIndex);
                DataValues yValue = series.abrn().advu(pointIndex);
                System.Drawing.PointF end;
                // When the x or y value is missing, the bar ends at the origin, so a zero-length
                // bar is still drawn and recorded.
                if (((xValue == null) || (yValue == null)))
                {
                    end = origin;
                }
                else
                {
                    end = canvas.__n4b227777d4dd1fc61c6f884f(xValue.__n5feceb66ffc86f38d952786c(), yValue.__n5feceb66ffc86f38d952786c());
                }
                // The series count and index let GetBarBounds shift this bar to its own place
                // within the group.
                this.DrawBar(this.chart.fnh().Count, seriesIndex, pointIndex, origin, end, series, options);
            }
        }
    }
    
    private void RenderStacked(ChartCanvas canvas, RenderOptions options)
    {
        // Stacked bars share one slot, so the width is computed as if there were a single series.
        this.barWidth = canvas.abou(1, this.chart.fns());
        System.Drawing.PointF[] baselines = CreateBaselines(this.chart, canvas);
        foreach (ChartSeries series in this.chart.fnh())
        {
            for (int pointIndex = 0; (pointIndex < series.abrp()); pointIndex = (pointIndex + 1))
            {
                DataValues xValue = series.abrm().advu(pointIndex);
                DataValues yValue = series.abrn().advu(pointIndex);
                // A missing value leaves the stack where the previous series ended.
                System.Drawing.PointF end = xValue != null && yValue != null ? canvas.__n4b227777d4dd1fc61c6f884f(xValue.__n5feceb66ffc86f38d952786c(), yValue.__n5feceb66ffc86f38d952786c()) : baselines[pointIndex];
                // A count of 1 and index 0 make the offset zero, so every series at this point
                // draws in the same slot, from the current baseline to its end.
                this.DrawBar(1, 0, pointIndex, baselines[pointIndex], end, series, options);
                // This end becomes the next series' start at the same point index.
                baselines[pointIndex] = end;
            }
        }
    }
    
    private static System.Drawing.PointF[] CreateBaselines(BarChart chart, ChartCanvas canvas)
    {
        // The array is indexed by point index, so every series must have fewer points than this
        // length.
        System.Drawing.PointF[] baselines = new System.Drawing.PointF[(chart.fnn())];
        // Every baseline starts at the same canvas point, which is mapped with a y value of 0.
        System.Drawing.PointF origin = canvas.__n4b227777d4dd1fc61c6f884f(chart.__n4b227777d4dd1fc61c6f884f().mib(), 0.0F);
        for (int index = 0; (index < baselines.Length); index = (index + 1))
        {
            baselines[index] = origin;
        }
        return baselines;
    }
    
    private void DrawBar(int seriesCount, int seriesIndex, int pointIndex, System.Drawing.PointF start, System.Drawing.PointF end, ChartSeries series, RenderOptions options)
    {
        System.Drawing.RectangleF bounds = this.GetBarBounds(seriesCount, seriesIndex, start, end);
        PsGraphicsPath path = PsGraphicsPath.fig(bounds);
        ShapeStyler.wiw(path, series.abrw().kqw(pointIndex).ozl(), ((ShapeFill)(options.uzy().iun())), series.abrg());
        options.uzx().fhv(((Shape)(path)));
        BarDataPoint dataPoint = BarDataPoint.abqm(pointIndex, series, this.chart, options, bounds, start, end);
        this.__n5feceb66ffc86f38d952786c(dataPoint);
    }
    
    private System.Drawing.RectangleF GetBarBounds(int seriesCount, int seriesIndex, System.Drawing.PointF start, System.Drawing.PointF end)
    {
        // Worked example: with barWidth 10 and 3 series, groupWidth is 30.
        float groupWidth = (this.barWidth * seriesCount);
        float offset;
        float left;
        float top;
        float x;
        float y;
        float width;
        float height;
        // When this flag is set, offsets count from the far end of the group, so series 0 of 3
        // gets offset 20 instead of 0.
        if (this.chart.__n4b227777d4dd1fc61c6f884f().mig())
        {
            offset = (groupWidth - (this.barWidth * (seriesIndex + 1)));
        }
        else
        {
            offset = (this.barWidth * seriesIndex);
        }
        if ((this.Direction == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Column))
        {
            // This centres the group on the end point: with end.X 100, the group spans 85 to 115,
            // and series 1 (offset 10) spans 95 to 105.
            left = (end.X - (groupWidth / 2.0F));
        }
        else
        {
            left = start.X;
        }
        if ((this.Direction == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Bar))
        {
            // For horizontal bars, series 0 with end.Y 100 gets top 105 and spans 105 to 115,
            // while higher indexes move up by one barWidth each.
            top = ((end.Y + (groupWidth / 2.0F)) - this.barWidth);
        }
        else
        {
            top = start.Y;
        }
        if ((this.Direction == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Column))
        {
            x = (left + offset);
        }
        else
        {
            x = left;
        }
        if ((this.Direction == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Bar))
        {
            y = (top - offset);
        }
        else
        {
            y = end.Y;
        }
        if ((this.Direction == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Column))
        {
            width = this.barWidth;
        }
        else
        {
            // For horizontal bars, the length runs from start.X to end.X and can be negative when
            // the end lies left of the start.
            width = (end.X - start.X);
        }
        if ((this.Direction == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BarDirection.Bar))
        {
            height = this.barWidth;
        }
        else
        {
            // The height is positive when the end lies above the start on a canvas whose y axis
            // points down.
            height = (start.Y - end.Y);
        }
        return new System.Drawing.RectangleF(x, y, width, height);
    }
}
