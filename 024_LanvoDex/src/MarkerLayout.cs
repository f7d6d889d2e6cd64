/*
 * Builds a box and three points on its vertical middle, all scaled from one size value, and widens
 * the box when any chart item calls for it. The constructor is private, so Create and CreateEmpty
 * are the only ways to get an instance; CreateEmpty's zero-sized box makes IsEmpty true.
 */
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;

internal class MarkerLayout
{
    private readonly RectangleF boundsField;

    private readonly PointF leftField;
    
    private readonly PointF rightField;

    private readonly PointF textCenterPointField;

    private MarkerLayout(RectangleF bounds, PointF left, PointF right, PointF textCenter)
    {
        boundsField = bounds;
        leftField = left;
        rightField = right;
        textCenterPointField = textCenter;
    }

    internal static MarkerLayout Create(ChartItemSource source, float scale, bool isVertical)
    {
        // The default is a square 0.6*scale wide, offset by 0.4*scale on both axes; for example,
        // scale 10 gives a 6x6 box at (4,4).
        var width = scale * 0.6f;
        var height = width;
        var y = scale * 0.4f;
        var x = y;

        // Items can only set the width to 2*scale and never narrow it, so one matching item is
        // enough and item order doesn't matter.
        foreach (ChartItem item in source.GetItems())
        {
            switch (item.GetChartType())
            {
                case DmlChartType.LineChart:
                case DmlChartType.Line3DChart:
                case DmlChartType.ScatterChart:
                    width = scale * 2f;
                    break;
                case DmlChartType.RadarChart:
                    // Radar items widen the box only when their state is not None, and the cast
                    // requires each radar item to be a ChartItemState.
                    if (((ChartItemState)item).GetState() != ChartItemStateKind.None)
                    {
                        width = scale * 2f;
                    }
                    break;
            }

            if (isVertical && ChartItemFilter.Matches(item))
            {
                width = scale * 2f;
            }
        }

        var bounds = new RectangleF(x, y, width, height);

        // With scale 10 and a widened box, the height is 6 and the middle y is 7, giving left
        // (4,7), right (24,7) and text center (14,7).
        var center = bounds.Top + height/2f;
        var left = new PointF(x, center);
        var right = new PointF(x + width, center);
        var textCenterPoint = new PointF(x + width/2f, center);

        return new MarkerLayout(bounds, left, right, textCenterPoint);
    }

    internal static MarkerLayout CreateEmpty()
    {
        return new MarkerLayout(RectangleF.Empty,PointF.Empty,PointF.Empty,PointF.Empty);
    }

    internal bool IsEmpty
    {
        get { return boundsField.IsEmpty; }
    }

    internal RectangleF Bounds
    {
        get { return boundsField; }
    }

    internal PointF LeftPoint
    {
        get { return leftField; }
    }

    internal PointF RightPoint
    {
        get { return rightField; }
    }

    internal PointF CenterPoint
    {
        get { return textCenterPointField; }
    }
}
