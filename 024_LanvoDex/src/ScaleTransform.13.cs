/// <summary>
/// Scales only green by the amount, clamped to a byte; alpha, red and blue pass unchanged.
/// </summary>
internal class ScaleTransform : Effect
{
	public override Color Transform(Color A_0)
	{
		return new Color(A_0.GetAlpha(), A_0.GetRed(), ColorMath.ClampToByte(A_0.GetGreen() * this.GetAmount().GetValue()), A_0.GetBlue());
	}

	protected override Effect Create()
	{
		return new ScaleTransform();
	}
}
