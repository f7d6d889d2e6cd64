/// <summary>
/// Holds the settings of a path-gradient brush as plain fields: center color and point, surround
/// colors, blend point and focus point. The constructor sets the center color and point and passes
/// Clamp to qpc. The remaining fields keep their defaults until their setters are called.
/// </summary>
internal class PathGradientBrush2 : BrushBase
{
    private GradientColor centerColor;
    private System.Drawing.PointF centerPoint;
    /// <summary>
    /// Null until SetSurroundColors is called. The setter keeps the caller's array itself, so later
    /// edits to that array show through here.
    /// </summary>
    private ArgbColor[] surroundColors;
    private ArgbColor blendPoint;
    /// <summary>
    /// Stays at (0,0) unless SetFocusPoint is called.
    /// </summary>
    private System.Drawing.PointF focusPoint;

    public PathGradientBrush2(GradientColor color, System.Drawing.PointF center) : base(LanvoDex.General.Paper.Drawing.PsBrushType.PathGradient)
    {
        SetCenterColor(color);
        SetCenterPoint(center);
        qpc(System.Drawing.Drawing2D.WrapMode.Clamp);
    }

    public GradientColor GetCenterColor()
    {
        return centerColor;
    }

    public void SetCenterColor(GradientColor value)
    {
        centerColor = value;
    }

    public System.Drawing.PointF GetCenterPoint()
    {
        return centerPoint;
    }

    public void SetCenterPoint(System.Drawing.PointF value)
    {
        centerPoint = value;
    }

    public ArgbColor[] GetSurroundColors()
    {
        return surroundColors;
    }

    public void SetSurroundColors(ArgbColor[] value)
    {
        surroundColors = value;
    }

    public ArgbColor GetBlendPoint()
    {
        return blendPoint;
    }

    public void SetBlendPoint(ArgbColor value)
    {
        blendPoint = value;
    }

    public System.Drawing.PointF GetFocusPoint()
    {
        return focusPoint;
    }

    public void SetFocusPoint(System.Drawing.PointF value)
    {
        focusPoint = value;
    }
}
