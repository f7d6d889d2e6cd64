/// <summary>
/// Apply adds ColorMath.ᜂ(255 × ᜂ().ᜀ()) to the pixel's ᜁ() value and builds a new Color from it
/// and the original; CreateInstance returns a fresh BrightnessFilter.
/// </summary>
internal class BrightnessFilter : FilterBase
{
    public override Color Apply(Color A_0)
    {
        return new Color(A_0.ᜁ() + ColorMath.ᜂ(255d * ᜂ().ᜀ()), A_0);
    }

    protected override FilterBase CreateInstance()
    {
        return new BrightnessFilter();
    }
}
