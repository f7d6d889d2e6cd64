/// <summary>
/// Returns a new Color built from the input color and 255 times a value read through ᜂ(), and ᜀ()
/// returns a new instance.
/// </summary>
internal class AlphaColorTransform : sprᶹ
{
    public override Color ᜀ(Color A_0)
    {
        return new Color(sprℙ.ᜂ(255.0*this.ᜂ().ᜀ()), A_0);
    }

    protected override sprᶹ ᜀ()
    {
        return new AlphaColorTransform();
    }
}
