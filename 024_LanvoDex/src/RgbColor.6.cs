/*
 * Holds red, green and blue as fractional components and scales each by 255 and rounds it when
 * rendering. Clone copies the three components and then the base state through CopyTo.
 */
using System;

internal partial class RgbColor : ColorBase
{
	public ColorComponent Red
	{
		get
		{
			return this.red;
		}
		set
		{
			this.red = value;
		}
	}

	public ColorComponent Green
	{
		get
		{
			return this.green;
		}
		set
		{
			this.green = value;
		}
	}

	public ColorComponent Blue
	{
		get
		{
			return this.blue;
		}
		set
		{
			this.blue = value;
		}
	}

	protected override Argb ToColor(RenderContext context)
	{
		// A value of 1.0 gives 255 and 0.2 gives 51; a value outside 0 to 1 gives a number outside
		// 0 to 255.
		int red = MathUtil.RoundToInt(this.Red.Value * 255.0);
		int green = MathUtil.RoundToInt(this.Green.Value * 255.0);
		int blue = MathUtil.RoundToInt(this.Blue.Value * 255.0);
		return new Argb(red, green, blue);
	}

	public override ColorValue Clone()
	{
		RgbColor copy = new RgbColor();
		copy.Red = this.Red;
		copy.Green = this.Green;
		copy.Blue = this.Blue;
		this.CopyTo(copy);
		return copy;
	}

	public RgbColor()
	{
		// Each component starts at 0.0, so a new instance converts to (0,0,0).
		this.blue = new ColorComponent(0.0);
		this.green = new ColorComponent(0.0);
		this.red = new ColorComponent(0.0);
	}
}
