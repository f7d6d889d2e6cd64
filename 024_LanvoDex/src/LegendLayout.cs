/*
 * Works out where a chart legend's key symbol sits, scaled from a bar width, and exposes its
 * rectangle and three label anchors on the symbol's vertical middle. Create derives one layout
 * from the model's series; CreateEmpty gives a layout whose bounds report empty. Instances do not
 * change after construction.
 */
using System; 
using System.Drawing; 
using System.Linq; 
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts; 
internal class LegendLayout
{
    #region Fields

    private readonly RectangleF bounds = RectangleF.Empty;
    private readonly PointF labelLeftPosition = PointF.Empty;
    private readonly PointF labelRightPosition = PointF.Empty;
    private readonly PointF labelCenterPosition = PointF.Empty;

    #endregion

    #region Constructors

    private LegendLayout(RectangleF bounds, PointF labelLeftPosition, PointF labelRightPosition, PointF labelCenterPosition)
    {
        this.bounds = bounds;
        this.labelLeftPosition = labelLeftPosition;
        this.labelRightPosition = labelRightPosition;
        this.labelCenterPosition = labelCenterPosition;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Starts with a square 0.6 bar widths wide, inset 0.4 bar widths from top and left. Any
    /// qualifying series stretches only the width to 2 bar widths, and nothing narrows it again.
    /// Example: barWidth 10 gives top=left=4, height 6, width 6 or 20.
    /// </summary>
    internal static LegendLayout Create(AxisCollection model, 
        float barWidth, bool shouldTakeLastPoint)
    {
        float width = barWidth * 0.6F;
        float height = width;

        float top = barWidth * 0.4F;
        float left = top;

        foreach (ChartHost seriesInfo in model.GetSeries())
        {
            switch (seriesInfo.ChartType)
            {
                case DmlChartType.LineChart:
                case DmlChartType.Line3DChart:
                case DmlChartType.ScatterChart:
                    width = barWidth * 2.0F;
                    break;
                case DmlChartType.StockChart:
                    break;
                case DmlChartType.RadarChart:
                    if ((int)((SeriesInfo)(object)seriesInfo).Count() != 0)
                    {
                        width = barWidth * 2.0F;
                    }
                    break;
            }

            // This check runs for every series whatever its chart type, so it can widen a stock
            // series too.
            if (shouldTakeLastPoint && SeriesFilter.IsApplicable(seriesInfo))
            {
                width = barWidth * 2.0F;
            }
        }

        var bounds = new System.Drawing.RectangleF(left, top, width, height);

        // With barWidth 10 and a widened key, labelY is 7 and the left, center and right x are 4,
        // 14 and 24.
        float labelY = top + height / 2;
        var labelLeftPosition = new System.Drawing.PointF(left, labelY);
        var labelRightPosition = new System.Drawing.PointF(left + width, labelY);
        var labelCenterPosition = new System.Drawing.PointF(left + width / 2, labelY);

        return new LegendLayout(bounds, labelLeftPosition, labelRightPosition, labelCenterPosition);
    }

    internal static LegendLayout CreateEmpty()
    {
        return new LegendLayout(System.Drawing.RectangleF.Empty, System.Drawing.PointF.Empty, System.Drawing.PointF.Empty, System.Drawing.PointF.Empty);
    }
    #endregion

    #region Properties


    /// <summary>
    /// RectangleF.IsEmpty is true when width or height is not positive, so a zero barWidth also
    /// reports empty.
    /// </summary>
    internal bool IsBoundsEmpty
    {
        get { return bounds.IsEmpty; }
    }

    internal System.Drawing.RectangleF Bounds
    {
        get { return bounds; }
    }

    internal System.Drawing.PointF LeftAnchor
    {
        get { return labelLeftPosition; }
    }

    internal System.Drawing.PointF RightAnchor
    {
        get { return labelRightPosition; }
    }

    internal System.Drawing.PointF CenterAnchor
    {
        get { return labelCenterPosition; }
    }

    #endregion
}
