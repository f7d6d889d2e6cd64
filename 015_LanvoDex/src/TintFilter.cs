/// <summary>
/// Passes 255 times the thickness value, rounded, along with the input color to a new ArgbColor;
/// for example, a thickness of 0.2 gives 51.
/// </summary>
internal class TintFilter : ThickPathBase
{
	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(MathUtil.RoundToInt(255.0 * GetThickness().GetValue()), color);
	}

	protected override ThickPathBase CreateInstance()
	{
		return new TintFilter();
	}
}
