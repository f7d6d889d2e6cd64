/// <summary>
/// Multiplies a color's hue by the parameter's value and normalizes the resulting angle, keeping
/// alpha, saturation and lightness.
/// </summary>
internal class HueScaleTransform : TransformBase
{
	public override ArgbColor Transform(ArgbColor A_0)
	{
		return new ArgbColor(A_0.GetAlpha(), AngleHelper.Normalize(A_0.GetHue() * GetParameter().GetValue()), A_0.GetSaturation(), A_0.GetLightness());
	}

	protected override TransformBase Clone()
	{
		return new HueScaleTransform();
	}
}
