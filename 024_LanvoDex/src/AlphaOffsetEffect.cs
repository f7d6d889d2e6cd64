/// <summary>
/// Shifts a color's alpha by the effect's value times 255, rounded, keeping red, green and blue
/// unchanged.
/// </summary>
internal class AlphaOffsetEffect : ColorEffect
{
	public override Color Tint(Color A_0)
	{
		return new Color(A_0.GetRed(), A_0.GetGreen(), A_0.GetBlue(), A_0.GetAlpha() + ColorMath.Round(255.0 * base.GetValue().ToDouble()));
	}

	protected override ColorEffect Clone()
	{
		return new AlphaOffsetEffect();
	}
}
