/// <summary>
/// Builds a colour from round(255 × Amount), which is 51 for an Amount of 0.2, and the original
/// colour, using the Argb(int, Argb) constructor.
/// </summary>
internal class OpacityOverride : Effect
{
    public override Argb ApplyToColor(Argb color)
    {
        return new Argb(AngleMath.Round(255d * Amount.ToDouble()), color);
    }

    protected override Effect CreateNew()
    {
        return new OpacityOverride();
    }

    public OpacityOverride()
    {
    }
}
