/// <summary>
/// Holds red, green and blue as numeric components, all starting at zero, and turns them into an
/// RgbColor by scaling each by 255 and rounding. Clone builds a new instance with the same three
/// components, then calls CopyTo.
/// </summary>
internal class NormalizedColor : ComponentColorSpace
{
	private NumericValue red;

	private NumericValue green;

	private NumericValue blue;

	public NumericValue Red
	{
		get
		{
			return red;
		}
		set
		{
			red = value;
		}
	}

	public NumericValue Green
	{
		get
		{
			return green;
		}
		set
		{
			green = value;
		}
	}

	public NumericValue Blue
	{
		get
		{
			return blue;
		}
		set
		{
			blue = value;
		}
	}

	protected override RgbColor ToRgb(RenderContext context)
	{
		// A component of 1.0 maps to 255 and 0.0 maps to 0. This method does no clamping itself.
		int r = MathHelper.RoundToInt(Red.ToDouble() * 255.0);
		int g = MathHelper.RoundToInt(Green.ToDouble() * 255.0);
		int b = MathHelper.RoundToInt(Blue.ToDouble() * 255.0);
		return new RgbColor(r, g, b);
	}

	public override ColorSpace Clone()
	{
		NormalizedColor copy = new NormalizedColor();
		copy.Red = Red;
		copy.Green = Green;
		copy.Blue = Blue;
		// CopyTo is called on the new instance only after its components have been assigned.
		CopyTo(copy);
		return copy;
	}

	public NormalizedColor()
	{
		blue = new NumericValue(0.0);
		green = new NumericValue(0.0);
		red = new NumericValue(0.0);
	}
}
