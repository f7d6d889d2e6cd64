/// <summary>
/// Apply converts the pixel to HslColor, passes ᜃ() multiplied by ᜂ().ᜀ() to ᜀ(), and rebuilds a
/// Color with A_0.ᜁ(); CreateInstance returns a new SaturationFilter.
/// </summary>
internal class SaturationFilter:FilterBase
{
    public override Color Apply(Color A_0)
    {

        HslColor hSLTransform = new HslColor(A_0);
        hSLTransform.ᜀ(hSLTransform.ᜃ() * ᜂ().ᜀ());

        return new Color(A_0.ᜁ(), hSLTransform.ᜁ());
    }
    protected override FilterBase CreateInstance()
    {
        return new SaturationFilter();
    }
}
