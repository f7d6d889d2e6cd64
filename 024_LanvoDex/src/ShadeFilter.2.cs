/// <summary>
/// Darkens a colour by scaling each RGB channel in linear-light space by the filter's fraction,
/// keeping alpha unchanged.
/// </summary>
internal class ShadeFilter : ColorFilter
{
	public ShadeFilter()
	{
	}

	/// <summary>
	/// Sets the shade amount; the parameterless constructor leaves Value at its base default.
	/// </summary>
	public ShadeFilter(Percentage amount)
	{
		base.Value = amount;
	}

	public override ColorValue Transform(ColorValue color)
	{
		int red = this.ApplyShade(color.Red);
		int green = this.ApplyShade(color.Green);
		int blue = this.ApplyShade(color.Blue);
		return new ColorValue(color.Alpha, red, green, blue);
	}

	private int ApplyShade(int channel)
	{
		// Scaling happens after linearising so the darkening is applied to light intensity rather
		// than to the gamma-encoded channel value.
		double linear = GammaConverter.ToLinear(channel);
		linear *= this.Value.Fraction;
		// Clamping keeps a fraction above 1 from pushing the value past full intensity before
		// converting back.
		return GammaConverter.ToSrgb(MathHelper.Clamp(linear, 0.0, 1.0));
	}

	protected override ColorFilter Clone()
	{
		return new ShadeFilter();
	}
}
