/// <summary>
/// Sets the HSL lightness to the parameter value and converts back to RGB, keeping alpha.
/// </summary>
internal class LightnessOperator : Effect
{
	public override Color2 Apply(Color2 color)
	{
		HslColor hslColor = new HslColor(color);
		hslColor.Lightness(this.GetParameter().GetValue());
		return new Color2(color.GetAlpha(), hslColor.ToRgb());
	}

	protected override Effect Clone()
	{
		return new LightnessOperator();
	}
}
