using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// 显示雷达图
/// </summary>
internal class RadarChartRenderer : RendererBase
{
    private RadarChartModel model;

    ///<summary>雷达图</summary>
    public RadarChartRenderer(ChartContext master)
        : base(master)
    {
        model = (RadarChartModel)master;
    }
    protected override void RenderSeries(Canvas3 plotData, RenderContext layout)
    {
        //A list of series
        foreach (ActionBuilder series in model.GetSeries())
        {
            PointF[] points = plotData.GetSeriesPoints(series);
            // The extra slot repeats the first point so the outline closes; three points become
            // four, the last equal to the first.
            PointF[] allPoints = new PointF[points.Length + 1]; //Add one more point to close the line 
            points.CopyTo(allPoints, 0);
            allPoints[allPoints.Length - 1] = allPoints[0];
            // Fills the closed path only when the radar style is Filled.
            ChartDrawing.DrawPath(allPoints, true, layout, series, IsFilled, series.GetFormat());
            if (IsMarker)
            {
                ChartDrawing.DrawOutline(allPoints, layout, series);
            }

            // Markers get the closing point too, so the first point appears twice in that array.
            ChartShape[] markers = ChartShape.CreateMarkers(GetContext(), series, allPoints);
            AddShapes(markers);
        }
    }
    #region Provide different render method according to how the chart looks
    protected override void PaintArea(Scene path, RenderContext layout)
    {
        // Unfilled styles draw their own path and pass the marker flag; the Filled style uses the
        // base painting.
        if (!IsFilled)
        {
            ChartDrawing.DrawPath(model, IsMarker, path, layout);
        }
        else
        {
            base.PaintArea(path, layout);
        }
    }
    protected override void PaintLine(Scene path, RenderContext layout)
    {
        if (!IsFilled)
        {
            ChartDrawing.DrawOutline(model, IsMarker, path, layout);
        }
        else
        {
            base.PaintLine(path, layout);
        }
    }

    /// <summary>
    /// The styling has the 'Marker' RadarStyle, which means draw the marker for every data points 
    /// </summary>
    private bool IsMarker
    {
        get { return model.GetRadarStyle() == RadarStyle.Marker; }
    }
    /// <summary>
    /// The styling has the 'Filled' RadarStyle, which means fill the shapes
    /// </summary>
    private bool IsFilled
    {
        get { return model.GetRadarStyle() == RadarStyle.Filled; }
    }
    #endregion
} 
