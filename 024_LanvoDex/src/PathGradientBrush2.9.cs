/*
 * Holds the settings of a path-gradient brush: an ArcPath color source, a focus point, a point
 * array, a boundary point and a center offset. Each is a plain field with a get/set pair. The
 * constructor sets the source and the focus, then passes WrapMode.Clamp to the inherited qgt.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal class PathGradientBrush2 : BrushBase
{
    private ArcPath colorSource;

    private PointF focusPoint;

    private PointData[] points;

    private PointData boundaryPoint;

    private PointF centerOffset;

    public PathGradientBrush2(ArcPath path, PointF focus)
        : base(PsBrushType.PathGradient)
    {
        this.SetColorSource(path);
        this.SetFocusPoint(focus);
        this.qgt(WrapMode.Clamp);
    }

    public ArcPath GetColorSource()
    {
        return colorSource;
    }

    public void SetColorSource(ArcPath value)
    {
        colorSource = value;
    }

    public PointF GetFocusPoint()
    {
        return focusPoint;
    }

    public void SetFocusPoint(PointF value)
    {
        focusPoint = value;
    }

    public PointData[] GetPoints()
    {
        return points;
    }

    /// <summary>
    /// Stores the array reference as given, so later changes the caller makes to its elements show
    /// through GetPoints.
    /// </summary>
    public void SetPoints(PointData[] value)
    {
        points = value;
    }

    public PointData GetBoundaryPoint()
    {
        return boundaryPoint;
    }

    public void SetBoundaryPoint(PointData value)
    {
        boundaryPoint = value;
    }

    public PointF GetCenterOffset()
    {
        return centerOffset;
    }

    public void SetCenterOffset(PointF value)
    {
        centerOffset = value;
    }
}
