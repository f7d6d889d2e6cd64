/// <summary>
/// Multiplies three channel values of a StatePair by one shared multiplier and returns a new pair
/// that keeps the ᜁ() component unchanged.
/// </summary>
internal class ColorChannelScaler : LayoutTransform
{
    public ColorChannelScaler()
    {
    }

    public ColorChannelScaler(ColorSpec colorSpec)
    {
        this.ᜀ(colorSpec);
    }

    public override StatePair ScaleColor(StatePair state)
    {
        int first = this.ScaleChannel(state.ᜃ());
        int second = this.ScaleChannel(state.ᜆ());
        int third = this.ScaleChannel(state.ᜄ());
        return new StatePair(state.ᜁ(), first, second, third);
    }

    private int ScaleChannel(int channel)
    {
        // The channel becomes a double, is scaled, goes through ByteConverter with bounds 0.0 and
        // 1.0, then returns to int.
        double value = UnitConverter.ᜀ(channel);
        value *= this.ᜂ().ᜀ();
        return UnitConverter.ᜀ(ByteConverter.ᜁ(value, 0.0, 1.0));
    }

    protected override LayoutTransform CreateNew()
    {
        return new ColorChannelScaler();
    }
}
