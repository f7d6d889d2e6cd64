/// <summary>
/// Multiplies a color's green component by the thickness value, rounded to an integer, leaving
/// alpha, red and blue unchanged.
/// </summary>
internal class AlphaScale : ThickPathBase
{
	public AlphaScale()
	{
	}

	public override ArgbColor Modify(ArgbColor color)
	{
		return new ArgbColor(color.Alpha, color.Red,
			MathUtil.RoundToInt(color.Green * GetThickness().Value()), color.Blue);
	}

	protected override ThickPathBase CreateInstance()
	{
		return new AlphaScale();
	}
}
