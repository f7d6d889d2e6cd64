/*
 * Holds path gradient brush settings: the path, focus point, surround colors, center color and
 * center point, each stored in its own field through a getter and setter of the same name. The
 * constructor sets only the path and focus point, so the colors and the center point keep their
 * defaults until they are assigned.
 */
#pragma warning disable 1591
#pragma warning disable 1699
using System.Drawing;
using LanvoDex.General.Paper.Drawing;

internal partial class PathGradientShading : BrushBase
{
    /// <summary>
    /// The base brush is tagged as PathGradient, and the path and focus point are stored through
    /// their setters.
    /// </summary>
    public PathGradientShading(GradientPath path, PointF focusPoint) : base(PsBrushType.PathGradient)
    {
        Path(path);
        FocusPoint(focusPoint);
        // Clamp is passed to mez as the initial wrap mode after the path and focus point are set.
        mez(System.Drawing.Drawing2D.WrapMode.Clamp);
    }

    #pragma warning disable
    [System.Runtime.CompilerServices.SpecialName]
    public GradientPath Path()
    {
        return pbn;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Path(GradientPath value)
    {
        pbn = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PointF FocusPoint()
    {
        return pbo;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void FocusPoint(PointF value)
    {
        pbo = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Envelope[] SurroundColors()
    {
        return pbp;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SurroundColors(Envelope[] value)
    {
        pbp = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Envelope CenterColor()
    {
        return pbq;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void CenterColor(Envelope value)
    {
        pbq = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PointF CenterPoint()
    {
        return pbr;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void CenterPoint(PointF value)
    {
        pbr = value;
    }
    #pragma warning restore
}
