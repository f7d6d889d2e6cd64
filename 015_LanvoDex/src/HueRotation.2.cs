/// <summary>
/// Represents an effect that rotates the hue of a color.
/// </summary>
internal class HueRotation : ColorAdjustment
{
    private Angle m_rotation;

    /// <summary>
    /// Initializes a new instance of the <see cref="HueRotation"/> class.
    /// </summary>
    public HueRotation()
    {
        m_rotation = new Angle();
    }

    /// <summary>
    /// Gets or sets the angle by which the hue is rotated.
    /// </summary>
    public Angle Rotation
    {
        get
        {
            return m_rotation;
        }
        set
        {
            m_rotation = value;
        }
    }

    /// <summary>
    /// Applies the hue rotation to the specified color.
    /// </summary>
    public override ArgbColor Apply(ArgbColor color)
    {
        HslColor hsl = new HslColor(color);
        // Hue is held as a fraction of a full turn, so degrees are divided by 360; a 90-degree
        // rotation adds 0.25.
        hsl.Hue = hsl.Hue + Rotation.Degrees / 360d;
        // The alpha is taken from the input color, so the rotation changes only the color and
        // leaves transparency as it was.
        return new ArgbColor(color.Alpha, hsl.Color);
    }

    /// <summary>
    /// Clones this instance of the <see cref="HueRotation"/> class.
    /// </summary>
    public override Effect Clone()
    {
        HueRotation hueRotation = new HueRotation();
        // The copy gets the same rotation angle as this effect.
        hueRotation.Rotation = Rotation;
        return hueRotation;
    }
}
