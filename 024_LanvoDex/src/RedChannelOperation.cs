/// <summary>
/// Returns a new sprṭ that keeps the first, third and fourth channels and sets the second to 255 ×
/// ᜂ().ᜀ() after ColorConverter.ᜂ.
/// </summary>
internal class RedChannelOperation : sprṨ
{
    public override sprṭ Apply(sprṭ color)
    {
        return new sprṭ(color.ᜁ(), ColorConverter.ᜂ(255.0 * ᜂ().ᜀ()), color.ᜆ(), color.ᜄ());
    }

    protected override sprṨ Clone()
    {
        return new RedChannelOperation();
    }
}
