/// <summary>
/// Adds 255 times the thickness value, rounded, to red and keeps alpha, green and blue; for
/// example, a thickness of 0.2 adds 51.
/// </summary>
internal class BrightenFilter : ThickPathBase
{
	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(color.Alpha, color.Red + MathUtil.RoundToInt(255.0 * GetThickness().GetValue()), color.Green, color.Blue);
	}

	protected override ThickPathBase CreateInstance()
	{
		return new BrightenFilter();
	}
}
