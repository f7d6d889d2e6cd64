/// <summary>
/// Rotates the hue of a color.
/// </summary>
internal class RotationTransform : ColorEffectBase, ICloneableEffect
{
    public RotationTransform()
    {
        // A fresh RealValue means Apply has a rotation before any setter runs.
        rotation = new RealValue();
    }

    public RealValue Rotation
    {
        get
        {
            return rotation;
        }
        set
        {
            rotation = value;
        }
    }

    public override ArgbColor Apply(ArgbColor color)
    {
        AngleValue hsl = new AngleValue(color);
        // Hue is in fractional turns, so degrees are divided by 360. For example, 90 degrees adds
        // 0.25.
        hsl.Hue = hsl.Hue + Rotation.Value / 360d;
        // Only the hue changes; the input's alpha is kept as is.
        return new ArgbColor(color.Alpha, hsl.ToColor());
    }

    public override ICloneableEffect Clone()
    {
        RotationTransform clone = new RotationTransform();
        clone.Rotation = Rotation;
        return clone;
    }

    private RealValue rotation;
}
