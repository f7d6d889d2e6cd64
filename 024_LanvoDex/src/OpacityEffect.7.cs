/// <summary>
/// Rebuilds a color, putting 255 times a value from the base modifier in its third constructor
/// argument.
/// </summary>
internal class OpacityEffect : BoxModifier
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		// The other three arguments are taken from the input color unchanged.
		return new ArgbColor(color.aaae(), color.aaaf(), AngleConverter.aigz(255.0 * base.ilh().ahol()), color.aaah());
	}

	protected override BoxModifier __n4e07408562bedb8b60ce05c1()
	{
		// Returns a new, separate instance.
		return new OpacityEffect();
	}
}
