/// <summary>
/// Adds the parameter value times 255, rounded, to a color's blue channel and keeps red, green and
/// alpha as they are.
/// </summary>
internal class AlphaAdjuster : ColorFilter
{
	public override Color Adjust(Color A_0)
	{
		return new Color(A_0.GetRed(), A_0.GetGreen(), A_0.GetBlue() + MathHelper.Round(255.0 * GetParameter().GetValue()), A_0.GetAlpha());
	}

	protected override ColorFilter Clone()
	{
		return new AlphaAdjuster();
	}
}
