internal class BlueScaleFilter : ColorFilter2
{
	public override ColorValue __n5feceb66ffc86f38d952786c(ColorValue color)
	{
		// Replaces the third channel with 255 times the factor, ignoring its old value.
		return new ColorValue(color.ycd(), color.yce(), MathUtil.afuc(255.0 * iaa().afbr()), color.ycg());
	}

	protected override ColorFilter2 __n5feceb66ffc86f38d952786c()
	{
		return new BlueScaleFilter();
	}
}
