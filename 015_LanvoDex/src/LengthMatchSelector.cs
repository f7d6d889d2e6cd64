/// <summary>
/// Parses the value token into a CssLength2 once, when constructed; matching compares
/// target.ᜈ().ᜇ() against that length's ᜇ().
/// </summary>
internal class LengthMatchSelector : sprἇ, sprᨺ
{
    private CssLength2 length;

    public LengthMatchSelector(TokenReader name, TokenReader value) : base(name, value)
    {
        length = new spr៌().ᜀ(value);
    }

    public override bool ᜐ(abk target)
    {
        return target.ᜈ().ᜇ() == length.ᜇ();
    }

    bool sprᨺ.ᜐ(abk target)
    {
        return ((sprΰ)(object)this).ᜐ(target);
    }
}
