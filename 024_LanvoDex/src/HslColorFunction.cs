internal partial class HslColorFunction : tz
{
    /// <summary>
    /// SpecialName marks these get/set methods with the same metadata flag that property accessors
    /// carry.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public pi GetSaturation()
    {
        return mfa;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSaturation(pi value)
    {
        mfa = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public pi GetLightness()
    {
        return mez;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLightness(pi value)
    {
        mez = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ayh GetHue()
    {
        return mey;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetHue(ayh value)
    {
        mey = value;
    }

    /// <summary>
    /// Builds a new instance and copies hue, saturation and lightness through the setters, then
    /// passes the copy to ᜀ before returning it.
    /// </summary>
    public override ty ᜁ()
    {
        HslColorFunction copy = new HslColorFunction();
        copy.SetSaturation(GetSaturation());
        copy.SetLightness(GetLightness());
        copy.SetHue(GetHue());
        ᜀ(copy);
        return copy;
    }

    protected override adv ᜀ(sprᷱ context)
    {
        // The hue is divided by 360, so a hue of 180 becomes 0.5, while saturation and lightness
        // pass through from their ᜁ values.
        spr់ color = new spr់(GetHue().ᜂ() / 360d, GetSaturation().ᜁ(), GetLightness().ᜁ());
        return color.ᜁ();
    }

    /// <summary>
    /// Every new instance starts with a default hue and zero saturation and lightness.
    /// </summary>
    public HslColorFunction()
    {
        mey = new ayh();
        mez = new pi(0d);
        mfa = new pi(0d);
    }
}
