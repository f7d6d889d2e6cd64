/*
 * Renders radar chart series. For each series it closes the polygon of corner points, fills or
 * outlines it through the radar helper and draws markers in marker style. It then queues path
 * painters for the base class. DrawSeries and DrawPoints use the radar helper for every style
 * except filled, which falls back to the base drawing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;

internal class RadarChartRenderer : PathRendererBase
{
    readonly RadarChartSeries radarChart;
    public RadarChartRenderer(ChartSeriesBase chart) : base(chart)
    {
        radarChart = (RadarChartSeries)chart;
    }

    /// <summary>
    /// Both flags read the series style on every access. Since each compares the same RadarStyle
    /// value, at most one of them is true.
    /// </summary>
    private bool IsMarker
    {
        get { return radarChart.RadarStyle == RadarStyle.Marker; }
    }

    private bool IsFilled
    {
        get { return radarChart.RadarStyle == RadarStyle.Filled; }
    }

    internal override void Render(RenderContext context, ThemeSource theme)
    {
        SeriesData series;
        PointF[] points;
        // The enumerator is walked by hand and disposed in finally when it implements IDisposable,
        // which matches what foreach does.
        IEnumerator enumerator = radarChart.Series.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                series = (SeriesData)enumerator.Current;
                PointF[] corners = context.GetPoints(series);
                // One extra slot repeats the first corner so the outline closes. For corners A, B
                // and C the path is A, B, C, A.
                points = new PointF[corners.Length + 1];
                corners.CopyTo(points, 0);
                points[points.Length - 1] = points[0];

                // IsFilled chooses between filling and outlining, and the series passes its own
                // smoothing flag.
                RadarPathHelper.FillPath(points, theme, series, IsFilled, series.IsSmooth());

                if (IsMarker)
                {
                    RadarPathHelper.DrawPoints(points, theme, series);
                }

                PathPainter[] painters = PathPainter.Create(series, (ChartSeriesBase)radarChart, theme, points);
                AddPainters(painters);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
    }

    /// <summary>
    /// Filled radars use the base path drawing. Every other style, marker included, writes its
    /// segments through the helper along with the marker flag.
    /// </summary>
    protected override void DrawSeries(PathWriter writer, ThemeSource theme)
    {
        if (!IsFilled)
        {
            RadarPathHelper.EmitSegments((ChartSeriesBase)radarChart, IsMarker, writer, theme);
            return;
        }

        base.DrawSeries(writer, theme);
    }

    /// <summary>
    /// Uses the same style split as DrawSeries, applied to the point items.
    /// </summary>
    protected override void DrawPoints(PathWriter writer, ThemeSource theme)
    {
        if (!IsFilled)
        {
            RadarPathHelper.EmitItems((ChartSeriesBase)radarChart, IsMarker, writer, theme);
            return;
        }

        base.DrawPoints(writer, theme);
    }
}
