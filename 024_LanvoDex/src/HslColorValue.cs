/// <summary>
/// Holds a color as hue, saturation and lightness, starting from a new agj hue and zero saturation
/// and lightness. ᜁ makes a new instance with the same three values and hands it to the inherited
/// ᜀ; the ᜀ override builds an sprៅ from the values and returns its ᜁ result.
/// </summary>
internal class HslColorValue : nv {
    private agj hue;
    private sprᱜ lightness;
    private sprᱜ saturation;

    public sprᱜ GetSaturation() {
        return saturation;
    }
    public void SetSaturation(sprᱜ value) {
        saturation = value;
    }
    public sprᱜ GetLightness() {
        return lightness;
    }
    public void SetLightness(sprᱜ value) {
        lightness = value;
    }
    public agj GetHue() {
        return hue;
    }
    public void SetHue(agj value) {
        hue = value;
    }
    public override sprᡤ ᜁ() {
        HslColorValue clone = new HslColorValue();
        clone.SetSaturation(GetSaturation());
        clone.SetLightness(GetLightness());
        clone.SetHue(GetHue());
        ᜀ((nv)clone);
        return clone;
    }
    protected override spr⃖ ᜀ(sprᵱ A_0) {
        // Hue is divided by 360, so a hue whose ᜂ() is 180 goes in as 0.5, while saturation and
        // lightness pass their ᜁ() values unscaled.
        sprៅ color = new sprៅ(GetHue().ᜂ() / 360d, GetSaturation().ᜁ(), GetLightness().ᜁ());
        return color.ᜁ();
    }
    public HslColorValue() {
        hue = new agj();
        lightness = new sprᱜ(0d);
        saturation = new sprᱜ(0d);
    }
}
