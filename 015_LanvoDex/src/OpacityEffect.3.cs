/// <summary>
/// Adds 255 times Amount.Value, rounded by MathUtil.Round, to the input's alpha, and passes the
/// input color along with the new alpha.
/// </summary>
internal class OpacityEffect : ColorEffect
{
    public override ColorValue Apply(ColorValue color)
    {
        return new ColorValue(color.Alpha + MathUtil.Round(255 * Amount.Value), color);
    }

    protected override ColorEffect Clone()
    {
        return new OpacityEffect();
    }
}
