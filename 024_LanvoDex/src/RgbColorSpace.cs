/*
 * Holds red, green and blue components and converts them to a ColorValue by scaling each by 255
 * and rounding. Each component starts at 0.
 */
using System;
using System.Drawing;

internal class RgbColorSpace : ColorSpace
{
	private ColorComponent red;

	private ColorComponent green;

	private ColorComponent blue;

	public ColorComponent Red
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

	public ColorComponent Green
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

	public ColorComponent Blue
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

	protected override ColorValue Convert(ColorConversion conversion)
	{
		// A component of 0.5 gives 127.5, which MathUtil.Round turns into an integer. Nothing here
		// clamps values outside 0 to 1.
		int num = MathUtil.Round(Red.GetValue() * 255d);
		int num2 = MathUtil.Round(Green.GetValue() * 255d);
		int num3 = MathUtil.Round(Blue.GetValue() * 255d);
		return new ColorValue(num, num2, num3);
	}

	public override Brush Clone()
	{
		RgbColorSpace copy = new RgbColorSpace();
		// The components are assigned directly, without a Clone call; CopyTo then copies the
		// base-class state.
		copy.Red = Red;
		copy.Green = Green;
		copy.Blue = Blue;
		CopyTo(copy);
		return copy;
	}

	public RgbColorSpace()
	{
		blue = new ColorComponent(0.0);
		green = new ColorComponent(0.0);
		red = new ColorComponent(0.0);
	}
}
