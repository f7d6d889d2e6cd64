/// <summary>
/// Multiplies a color's alpha by this transform's amount and clamps the result, leaving red, green
/// and blue unchanged.
/// </summary>
internal class AlphaModulation : ColorTransform
{
	public override ColorValue Transform(ColorValue color)
	{
		return new ColorValue(color.GetRed(), color.GetGreen(), color.GetBlue(), ColorMath.Clamp(color.GetAlpha() * this.GetAmount().GetValue()));
	}

	protected override ColorTransform Create()
	{
		return new AlphaModulation();
	}
}
