/// <summary>
/// Builds a color from the input color and one channel value of 255 times the settings amount,
/// rounded, so amount 0.2 gives 51.
/// </summary>
class AlphaReplacement : ColorFilter2
{
    public override ColorValue Apply(ColorValue color)
    {
        return new ColorValue(MathUtil.Round(
                255d * GetSettings().GetAmount()), color);
    }

    protected override ColorFilter2 CreateInstance()
    {
        return new AlphaReplacement();
    }
}
