/*
 * Holds the settings of a path-gradient brush: the gradient path, the centre point, the centre
 * colour, the surround colours and the focus scale. Each value has a paired getter and setter that
 * read and write one field, and nothing is checked or copied.
 */
#pragma warning disable 1570, 1584, 1591

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.General.Paper.Drawing;

internal partial class PathGradientBrush2 : Brush2
{
    public PathGradientBrush2(GradientPath path, PointF centerPoint) : base(PsBrushType.PathGradient)
    {
        this.Path(path);
        this.CenterPoint(centerPoint);
        // New brushes start with WrapMode.Clamp. Path and centre point come from the arguments,
        // and the other properties stay unset until their setters are called.
        this.ptt(WrapMode.Clamp);
    }

    public GradientPath Path()
    {
        return this.udq;
    }

    public void Path(GradientPath path)
    {
        this.udq = path;
    }

    public PointF CenterPoint()
    {
        return this.udr;
    }

    public void CenterPoint(PointF centerPoint)
    {
        this.udr = centerPoint;
    }

    public Extent[] SurroundColors()
    {
        return this.uds;
    }

    /// <summary>
    /// The caller's array is stored by reference, so later changes to it show through.
    /// </summary>
    public void SurroundColors(Extent[] surroundColors)
    {
        this.uds = surroundColors;
    }

    public Extent CenterColor()
    {
        return this.udt;
    }

    public void CenterColor(Extent centerColor)
    {
        this.udt = centerColor;
    }

    public PointF FocusScale()
    {
        return this.udu;
    }

    public void FocusScale(PointF focusScale)
    {
        this.udu = focusScale;
    }
}
