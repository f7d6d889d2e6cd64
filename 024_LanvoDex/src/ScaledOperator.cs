/// <summary>
/// Multiplies saturation by the parameter value and clamps it with ColorMath.Clamp, keeping hue,
/// lightness and alpha.
/// </summary>
internal class ScaledOperator : ColorOperator
{
	public override HslColor Transform(HslColor color)
	{
		return new HslColor(color.GetHue(), ColorMath.Clamp(color.GetSaturation() * GetParameter().GetValue()), color.GetLightness(), color.GetAlpha());
	}

	protected override ColorOperator CreateCore()
	{
		return new ScaledOperator();
	}
}
