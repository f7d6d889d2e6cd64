/// <summary>
/// Copies the input color's components, adding a value of ᜂ().ᜀ() scaled by 255 to the ᜃ()
/// component only.
/// </summary>
internal class ChannelShiftFilter : ColorFilter
{
    public override Color Apply(Color color)
    {
        return new Color(color.ᜁ(), color.ᜃ() + sprẑ.ᜂ(255.0 * ᜂ().ᜀ()), color.ᜆ(), color.ᜄ());
    }

    protected override ColorFilter Clone()
    {
        return new ChannelShiftFilter();
    }
}
