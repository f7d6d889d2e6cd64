/// <summary>
/// Scales a color's hue by the parameter's value and normalizes the angle, leaving alpha,
/// saturation and brightness unchanged.
/// </summary>
internal class ExtentScaler : ColorTransform
{
    public override Color Scale(Color A_0)
    {
        return new Color(A_0.GetAlpha(), AngleMath.Normalize(A_0.GetHue() * base.GetParameter().GetValue()), A_0.GetSaturation(), A_0.GetBrightness());
    }
    protected override ColorTransform CreateInstance()
    {
        return new ExtentScaler();
    }
}
