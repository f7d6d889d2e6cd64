/// <summary>
/// Multiplies saturation by the parameter value, converted by ColorMath.ToByte, keeping hue,
/// luminance and alpha; CreateInstance yields a new scaler.
/// </summary>
internal class SecondChannelScaler : HslColorTransform
{
	public override HslColor Transform(HslColor color)
	{
        return new HslColor(color.GetHue(), ColorMath.ToByte(color.GetSaturation() * GetParameter().GetValue()), color.GetLuminance(), color.GetAlpha());
    }
	protected override HslColorTransform CreateInstance()
	{
        return new SecondChannelScaler();
    }
}
