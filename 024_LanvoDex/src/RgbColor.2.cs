/// <summary>
/// Stores red, green and blue as ChannelValue objects, each created from 0 in the constructor. abnj
/// multiplies each channel's pqk() by 255 and passes the product through MathUtil.afuc before
/// building a ColorValue; a pqk() of 0.5 gives 127.5 going into afuc. abnl assigns the same three
/// channel values to a new RgbColor, passes that copy to the inherited __n5feceb66ffc86f38d952786c
/// method, then returns it.
/// </summary>
internal class RgbColor : ColorBase
{
	private ChannelValue blueValue;
	private ChannelValue greenValue;
	private ChannelValue redValue;

	public RgbColor()
	{
		blueValue = new ChannelValue(0d);
		greenValue = new ChannelValue(0d);
		redValue = new ChannelValue(0d);
	}

	public ChannelValue Red
	{
		get { return redValue; }
		set { redValue = value; }
	}

	public ChannelValue Green
	{
		get { return greenValue; }
		set { greenValue = value; }
	}

	public ChannelValue Blue
	{
		get { return blueValue; }
		set { blueValue = value; }
	}

	/// <summary>Converts the channels to a color value.</summary>
	/// <param name="context">Filter context.</param>
	/// <returns>Resulting color.</returns>
	protected override ColorValue abnj(FilterContext context)
	{
		int red = MathUtil.afuc(this.Red.pqk() * 255.0);
		int green = MathUtil.afuc(this.Green.pqk() * 255.0);
		int blue = MathUtil.afuc(this.Blue.pqk() * 255.0);
		return new ColorValue(red, green, blue);
	}

	/// <summary>Returns a copy of the current instance.</summary>
	/// <returns>Copy.</returns>
	public override Color2 abnl()
	{
		RgbColor copy = new RgbColor();
		copy.Red = this.Red;
		copy.Green = this.Green;
		copy.Blue = this.Blue;
		this.__n5feceb66ffc86f38d952786c(copy);
		return copy;
	}
}
