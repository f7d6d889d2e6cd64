/// <summary>
/// Multiplies a color's alpha by Transformation.PropertyTransparency through ColorComponents,
/// keeping the original color space; Create returns a fresh instance of this effect.
/// </summary>
internal class ScaleAlphaEffect : ColorEffect2
{
    public ScaleAlphaEffect()
    {
    }

    public override Color Apply(Color value)
    {
        ColorComponents components = new ColorComponents(value);
        components.Alpha = components.Alpha * Transformation.PropertyTransparency;
        return new Color(value.ColorSpace, components.ToValue());
    }

    protected override ColorEffect2 Create()
    {
        return new ScaleAlphaEffect();
    }
}
