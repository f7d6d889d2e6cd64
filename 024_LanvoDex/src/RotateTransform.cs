/// <summary>
/// Passes ᜂ().ᜀ() to the ColorTransform's ᜀ, then rebuilds the color with A_0.ᜁ() kept.
/// </summary>
class RotateTransform : ColorEffect
{
    public override Color Transform(Color A_0)
    {
        ColorTransform hsbStruct = new ColorTransform(A_0);
        hsbStruct.ᜀ(ᜂ().ᜀ());
        return new Color(A_0.ᜁ(), hsbStruct.ᜁ());
    }

    protected override ColorEffect Clone()
    {
        return new RotateTransform();
    }
}
