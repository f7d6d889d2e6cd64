/// <summary>
/// Returns a copy of a color whose third component is raised by MathHelper2.aize of 255 times
/// imb().aigf(); the other components are unchanged.
/// </summary>
internal class PointOffsetEffect : ActionBase2
{
	public override ColorValue __n4e07408562bedb8b60ce05c1(ColorValue color)
	{
		return new ColorValue(color.aapk(), color.aapl(), color.aapm() + MathHelper2.aize((double)byte.MaxValue * imb().aigf()), color.aapn());
	}

	protected override ActionBase2 __n4e07408562bedb8b60ce05c1()
	{
		return new PointOffsetEffect();
	}

	public PointOffsetEffect()
	{
	}
}
