/// <summary>
/// Returns a colour whose fourth component is scaled by a base-effect factor, the other three
/// unchanged.
/// </summary>
internal class ElementScaler : Effect
{
    public override Color Transform(Color A_0)
    {
        return new Color(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜆ(), sprἡ.ᜂ(A_0.ᜄ() * base.ᜂ().ᜀ()));
    }

    protected override Effect CreateInstance()
    {
        return new ElementScaler();
    }
}
