internal class RedChannelFilter : ColorFilter2
{
	/// <summary>Applies the effect to the specified color.</summary>
	/// <param name="color">Color to apply effect to.</param>
	/// <returns>Color with effect applied.</returns>
	public override ColorValue __n5feceb66ffc86f38d952786c(ColorValue color)
	{
		return new ColorValue(color.ycd(), MathUtil.afuc(255.0 * this.iaa().afbr()), color.ycf(), color.ycg());
	}

	/// <summary>Returns a new instance of the filter.</summary>
	/// <returns>New filter.</returns>
	protected override ColorFilter2 __n5feceb66ffc86f38d952786c()
	{
		return new RedChannelFilter();
	}
}
