/// <summary>
/// Adds ᜂ().ᜀ() to the value a ChannelAccessor reads from the color, then rebuilds the color from
/// color.ᜁ() and the accessor's updated value.
/// </summary>
internal class OffsetOperation : sprṨ
{
    public override sprṭ Apply(sprṭ color)
    {
        ChannelAccessor channel = new ChannelAccessor(color);
        channel.ᜁ(channel.ᜀ() + ᜂ().ᜀ());
        return new sprṭ(color.ᜁ(), channel.ᜁ());
    }

    protected override sprṨ Clone()
    {
        return new OffsetOperation();
    }
}
