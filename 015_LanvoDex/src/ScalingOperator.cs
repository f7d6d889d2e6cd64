internal class ScalingOperator : Effect
{
	public override Color2 Apply(Color2 color)
	{
		HslColor hslColor = new HslColor(color);
		// Multiplies the current hue by the parameter, then converts back to RGB, keeping alpha.
		hslColor.Hue(hslColor.Hue() * this.GetParameter().GetValue());
		return new Color2(color.GetAlpha(), hslColor.ToRgb());
	}

	protected override Effect Clone()
	{
		return new ScalingOperator();
	}
}
