/*
 * Computes the box and three anchor points where a chart legend entry draws its sample, from a
 * base size and the series in a layout. Create widens the box when any series needs a line-style
 * sample. CreateEmpty and IsEmpty mark the case with no box.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class LegendGeometry
{
    #region Fields
    private readonly RectangleF bounds = RectangleF.Empty;
    private readonly PointF legendLeft = PointF.Empty;
    private readonly PointF legendRight = PointF.Empty;
    private readonly PointF legendCenter = PointF.Empty;
    #endregion

    #region Constructors
    private LegendGeometry(RectangleF bounds, PointF legendLeft, PointF legendRight, PointF legendCenter)
    {
        this.bounds = bounds;
        this.legendLeft = legendLeft;
        this.legendRight = legendRight;
        this.legendCenter = legendCenter;
    }
    #endregion

    #region Methods
    internal static LegendGeometry Create(ChartLayoutEngine2 layout, float size, bool considerPoints)
    {
        // The defaults give a square 0.6 x size box offset 0.4 x size from the origin, so size 10
        // gives (4, 4, 6, 6); only the width can change below.
        float legendWidth = size * 0.6F;
        float legendHeight = legendWidth;

        float left = size * 0.4F;
        float top = left;

        foreach (ChartBase item in layout.Series)
        {
            DmlChartType chartType = item.__n5feceb66ffc86f38d952786c();
            switch (chartType)
            {
                case DmlChartType.LineChart:
                case DmlChartType.Line3DChart:
                case DmlChartType.ScatterChart:
                    // Widening sticks: once any series sets the width to 2 x size, later series
                    // never narrow it back, so one such series widens the box for all.
                    legendWidth = size * 2;
                    break;
                case DmlChartType.RadarChart:
                    if (((RadarChart2)item).RadarStyle != 0)
                    {
                        legendWidth = size * 2;
                    }
                    break;
            }

            if (considerPoints && ChartSeriesRenderer.HasSeriesPoints(item))
            {
                legendWidth = size * 2;
            }
        }

        RectangleF bounds = new RectangleF(
            left,
            top,
            legendWidth,
            legendHeight);

        // The anchors sit on the box's vertical middle; for size 10 widened to 20, middleY is 7,
        // giving left (4, 7), right (24, 7) and center (14, 7).
        float middleY = top + (legendHeight / 2);
        PointF legendLeft = new PointF(left, middleY);
        PointF legendRight = new PointF(left + legendWidth, middleY);
        PointF legendCenter = new PointF(left + legendWidth / 2, middleY);

        return new LegendGeometry( bounds, legendLeft, legendRight, legendCenter);
    }

    internal static LegendGeometry CreateEmpty()
    {
        return new LegendGeometry( RectangleF.Empty, PointF.Empty, PointF.Empty, PointF.Empty);
    }
    #endregion

    #region Properties
    internal bool IsEmpty
    {
        // True for CreateEmpty and also when size is zero or negative, because RectangleF counts a
        // non-positive width or height as empty.
        get { return this.bounds.IsEmpty; }
    }

    internal RectangleF Bounds
    {
        get { return this.bounds; }
    }

    internal PointF LeftAnchor
    {
        get { return this.legendLeft; }
    }

    internal PointF RightAnchor
    {
        get { return this.legendRight; }
    }

    internal PointF CenterAnchor
    {
        get { return this.legendCenter; }
    }
    #endregion
}
