/*
 * Holds the settings of a path-gradient brush: the boundary shape, the centre point, the centre
 * and surround colours, and the focus point. The constructor sets the boundary and centre through
 * their setters and fixes the wrap mode at Clamp. The surround colours, centre colour and focus
 * point keep whatever their fields hold until they are set. Getters return the stored values
 * directly, so a returned surround-colour array is the same array the style holds.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;

internal partial class PathGradientStyle : BrushStyle
{
    public PathGradientStyle(SectorShape boundary, PointF center)
        : base(PsBrushType.PathGradient)
    {
        SetBoundary(boundary);
        SetCenter(center);
        SetWrapMode(WrapMode.Clamp);
    }

    public SectorShape GetBoundary()
    {
        return m_boundary;
    }

    public void SetBoundary(SectorShape value)
    {
        m_boundary = value;
    }

    public PointF GetCenter()
    {
        return m_center;
    }

    public void SetCenter(PointF value)
    {
        m_center = value;
    }

    public ArgbColor[] GetSurroundColors()
    {
        return m_surroundColors;
    }

    public void SetSurroundColors(ArgbColor[] value)
    {
        m_surroundColors = value;
    }

    public ArgbColor GetCenterColor()
    {
        return m_centerColor;
    }

    public void SetCenterColor(ArgbColor value)
    {
        m_centerColor = value;
    }

    public PointF GetFocusPoint()
    {
        return m_focusPoint;
    }

    public void SetFocusPoint(PointF value)
    {
        m_focusPoint = value;
    }
}
