internal partial class PathGradientPsBrush : BrushBase
{
    /// <summary>
    /// Stores the source and center through their setters, then passes WrapMode.Clamp to puk so the
    /// gradient is not tiled.
    /// </summary>
    public PathGradientPsBrush(ExtensionData source, System.Drawing.PointF center)
        : base(LanvoDex.General.Paper.Drawing.PsBrushType.PathGradient)
    {
        SetSource(source);
        SetCenter(center);
        puk(System.Drawing.Drawing2D.WrapMode.Clamp);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ExtensionData GetSource()
    {
        return ueh;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSource(ExtensionData value)
    {
        // There is no null check, so a null source is stored as it is.
        ueh = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.PointF GetCenter()
    {
        return uei;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetCenter(System.Drawing.PointF value)
    {
        uei = value;
    }

    /// <summary>
    /// Returns the stored array itself, so changing its elements changes this brush's surround
    /// colors.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public ColorValue[] GetSurroundPoints()
    {
        return uej;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSurroundPoints(ColorValue[] value)
    {
        // Keeps the caller's array rather than a copy, so later edits to that array show through.
        uej = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ColorValue GetFocusPoint()
    {
        return uek;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFocusPoint(ColorValue value)
    {
        uek = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.PointF GetFocusScale()
    {
        return uel;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFocusScale(System.Drawing.PointF value)
    {
        // The scale is stored as given, with no range check.
        uel = value;
    }
}
