/*
 * Holds the data for a path-gradient brush: a GraphicsPath2, a center point, surround colors, a
 * focus color and a focus offset, each exposed through a plain get/set pair. The constructor sets
 * the brush type to PathGradient and applies the path and the center point.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.General.Paper.Drawing;

internal class RadialGradientFill : GradientBrush
{
    private GraphicsPath2 centerBrush;
    private PointF centerPoint;
    private ColorValue[] surroundPoints;
    private ColorValue focusPoint;
    private PointF focusOffset;

    public RadialGradientFill(GraphicsPath2 path, PointF point) : base(PsBrushType.PathGradient)
    {
        SetCenterBrush(path);
        SetCenterPoint(point);
        // Clamp is only the starting wrap mode; callers can change it through WrapMode afterwards.
        WrapMode(System.Drawing.Drawing2D.WrapMode.Clamp);
    }

    public GraphicsPath2 GetCenterBrush()
    {
        return centerBrush;
    }

    public void SetCenterBrush(GraphicsPath2 value)
    {
        centerBrush = value;
    }

    public PointF GetCenterPoint()
    {
        return centerPoint;
    }

    public void SetCenterPoint(PointF value)
    {
        centerPoint = value;
    }

    public ColorValue[] GetSurroundPoints()
    {
        return surroundPoints;
    }

    /// <summary>
    /// The array is kept as given and may stay null if it is never set.
    /// </summary>
    public void SetSurroundPoints(ColorValue[] value)
    {
        surroundPoints = value;
    }

    public ColorValue GetFocusPoint()
    {
        return focusPoint;
    }

    public void SetFocusPoint(ColorValue value)
    {
        focusPoint = value;
    }

    public PointF GetFocusOffset()
    {
        return focusOffset;
    }

    public void SetFocusOffset(PointF value)
    {
        focusOffset = value;
    }
}
