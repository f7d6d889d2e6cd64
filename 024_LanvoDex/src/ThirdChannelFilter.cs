/// <summary>
/// Replaces a color's third component with 255 times ᜂ().ᜀ(), converted through sprỨ.ᜂ, ignoring
/// its old value and keeping the other components.
/// </summary>
internal class ThirdChannelFilter : ColorFilter
{
    public override spr⃐ ScaleToBytes(spr⃐ color)
    {
        double newTranslucency = 255d * ᜂ().ᜀ();
        return new spr⃐(color.ᜁ(), color.ᜃ(), sprỨ.ᜂ(newTranslucency), color.ᜄ());
    }

    protected override ColorFilter CreateCopy()
    {
        return new ThirdChannelFilter();
    }
}
