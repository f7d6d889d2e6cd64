/// <summary>
/// Returns the color with its fourth channel raised by the setting amount times 255, rounded to an
/// integer; an amount of 0.5 adds 127.5 rounded.
/// </summary>
internal class AlphaAdjustFilter : ColorFilter
{
    public override ColorValue Apply(ColorValue color)
    {
        return new ColorValue(color.Channel0(), color.Channel1(), color.Channel2(), color.Channel3() + AngleConverter.RoundToInt(255d * this.GetSettings().GetAmount()));
    }

    protected override ColorFilter CreateInstance()
    {
        return new AlphaAdjustFilter();
    }
}
