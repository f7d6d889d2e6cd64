/// <summary>
/// Adds Amount times 255, rounded, to a color's green channel and keeps alpha, red and blue.
/// </summary>
internal class AlphaFilter : ColorFilter
{
	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(color.Alpha(), color.Red(), color.Green() + MathUtil.RoundToInt(255.0 * Amount().Value()), color.Blue());
	}

	protected override ColorFilter CreateInstance()
	{
		return new AlphaFilter();
	}

	public AlphaFilter()
	{
	}
}
