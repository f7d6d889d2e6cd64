/// <summary>
/// Returns a new sprṭ that keeps the input's ᜁ, ᜃ and ᜆ and sets the last argument to 255 × ᜂ().ᜀ()
/// after ColorConverter.ᜂ.
/// </summary>
internal class AlphaChannelOperation : sprṨ
{
    public override sprṭ Apply(sprṭ color)
    {
        return new sprṭ(color.ᜁ(), color.ᜃ(), color.ᜆ(), ColorConverter.ᜂ(255.0 * ᜂ().ᜀ()));
    }

    protected override sprṨ Clone()
    {
        return new AlphaChannelOperation();
    }
}
