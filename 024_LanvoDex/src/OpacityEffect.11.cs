/// <summary>
/// Builds a new color from the given one and 255 times ide().afes(), converted by
/// ColorConvert.afxd; the parameterless override returns a new OpacityEffect.
/// </summary>
internal class OpacityEffect : ColorEffect
{
    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
    {
        return new ArgbColor(ColorConvert.afxd(255.0 * ide().afes()), color);
    }

    protected override ColorEffect __n4e07408562bedb8b60ce05c1()
    {
        return new OpacityEffect();
    }
}
