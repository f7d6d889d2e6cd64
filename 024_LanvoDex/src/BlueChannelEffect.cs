/// <summary>
/// Copies the input's first three components and replaces the fourth with sprỨ.ᜂ of 255 times
/// ᜂ().ᜀ(); Clone returns a fresh instance.
/// </summary>
internal class BlueChannelEffect : ColorFilter
{
    public override spr⃑ Apply(spr⃑ color)
    {
        return new spr⃑(color.ᜁ(), color.ᜃ(), color.ᜆ(), sprỨ.ᜂ(255d * ᜂ().ᜀ()));
    }

    protected override ColorFilter Clone() { return new BlueChannelEffect(); }
}
