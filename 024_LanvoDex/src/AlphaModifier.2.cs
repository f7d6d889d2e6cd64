/// <summary>
/// Returns a copy of the color whose red channel is raised by the settings amount times 255,
/// rounded; for example, amount 0.2 adds 51. Alpha, green and blue are copied unchanged.
/// </summary>
class AlphaModifier : ColorFilter2
{
    public override ColorValue Apply(ColorValue color)
    {
        return new ColorValue(color.GetAlpha(), color.GetRed() +
               MathUtil.Round(255d * GetSettings().GetAmount()), color.GetGreen(), color.GetBlue());
    }

    protected override ColorFilter2 CreateInstance()
    {
        return new AlphaModifier();
    }
}
