internal class ScaleTransform2 : ColorEffect
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		ColorAdjuster adjuster = new ColorAdjuster(color);
		adjuster.afxi(ide().afes());
		return new ArgbColor(color.yfi(), adjuster.afxj());
	}

	protected override ColorEffect __n4e07408562bedb8b60ce05c1()
	{
		return new ScaleTransform2();
	}
}
