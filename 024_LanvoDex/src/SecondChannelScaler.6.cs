/// <summary>
/// Multiplies a color's second component by ᜂ().ᜀ(), converts the product through sprỨ.ᜂ, and keeps
/// the other three components unchanged.
/// </summary>
internal class SecondChannelScaler : ColorFilter
{
    public override spr⃐ Scale(spr⃐ color)
    {
        double newheight = color.ᜃ() * ᜂ().ᜀ();
        return new spr⃐(color.ᜁ(), sprỨ.ᜂ(newheight), color.ᜆ(), color.ᜄ());
    }

    protected override ColorFilter CreateCopy()
    {
        return new SecondChannelScaler();
    }
}
