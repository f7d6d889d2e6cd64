/// <summary>
/// Stores a hue, saturation and luminance, copies them into a new instance on cloning, and turns
/// them into an sprឳ built from hue scaled by 360, luminance and saturation.
/// </summary>
internal class HslColor : sprℴ
{
    [System.Runtime.CompilerServices.SpecialName]
    public sprᦫ GetLuminance() {
        return luminance;
    }


    [System.Runtime.CompilerServices.SpecialName]
    public void SetLuminance(sprᦫ A_0) {
        luminance = A_0;
    }


    [System.Runtime.CompilerServices.SpecialName]
    public sprᦫ GetSaturation() {
        return saturation;
    }


    [System.Runtime.CompilerServices.SpecialName]
    public void SetSaturation(sprᦫ A_0) {
        saturation = A_0;
    }


    [System.Runtime.CompilerServices.SpecialName]
    public abw GetHue() {
        return hue;
    }


    [System.Runtime.CompilerServices.SpecialName]
    public void SetHue(abw A_0) {
        hue = A_0;
    }


    public override sprᡂ ᜊ() {
        HslColor clone = new HslColor();
        clone.SetLuminance(GetLuminance());
        clone.SetSaturation(GetSaturation());
        clone.SetHue(GetHue());
        // The three fields are copied before the clone goes to the base ᜀ, so that call sees the
        // copied values.
        this.ᜀ((sprℴ)clone);
        return clone;
    }


    protected override rk ᜀ(sprᴕ A_0) {
        // The hue's ᜂ() value is divided by 360.0, so 180 gives 0.5; luminance goes before
        // saturation here.
        sprឳ hslValue = new sprឳ((double)this.GetHue().ᜂ() / 360.0, GetLuminance().ᜁ(), GetSaturation().ᜁ());
        return hslValue.ᜁ();
    }


    /// <summary>
    /// Fields start non-null: a new abw hue, and zero saturation and luminance.
    /// </summary>
    public HslColor() {
        this.hue = new abw();
        this.saturation = new sprᦫ(0.0);
        this.luminance = new sprᦫ(0.0);
    }


    private abw hue;

    private sprᦫ saturation;

    private sprᦫ luminance;
}
