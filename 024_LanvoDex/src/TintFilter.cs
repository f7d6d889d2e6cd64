/// <summary>
/// Adds aiyp of 255 times ilu().aifq() to the second component and keeps the other three, so a
/// factor of 0.2 adds aiyp(51).
/// </summary>
internal class TintFilter : ColorFilter
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		return new ArgbColor(color.aaor(), color.aaos() + MathHelper.aiyp(255d * ilu().aifq()), color.aaot(), color.aaou());
	}

	protected override ColorFilter __n4e07408562bedb8b60ce05c1()
	{
		return new TintFilter();
	}

	public TintFilter()
	{
	}
}
