/// <summary>
/// Copies the input color, adding sprợ.ᜂ(255 × ᜂ().ᜀ()) to its third component, while
/// CreateInstance supplies a fresh AlphaEffect.
/// </summary>
internal class AlphaEffect : spr⃔
{
    public override Color ApplyAlpha(Color A_0)
    {
        return new Color(A_0.ᜁ(), A_0.ᜃ(), A_0.ᜆ() + sprợ.ᜂ(255.0 * ᜂ().ᜀ()), A_0.ᜄ());
    }

    protected override spr⃔ CreateInstance()
    {
        return new AlphaEffect();
    }
}
