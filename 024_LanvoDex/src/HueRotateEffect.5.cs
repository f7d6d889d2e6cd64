/// <summary>
/// Moves a colour's HslColor hue by hueShift.ᜂ() divided by 360, so a shift of 90 adds 0.25. The
/// result is built from color.ᜁ() and the converted colour. hueShift starts as a new spr៑, and the
/// accessors read and replace it. Clone passes the current hueShift to the copy's setter.
/// </summary>
internal class HueRotateEffect : ColorFilterBase
{
    //Field
    private spr៑ hueShift;

    //Property
    public spr៑ GetHueShift()
    {
        return hueShift;
    }

    public void SetHueShift(spr៑ value)
    {
        hueShift = value;
    }

    //Constructor
    public HueRotateEffect()
    {
        hueShift = new spr៑();
    }

    public override sprḉ Apply(sprḉ color)
    {
        HslColor hsl = new HslColor(color);
        hsl.ᜂ(hsl.ᜂ() + GetHueShift().ᜂ() / 360d);
        return new sprḉ(color.ᜁ(), hsl.ᜁ());
    }

    public override IEffect Clone()
    {
        HueRotateEffect copy = new HueRotateEffect();
        copy.SetHueShift(GetHueShift());
        return copy;
    }
}
