/// <summary>
/// Converts the color to HSL, multiplies its luminance by GetScale().GetFactor(), and rebuilds it
/// with the input's alpha; Clone returns a new, stateless instance.
/// </summary>
internal class ScaledTransform : TransformBase
{
    public ScaledTransform()
    {
    }

    public override Color Apply(Color color)
    {
        HslColor hsl = new HslColor(color);
        // For example, luminance 0.4 with factor 1.5 becomes 0.6.
        hsl.SetLuminance(hsl.GetLuminance() * GetScale().GetFactor());
        return new Color(color.GetAlpha(), hsl.ToColor());
    }

    protected override TransformBase Clone()
    {
        return new ScaledTransform();
    }
}
