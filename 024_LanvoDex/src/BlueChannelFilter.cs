/// <summary>Represents an effect that modifies blue of color.</summary>
internal class BlueChannelFilter : ColorFilter2
{
	/// <summary>Applies the effect to the specified color.</summary>
	/// <param name="color">Color to apply effect to.</param>
	/// <returns>Color with effect applied.</returns>
	public override ColorValue __n5feceb66ffc86f38d952786c(ColorValue color)
	{
		return new ColorValue(color.ycd(), color.yce(), color.ycf(), MathUtil.afuc(255.0 * this.iaa().afbr()));
	}

	/// <summary>Returns a new instance of the filter.</summary>
	/// <returns>New filter.</returns>
	protected override ColorFilter2 __n5feceb66ffc86f38d952786c()
	{
		return new BlueChannelFilter();
	}
}
