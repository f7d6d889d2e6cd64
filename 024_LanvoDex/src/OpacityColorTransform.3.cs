/// <summary>
/// Scales a color's alpha by this transform's opacity and clamps it, leaving red, green and blue
/// unchanged.
/// </summary>
internal class OpacityColorTransform : ColorTransform
{
	public override ColorValue Apply(ColorValue A_0)
	{
		return new ColorValue(A_0.GetRed(), A_0.GetGreen(), A_0.GetBlue(), AlphaCalculator.Clamp(A_0.GetAlpha() * GetOpacity().GetValue()));
	}

	protected override ColorTransform CreateEmpty()
	{
		return new OpacityColorTransform();
	}
}
