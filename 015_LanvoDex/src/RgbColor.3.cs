/*
 * Holds a color as three components that start at 0.0 and turns them into a ColorValue by scaling
 * each by 255 and rounding.
 */
using System;
using System.Collections.Generic;

internal class RgbColor : ColorBase
{
	private ColorComponent red;
	private ColorComponent green;
	private ColorComponent blue;

	public RgbColor()
	{
		this.red = new ColorComponent(0.0);
		this.green = new ColorComponent(0.0);
		this.blue = new ColorComponent(0.0);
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

	protected override ColorValue ToRgb(ColorContext context)
	{
		// Blue goes into the first argument and red into the third: blue 1.0, green 0.2, red 0.0
		// gives (255, 51, 0).
		return new ColorValue(MathUtil.Round(this.Blue.GetValue() * 255.0), MathUtil.Round(this.Green.GetValue() * 255.0), MathUtil.Round(this.Red.GetValue() * 255.0));
	}

	public override ColorDefinition Clone()
	{
		// Assigns the same component values to the new object, then lets the base CopyTo fill in
		// the base-class part.
		RgbColor rgbColor = new RgbColor();
		rgbColor.Blue = this.Blue;
		rgbColor.Green = this.Green;
		rgbColor.Red = this.Red;
		base.CopyTo(rgbColor);
		return rgbColor;
	}
}
