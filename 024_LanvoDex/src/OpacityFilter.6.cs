internal class OpacityFilter : ColorFilter2
{
	public override ColorValue __n5feceb66ffc86f38d952786c(ColorValue color)
	{
		// Scales only the second channel by the factor; other channels pass through unchanged.
		return new ColorValue(color.ycd(), MathUtil.afuc(color.yce() * iaa().afbr()), color.ycf(), color.ycg());
	}

	protected override ColorFilter2 __n5feceb66ffc86f38d952786c()
	{
		return new OpacityFilter();
	}
}
