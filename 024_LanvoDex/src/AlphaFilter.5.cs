/// <summary>
/// Changes a color's alpha by an amount taken from the filter's parameter.
/// </summary>
internal class AlphaFilter : ColorFilter
{
	public override ArgbColor Apply(ArgbColor A_0)
	{
		// The parameter is scaled by 255, so a value of 0.2 adds 51 to the alpha.
		return new ArgbColor(A_0.GetAlpha() + MathUtil.Round(255d * GetParameter().GetValue()), A_0);
	}

	protected override ColorFilter Clone()
	{
		return new AlphaFilter();
	}
}
