/// <summary>
/// Adds the parameter value times 255, rounded, to each point's red channel; alpha, green and blue
/// pass through.
/// </summary>
internal class BrightenEffect : Filter
{
	public override Point Apply(Point A_0)
	{
		return new Point(A_0.GetAlpha(), A_0.GetRed() + AngleMath.Round(255.0 * GetParameter().GetValue()), A_0.GetGreen(), A_0.GetBlue());
	}

	protected override Filter Clone()
	{
		return new BrightenEffect();
	}
}
