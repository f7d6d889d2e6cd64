/// <summary>
/// Stores red, green and blue as numeric values and converts them to integer RGB by scaling each by
/// 255 and rounding; Clone builds a new instance with the same components.
/// </summary>
internal class NormalizedColor : ColorBase
{
	public NumericValue Red { get; set; }

	public NumericValue Green { get; set; }

	public NumericValue Blue { get; set; }

	protected override RgbColor ConvertToRgb(ColorSource A_0)
	{
		// Scaling by 255 maps a component of 0.0 to 0 and 1.0 to 255.
		int a = NumberConverter.RoundToInt(Red.ToDouble() * 255.0);
		int b = NumberConverter.RoundToInt(Green.ToDouble() * 255.0);
		int c = NumberConverter.RoundToInt(Blue.ToDouble() * 255.0);
		return new RgbColor(a, b, c);
	}

	public NormalizedColor()
	{
		// Every component starts at zero, so a new instance converts to RGB 0, 0, 0.
		Blue = new NumericValue(0.0);
		Green = new NumericValue(0.0);
		Red = new NumericValue(0.0);
	}

	public override ColorValue Clone()
	{
		NormalizedColor obj2 = new NormalizedColor();
		obj2.Red = Red;
		obj2.Green = Green;
		obj2.Blue = Blue;
		CopyTo(obj2);
		return obj2;
	}
}
