/// <summary>
/// Shifts a color by adding HueOffset.ᜂ()/360 (90 gives 0.25) to the ᜂ value of an sprេ built from
/// it, then rebuilds the color from A_0.ᜁ() and hsl.ᜁ(); Clone carries HueOffset over.
/// </summary>
internal class HueRotateEffect : ColorFilter
{
    private Angle hueOffset;

    public Angle HueOffset
    {
        get
        {
            return hueOffset;
        }
        set
        {
            hueOffset = value;
        }
    }

    public override Color ApplyHueShift(Color A_0)
    {
        sprេ hsl = new sprេ(A_0);
        hsl.ᜂ(hsl.ᜂ() + HueOffset.ᜂ() / 360.0);
        return new Color(A_0.ᜁ(), hsl.ᜁ());
    }

    public override spr᭳ Clone()
    {
        HueRotateEffect clone = new HueRotateEffect();
        clone.HueOffset = HueOffset;
        return clone;
    }

    public HueRotateEffect()
    {
        hueOffset = new Angle();
    }
}
