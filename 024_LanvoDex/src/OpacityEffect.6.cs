/// <summary>
/// Replaces each colour's third component with 255 times ilu().aifq(), passed through
/// MathHelper.aiyp, keeping the other three; the other override returns a new instance.
/// </summary>
internal class OpacityEffect : ColorFilter
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		return new ArgbColor(color.aaor(), color.aaos(), MathHelper.aiyp(255.0 * this.ilu().aifq()), color.aaou());
	}

	protected override ColorFilter __n4e07408562bedb8b60ce05c1()
	{
		return new OpacityEffect();
	}
}
