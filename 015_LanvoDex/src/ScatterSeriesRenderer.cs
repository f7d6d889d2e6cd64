/*
 * Draws a scatter chart series and its legend entries, choosing lines, smoothing and markers from
 * the series' scatter style. The constructor keeps the chart context as a ScatterChartSeries. The
 * three style properties read the scatter style again on every access, and RenderPlot,
 * AddCategoryEntries and AddSeries use them to decide what CurveRenderer draws.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// Drawing rendering scatter series class
/// </summary>
internal partial class ScatterSeriesRenderer : ChartSeriesBuilder
{
    public ScatterSeriesRenderer(DmlChartBase context) : base(context)
    {
        // The context is cast through object, so a context that is not a ScatterChartSeries fails
        // here with an InvalidCastException.
        series = (ScatterChartSeries)(object)context;
    }

    #region Properties

    /// <summary>
    /// Gets whether markers are drawn
    /// </summary>
    private bool LogMarker
    {
        get
        {
            // Markers are on only for Marker, LineMarker and SmoothMarker; any other value,
            // including one not listed, gives false.
            ScatterStyle scatterStyle = series.GetScatterStyle();
            switch (scatterStyle)
            {
            case ScatterStyle.None:
            case ScatterStyle.Line:
            case ScatterStyle.Smooth:
                return false;
            case ScatterStyle.Marker:
            case ScatterStyle.LineMarker:
            case ScatterStyle.SmoothMarker:
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Gets whether lines are drawn
    /// </summary>
    private bool LogLine
    {
        get
        {
            // A style not listed falls through to true, so only None and Marker turn lines off.
            ScatterStyle scatterStyle = series.GetScatterStyle();
            switch (scatterStyle)
            {
            case ScatterStyle.None:
            case ScatterStyle.Marker:
                return false;
            case ScatterStyle.LineMarker:
            case ScatterStyle.SmoothMarker:
            case ScatterStyle.Line:
            case ScatterStyle.Smooth:
                return true;
            }

            return true;
        }
    }

    /// <summary>
    /// Gets whether lines are smoothed
    /// </summary>
    private bool LogSmooth
    {
        get
        {
            // Smoothing is on only for Smooth and SmoothMarker, and it takes effect only when
            // LogLine is true, because it is passed only to AppendCurve.
            ScatterStyle scatterStyle = series.GetScatterStyle();
            switch (scatterStyle)
            {
            case ScatterStyle.Smooth:
            case ScatterStyle.SmoothMarker:
                return true;
            }

            return false;
        }
    }
    #endregion

    #region Methods
    internal override void RenderPlot(IPlaneLayout layout, ChartRenderContext context)
    {
        // For each data point, the data table is updated first and the points are mapped, then the
        // curve, markers and labels are produced from those points.
        foreach (DataPoint dataPoint in series.GetSeriesList())
        {
            DataTable.Update(layout, context);
            PointF[] points = layout.GetPoints(dataPoint);
            if (LogLine)
            {
                // The curve is appended before the markers, so LineMarker gives a straight curve
                // followed by markers and SmoothMarker gives a smoothed curve followed by markers.
                CurveRenderer.AppendCurve(points, context, dataPoint, false, LogSmooth);
            }
            if (LogMarker)
            {
                CurveRenderer.AppendMarkers(points, context, dataPoint);
            }
            // Labels are built from the same mapped points, so they line up with the curve and
            // markers.
            LabelLayout[] labels = LabelLayout.CreateAll(dataPoint, (DmlChartBase)series, context, points);
            this.AddLabels(labels);
        }
    }

    protected override void AddCategoryEntries(LegendLayout legend, ChartRenderContext context)
    {
        // The legend gets LogMarker, so its symbols show a marker only when the plot draws one.
        CurveRenderer.RenderItemsInto((DmlChartBase)series, LogMarker, legend, context);
    }

    protected override void AddSeries(LegendLayout legend, ChartRenderContext context)
    {
        CurveRenderer.AddSeriesLegendEntries((DmlChartBase)series, LogMarker, legend, context);
    }
    #endregion
}
