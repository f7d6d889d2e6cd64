/// <summary>
/// Keeps the input's first, third and fourth components and sets the second to sprỨ.ᜂ of 255 times
/// ᜂ().ᜀ(); Clone returns a fresh instance.
/// </summary>
internal class GreenChannelEffect : ColorFilter
{
    public override spr⃑ Apply(spr⃑ color)
    {
        return new spr⃑(color.ᜁ(), sprỨ.ᜂ(255d * ᜂ().ᜀ()), color.ᜆ(), color.ᜄ());
    }

    protected override ColorFilter Clone() { return new GreenChannelEffect(); }
}
