/// <summary>
/// Scales the level that a ChannelScaler reads from the color by the setting amount, then rebuilds
/// the color from its first channel plus the scaler's result.
/// </summary>
internal class ScaleFilter : ColorFilter
{
    public override ColorValue Apply(ColorValue color)
    {
        ChannelScaler scaler = new ChannelScaler(color);
        scaler.SetLevel(scaler.GetLevel() * this.GetSettings().GetAmount());
        return new ColorValue(color.Channel0(), scaler.GetResult());
    }

    protected override ColorFilter CreateInstance()
    {
        return new ScaleFilter();
    }
}
