/// <summary>
/// Holds the settings of a linear-gradient fill: a bounds rectangle, start and end colors, an angle
/// and an enabled flag, each read and written through paired methods. The base is told it is a
/// linear-gradient brush. The color setters refuse null, while the other setters store whatever
/// they are given.
/// </summary>
internal class GradientBrush :
    sprἄ
{
    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.RectangleF Bounds()
    {
        return bounds;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Bounds(System.Drawing.RectangleF value)
    {
        bounds = value;
    }

    /// <summary>
    /// Acts as the getter for endColor.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public ArgbColor CreateDefault()
    {
        return endColor;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void EndColor(ArgbColor value)
    {
        // Null is tested with ArgbColor.Equality rather than by reference and rejected with
        // ArgumentNullException, so neither color field is set to null through these setters.
        if (ArgbColor.Equality(value, null))
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("vřśŉņźżŁšÚọឪṲἾἠἭἯἽἹἽἿὉὋὃὍὉὓὔὗὝ", 8));
        }

        endColor = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ArgbColor StartColor()
    {
        return startColor;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void StartColor(ArgbColor value)
    {
        if (ArgbColor.Equality(value, null))
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("vřśŉņźżŁšÚọឪṲἾἠἭἯἽὉὋὃὍὍὑἽὃᾀᾇἿὋὃὍ", 17));
        }

        startColor = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool Enabled()
    {
        return enabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Enabled(bool value)
    {
        enabled = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double Angle()
    {
        return angle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Angle(double value)
    {
        angle = value;
    }

    public GradientBrush(
        System.Drawing.RectangleF area,
        ArgbColor firstColor,
        ArgbColor secondColor) :
        base(LanvoDex.General.Paper.Drawing.PsBrushType.LinearGradient)
    {
        Bounds(area);
        // The first color argument becomes the end color and the second becomes the start color.
        EndColor(firstColor);
        StartColor(secondColor);
    }

    /// <summary>
    /// Both colors are ArgbColor.PredefinedColor142, the angle is 0 and the brush is disabled.
    /// </summary>
    public GradientBrush(
        System.Drawing.RectangleF area) :
        this(area, ArgbColor.PredefinedColor142, ArgbColor.PredefinedColor142)
    {
    }

    /// <summary>
    /// Starts from the same defaults as the one-argument form, then sets the angle and the enabled
    /// flag from the arguments.
    /// </summary>
    public GradientBrush(
        System.Drawing.RectangleF area,
        double angleValue,
        bool enabledValue) :
        this(area, ArgbColor.PredefinedColor142, ArgbColor.PredefinedColor142)
    {
        Angle(angleValue);
        Enabled(enabledValue);
    }

    /// <summary>
    /// These field defaults match the colors the shorter constructors pass in.
    /// </summary>
    private double angle;
    private ArgbColor startColor = ArgbColor.PredefinedColor142;
    private System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
    private ArgbColor endColor = ArgbColor.PredefinedColor142;
    private bool enabled;
}
