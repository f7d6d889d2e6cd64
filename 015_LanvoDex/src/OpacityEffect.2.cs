/// <summary>
/// Raises alpha by Amount times 255, rounded, so an Amount of 0.2 adds 51.
/// </summary>
internal class OpacityEffect : ColorEffect
{
	public override ArgbColor Apply(ArgbColor color)
	{
		return new ArgbColor(color.Alpha + MathUtil.RoundToInt(255d * Amount.Value), color);
	}

	protected override ColorEffect CreateInstance()
	{
		return new OpacityEffect();
	}
}
