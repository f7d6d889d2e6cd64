/// <summary>
/// Builds each output Color from the input color plus a value of ᜂ().ᜀ() scaled by 255.
/// </summary>
internal class ChannelPrependFilter : ColorFilter
{
    public override Color Apply(Color color)
    {
        return new Color(sprẑ.ᜂ(255.0 * ᜂ().ᜀ()), color);
    }

    protected override ColorFilter Clone()
    {
        return new ChannelPrependFilter();
    }
}
