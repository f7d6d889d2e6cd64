/*
 * Holds the settings of a path gradient fill: the outline path, a center point, the colors around
 * the edge, a focus color and focus scales. The constructor stores the path and center and sets
 * clamped wrapping; surround colors stay null and focus color and scales stay at their defaults
 * until their setters are called. Each getter returns the stored value without any processing.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Describes a path gradient brush.
/// </summary>
internal class PathGradientBrush2 : BrushBase
{
    private ChartPath m_path;
    private PointF m_center;
    private Color2[] m_surroundColors;
    private Color2 m_focusColor;
    private PointF m_focusScales;

    public PathGradientBrush2(ChartPath path, PointF center) : base(LanvoDex.General.Paper.Drawing.PsBrushType.PathGradient)
    {
        SetBrush(path);
        SetCenter(center);
        SetWrapMode(WrapMode.Clamp);
    }

    public ChartPath GetBrush()
    {
        return m_path;
    }

    public void SetBrush(ChartPath path)
    {
        m_path = path;
    }

    public PointF GetCenter()
    {
        return m_center;
    }

    public void SetCenter(PointF center)
    {
        m_center = center;
    }

    public Color2[] GetSurroundColors()
    {
        return m_surroundColors;
    }

    public void SetSurroundColors(Color2[] colors)
    {
        m_surroundColors = colors;
    }

    public Color2 GetFocusColor()
    {
        return m_focusColor;
    }

    public void SetFocusColor(Color2 color)
    {
        m_focusColor = color;
    }

    public PointF GetFocusScales()
    {
        return m_focusScales;
    }

    public void SetFocusScales(PointF scales)
    {
        m_focusScales = scales;
    }
}
