/// <summary>
/// Converts the color to HSL, multiplies its luminance by the amount, converts back and puts the
/// input's alpha back on the result.
/// </summary>
internal class LuminanceScaleEffect : Effect
{
    public override Color Apply(Color color)
    {
        HslColor hsl = new HslColor(color);
        hsl.SetLuminance(hsl.GetLuminance() * GetAmount().GetValue());
        return new Color(color.GetAlpha(), hsl.ToColor());
    }

    protected override Effect Clone()
    {
        return new LuminanceScaleEffect();
    }
}
