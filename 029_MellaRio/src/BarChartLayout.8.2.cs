/*
 * Computes 2D anchor points for bar labels relative to the header's axis value gab(), draws queued
 * label text centred on anchors, and draws one data point as a tube or radar curve with start and
 * end ratios taken from a gap. ComputeLabelPosition and ComputeEdgeLabelPoint both turn a distance
 * from the axis into a doubled offset plus an edge code for ChartPainter2.ayir. DrawLabels reads
 * each queued entry as series index, point index and centre, measuring each cell before drawing
 * it. LayoutLabels keeps no shared state and passes its ratios straight to DrawTube or
 * DrawRadarCurve.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial struct BarChartLayout
{
    /// <summary>
    /// The X comes from the edge-specific ayir point, while the Y comes from a fixed offset-1,
    /// edge-0 point lifted by half of the height plus the depth slant.
    /// </summary>
    private static PointF ComputeLabelPosition(ChartData data, float center, float height, float depth,
                float start, float length)
    {
        PointF labelPoint;
        PointF basePoint;
        float end;
        float axis;
        float offset;
        float slant;
        int edge;
        end = start + length;
        axis = data.GetHeader().gab();
        // The edge code depends on which side of the axis the end lies and on the bar's direction.
        // For example, start 10, length -4 and axis 8 give end 6 and offset 4; since start > end,
        // the edge is 0.
        if (end <= axis)
        {
            offset = 2f * (axis - end);
            edge = start > end ? 0 : 3;
        }
        else
        {
            offset = 2f * (end - axis);
            edge = start > end ? 1 : 2;
        }
        labelPoint = ChartPainter2.ayir(data, center, offset, depth, edge);
        basePoint = ChartPainter2.ayir(data, center, 1f, depth, 0);
        // GetMargin is used as an angle in degrees, so the depth is projected by its sine. A
        // margin of 0 adds no slant.
        slant = depth * (float)Math.Sin(data.GetMargin() * Math.PI / 180);
        return new PointF(labelPoint.X, basePoint.Y - (height + slant) / 2f);
    }

    private static PointF ComputeEdgeLabelPoint(ChartData data, float center, float width, float depth,
        float start, float length)
    {
        // Uses the bar's midpoint. For example, start 2, length 4 and axis 8 give a midpoint of 4,
        // an offset of 8 and edge 0; a midpoint exactly on the axis takes the edge-0 branch with
        // offset 0.
        start += length/2f;
        if (start <= data.GetHeader().gab())
        {
            return ChartPainter2.ayir(data, center - width/2f,
                2f*(data.GetHeader().gab() - start), depth, 0);
        }
        return ChartPainter2.ayir(data, center - width/2f,
            2f*(start - data.GetHeader().gab()), depth, 1);
    }

    /// <summary>
    /// Each labels entry must be an object[] of {int series index, int point index, PointF centre}.
    /// Any other shape throws on the casts.
    /// </summary>
    private static void DrawLabels(Canvas context, ChartData data, ArrayList labels)
    {
        SeriesCollection series;
        int index;
        object[] entry;
        int seriesIndex;
        int pointIndex;
        PointF center;
        SizeF size;
        RectangleF bounds;
        series = data.GetPictures();
        for (index = 0; index < labels.Count; index++)
        {
            entry = (object[])labels[index];
            seriesIndex = (int)entry[0];
            pointIndex = (int)entry[1];
            center = (PointF)entry[2];
            series.apay(seriesIndex).kzv();
            // The size is measured first so the draw rectangle can be centred. For example, a
            // 20x10 cell at (50,30) gets bounds (40,25,20,10).
            size = CellTextLayout.MeasureCell(context, data.GetTopSection(), series, seriesIndex, pointIndex, 
                (int)data.GetHeader().fzx());
            bounds = new RectangleF(center.X - size.Width/2f, center.Y - size.Height/2f, size.Width, 
                size.Height);               
            CellTextLayout.DrawCellInBounds(context, data.GetTopSection(), series, seriesIndex, pointIndex, bounds);
        }
    }

    private static void LayoutLabels(Canvas context, DataPoint3 point, ChartData data, 
        float x, float y, float width, 
        float height, float depth, double gap)
    {
        DataSeries3 series;
        double startRatio;
        double endRatio;
        double first;
        double second;
        double offset;
        double basis;
        series = point.vuh().nai();
        startRatio = 1; endRatio = 1;
        // Cases bu, bu2 and bu3 draw a tube, and cases bu4, bu5 and bu6 draw a radar curve. Any
        // other value draws nothing. Both ratios start at 1, which bu and bu4 use unchanged.
        switch (series.__ne629fa6598d732768f7c726b())
        {
            case LabelPosition2.bu:
                DrawTube(context, point, data, x, y, width, height, depth, (float)startRatio, (float)endRatio);
                return;
            case LabelPosition2.bu2:
                // Neither flag set leaves startRatio 0 with endRatio 1.
                if (series.lav() || series.lax())
                {
                    ChartPainter2.ayiq(series.lap(), point.vuo(), out first, out second);
                    offset = point.__n8527a891e224136950ff32ca();
                    // The sign of the point's offset picks which bound is the basis. A basis of 0
                    // keeps both ratios at 1 and avoids division by zero. For example, basis 10,
                    // gap 2 and offset 1 give a startRatio of 0.8 and an endRatio of 0.9.
                    basis = offset > 0 ? first : second;
                    startRatio = basis == 0 ? 1 : (basis - gap)/basis;
                    endRatio = basis == 0 ? 1 : (basis - (gap - offset))/basis;
                }
                else
                {
                    startRatio = 0;
                }
                DrawTube(context, point, data, x, y, width, height, depth, (float)startRatio, (float)endRatio);
                return;
            case LabelPosition2.bu3:
                // Unlike bu2, lav uses the ayir overload and lax uses ayiq. With neither flag set,
                // the start ratio comes from the point itself.
                if (series.lav())
                {
                    ChartPainter2.ayir(series.lap(), point.vuo(), out first, out second);
                    offset = point.__n8527a891e224136950ff32ca();
                    basis = offset > 0 ? first : second;
                    startRatio = basis == 0 ? 1 : (basis - gap)/basis;
                    endRatio = basis == 0 ? 1 : (basis - (gap - offset))/basis;
                }
                else if (series.lax())
                {
                    ChartPainter2.ayiq(series.lap(), point.vuo(), out first, out second);
                    offset = point.__n8527a891e224136950ff32ca();
                    basis = offset > 0 ? first : second;
                    startRatio = basis == 0 ? 1 : (basis - gap)/basis;
                    endRatio = basis == 0 ? 1 : (basis - (gap - offset))/basis;
                }
                else
                {
                    startRatio = ((float)ChartPainter2.ayir(point));
                    endRatio = 1;
                }
                DrawTube(context, point, data, x, y, width, height, depth, (float)startRatio, (float)endRatio);
                return;
            case LabelPosition2.bu4:
                DrawRadarCurve(context, point, data, x, y, width, height, depth, (float)startRatio, (float)endRatio);
                return;
            case LabelPosition2.bu5:
                // Same ratio rules as bu2, but drawn as a radar curve.
                if (series.lav() || series.lax())
                {
                    ChartPainter2.ayiq(series.lap(), point.vuo(), out first, out second);
                    offset = point.__n8527a891e224136950ff32ca();
                    basis = offset > 0 ? first : second;
                    startRatio = basis == 0 ? 1 : (basis - gap)/basis;
                    endRatio = basis == 0 ? 1 : (basis - (gap - offset))/basis;
                }
                else
                {
                    startRatio = 0;
                }
                DrawRadarCurve(context, point, data, x, y, width, height, depth, (float)startRatio, (float)endRatio);
                return;
            case LabelPosition2.bu6:
                // Same ratio rules as bu3, but drawn as a radar curve.
                if (series.lav())
                {
                    ChartPainter2.ayir(series.lap(), point.vuo(), out first, out second);
                    offset = point.__n8527a891e224136950ff32ca();
                    basis = offset > 0 ? first : second;
                    startRatio = basis == 0 ? 1 : (basis - gap)/basis;
                    endRatio = basis == 0 ? 1 : (basis - (gap - offset))/basis;
                }
                else if (series.lax())
                {
                    ChartPainter2.ayiq(series.lap(), point.vuo(), out first, out second);
                    offset = point.__n8527a891e224136950ff32ca();
                    basis = offset > 0 ? first : second;
                    startRatio = basis == 0 ? 1 : (basis - gap)/basis;
                    endRatio = basis == 0 ? 1 : (basis - (gap - offset))/basis;
                }
                else
                {
                    startRatio = ((float)ChartPainter2.ayir(point));
                    endRatio = 1;
                }
                DrawRadarCurve(context, point, data, x, y, width, height, depth, (float)startRatio, (float)endRatio);
                return;
        }
    }
}
