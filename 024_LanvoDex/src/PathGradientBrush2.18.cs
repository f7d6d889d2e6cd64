/*
 * Holds the settings of a path gradient brush: a path source, a center point, gradient stops, and
 * a focus color and focus point. The constructor stores the source and center through the setters
 * and passes WrapMode.Clamp to pty. Each other member only reads or writes its backing field.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal partial class PathGradientBrush2 : BrushBase
{

    public PathGradientBrush2(PathSource source, PointF center)
        : base(PsBrushType.PathGradient)
    {
        this.SetSource(source);
        this.SetCenter(center);
        this.pty(WrapMode.Clamp);
    }

    public PathSource GetSource()
    {
        return this.uds;
    }

    public void SetSource(PathSource source)
    {
        this.uds = source;
    }

    public PointF GetCenter()
    {
        return this.udt;
    }

    public void SetCenter(PointF center)
    {
        this.udt = center;
    }

    public GradientStop[] GetColors()
    {
        return this.udu;
    }

    /// <summary>
    /// The array is stored as given, not copied.
    /// </summary>
    public void SetColors(GradientStop[] colors)
    {
        this.udu = colors;
    }

    public GradientStop GetFocusColor()
    {
        return this.udv;
    }

    public void SetFocusColor(GradientStop focusColor)
    {
        this.udv = focusColor;
    }

    public PointF GetFocusPoint()
    {
        return this.udw;
    }

    public void SetFocusPoint(PointF focusPoint)
    {
        this.udw = focusPoint;
    }
}
