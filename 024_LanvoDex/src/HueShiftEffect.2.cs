/// <summary>
/// Wraps the color in sprេ, adds ᜂ().ᜀ() to its ᜀ value, then rebuilds from color.ᜁ() and the
/// adjusted hsl.ᜁ().
/// </summary>
internal class HueShiftEffect : ColorFilter
{
    public override spr⃑ Apply(spr⃑ color)
    {
        sprេ hsl = new sprេ(color);
        hsl.ᜁ(hsl.ᜀ() + ᜂ().ᜀ());
        return new spr⃑(color.ᜁ(), hsl.ᜁ());
    }

    protected override ColorFilter Clone() { return new HueShiftEffect(); }
}
