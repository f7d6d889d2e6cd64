/// <summary>
/// Multiplies the value read through ColorTransform.ᜂ() by ᜂ().ᜀ(), writes it back, and rebuilds
/// the color with A_0.ᜁ() kept.
/// </summary>
class LuminanceScaleEffect : ColorEffect
{
    public override Color Transform(Color A_0)
    {
        ColorTransform hsbStruct = new ColorTransform(A_0);
        float lum = hsbStruct.ᜂ();
        lum *= ᜂ().ᜀ();
        hsbStruct.ᜂ(lum);
        return new Color(A_0.ᜁ(), hsbStruct.ᜁ());
    }

    protected override ColorEffect Clone()
    {
        return new LuminanceScaleEffect();
    }
}
