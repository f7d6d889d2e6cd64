/*
 * Holds the settings of a path gradient brush: source, center point, surround and center stops,
 * and focus point, each behind a getter and setter overloaded on one name. The constructor sets
 * source and center and calls rja with WrapMode.Clamp. The other three keep their defaults until
 * set, so surroundColors and centerColor are null and focusPoint is (0,0).
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal class PathGradientFill : GradientBrushBase
{
    private BrushSource gradientSource;

    private PointF centerPoint;

    private GradientStop[] surroundColors;

    private GradientStop centerColor;

    private PointF focusPoint;

    public PathGradientFill(BrushSource source, PointF center) : base(PsBrushType.PathGradient)
    {
        GradientSource(source);
        CenterPoint(center);
        rja(WrapMode.Clamp);
    }

    public BrushSource GradientSource()
    {
        return gradientSource;
    }

    public void GradientSource(BrushSource value)
    {
        gradientSource = value;
    }

    public PointF CenterPoint()
    {
        return centerPoint;
    }

    public void CenterPoint(PointF value)
    {
        centerPoint = value;
    }

    public GradientStop[] SurroundColors()
    {
        return surroundColors;
    }

    public void SurroundColors(GradientStop[] value)
    {
        surroundColors = value;
    }

    public GradientStop CenterColor()
    {
        return centerColor;
    }

    public void CenterColor(GradientStop value)
    {
        centerColor = value;
    }

    public PointF FocusPoint()
    {
        return focusPoint;
    }

    public void FocusPoint(PointF value)
    {
        focusPoint = value;
    }
}
