/// <summary>
/// Color filter that builds a new color from the input and from aiyp applied to 255 times
/// ilu().aifq(), so a factor of 0.5 passes 127.5 to aiyp.
/// </summary>
internal class TintEffect : ColorFilter
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		return new ArgbColor(MathHelper.aiyp(255d * ilu().aifq()), color);
	}

	protected override ColorFilter __n4e07408562bedb8b60ce05c1()
	{
		return new TintEffect();
	}

	public TintEffect()
	{
	}
}
