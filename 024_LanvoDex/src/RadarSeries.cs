/*
 * Draws radar chart series, letting the chart's radar style choose between this class's own
 * drawing, BezierCurveRenderer, and the base class. For each series it converts the values to
 * points, closes the polygon by repeating the first point, draws the outline or filled area, adds
 * markers when the style is Marker, and places labels on the closed points. The group-level
 * overrides use BezierCurveRenderer unless the style is Filled, in which case the base class
 * handles them.
 */
using System.Collections.Generic;
using System.Drawing;

using LanvoDex;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class RadarSeries : ChartRendererBase
{
    private RadarChart2 chart;
    public RadarSeries(ChartBase chartBase) : base(chartBase)
    {
        this.chart = (RadarChart2)chartBase;
    }

    protected override void __n5feceb66ffc86f38d952786c(IPlaneLayout layout, ChartContext chartContext) {
        foreach (ChartSeries series in this.chart.GetSeries())
        {
            PointF[] points = layout.ConvertPoints(series);
            PointF[] closedPoints = new PointF[points.Length + 1];
            points.CopyTo(closedPoints, 0);
            // Repeating the first point closes the outline. If a series yields no points, the
            // array holds a single default (0, 0) point.
            closedPoints[closedPoints.Length - 1] = closedPoints[0];
            BezierCurveRenderer.RenderCurveSegment(closedPoints, true, chartContext, series, this.IsFilled(), series.aqmi());
            if (this.IsMarker())
            {
                BezierCurveRenderer.__n5feceb66ffc86f38d952786c(closedPoints, chartContext, series);
            }
            // Labels are built from the closed array, so the repeated first point is included.
            LabelLayout[] labels = LabelLayout.CreateForPoints(this.RenderState(), series, closedPoints);
            this.__n5feceb66ffc86f38d952786c(labels);
        }
    }

    protected override void __n5feceb66ffc86f38d952786c(GroupContext groupContext, ChartContext chartContext) {
        if (!this.IsFilled())
        {
            BezierCurveRenderer.RenderSegments(this.chart, this.IsMarker(), groupContext, chartContext);
        }
        else
        {
            base.__n5feceb66ffc86f38d952786c(groupContext, chartContext);
        }
    }

    protected override void RenderAllSeries(GroupContext groupContext, ChartContext chartContext) {
        if (!this.IsFilled())
        {
            BezierCurveRenderer.__n5feceb66ffc86f38d952786c(this.chart, this.IsMarker(), groupContext, chartContext);
        }
        else
        {
            base.RenderAllSeries(groupContext, chartContext);
        }
    }
	
	private bool IsMarker()
    {
        return this.chart.RadarStyle() == RadarStyle.Marker;
    }
	
	private bool IsFilled()
    {
        return this.chart.RadarStyle() == RadarStyle.Filled;
    }
}
