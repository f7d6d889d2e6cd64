/// <summary>
/// Overwrites the ChannelAccessor value with ᜂ().ᜀ() rather than adding to it, then rebuilds the
/// color from color.ᜁ() and that value.
/// </summary>
internal class ShiftOperation : sprṨ
{
    public override sprṭ Apply(sprṭ color)
    {
        ChannelAccessor channel = new ChannelAccessor(color);
        channel.ᜁ(ᜂ().ᜀ());
        return new sprṭ(color.ᜁ(), channel.ᜁ());
    }

    protected override sprṨ Clone()
    {
        return new ShiftOperation();
    }
}
