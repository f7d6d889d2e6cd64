/// <summary>
/// Replaces luminance with 255 times the parameter value, ignoring the old luminance; 0.5 gives
/// 127.5 before ColorMath.ToByte.
/// </summary>
internal class ThirdChannelScaler : HslColorTransform
{
	public override HslColor Transform(HslColor color)
	{
		return new HslColor(color.GetHue(), color.GetSaturation(), ColorMath.ToByte(255.0 * GetParameter().GetValue()), color.GetAlpha());
	}
	protected override HslColorTransform CreateInstance()
	{
		return new ThirdChannelScaler();
	}
}
