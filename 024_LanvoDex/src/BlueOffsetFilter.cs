/// <summary>
/// Shifts a colour's blue channel by the filter's fraction of 255 (0.2 adds 51), leaving alpha, red
/// and green untouched.
/// </summary>
internal class BlueOffsetFilter : ColorFilter
{
	public override ColorValue Transform(ColorValue color)
	{
		return new ColorValue(color.Alpha, color.Red, color.Green, color.Blue + MathHelper.RoundToInt(255.0 * this.Value.Fraction));
	}

	protected override ColorFilter Clone()
	{
		return new BlueOffsetFilter();
	}
}
