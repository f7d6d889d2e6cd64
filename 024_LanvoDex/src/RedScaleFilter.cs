/// <summary>
/// Multiplies only the red channel by the filter's strength value, clamping the result to a byte,
/// and copies alpha, green and blue unchanged.
/// </summary>
internal class RedScaleFilter : ColorFilter
{
	public override ArgbColor Apply(ArgbColor A_0)
	{
		return new ArgbColor(A_0.GetAlpha(), ColorMath.ClampToByte(A_0.GetRed() * base.GetStrength().GetValue()), A_0.GetGreen(), A_0.GetBlue());
	}

	protected override ColorFilter Clone()
	{
		return new RedScaleFilter();
	}
}
