/*
 * Brush whose color comes from hue, saturation and lightness values held in fields. ComputeColor
 * builds its result from the three, and Clone copies each one into a new brush before passing that
 * brush to ᜀ.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Transform;

internal partial class HslBrush : spr᷐
{
	[SpecialName]
	public sprᣵ Saturation()
	{
		return saturation;
	}

	[SpecialName]
	public void Saturation(sprᣵ value)
	{
		saturation = value;
	}

	[SpecialName]
	public sprᣵ Lightness()
	{
		return lightness;
	}

	[SpecialName]
	public void Lightness(sprᣵ value)
	{
		lightness = value;
	}

	[SpecialName]
	public spr្ Hue()
	{
		return hue;
	}

	[SpecialName]
	public void Hue(spr្ value)
	{
		hue = value;
	}

	public override Brush Clone()
	{
		HslBrush copy = new HslBrush();
		copy.Saturation(Saturation());
		copy.Lightness(Lightness());
		copy.Hue(Hue());
		ᜀ(copy);
		return copy;
	}

	protected override sprḉ ComputeColor(ColorConversion conversion)
	{
		// Hue is divided by 360 before use, so 180 becomes 0.5; saturation and lightness go in
		// unscaled.
		ey hsl = new ey(Hue().ᜂ() / 360.0, Saturation().ᜁ(), Lightness().ᜁ());
		return hsl.ᜁ();
	}

	public HslBrush()
	{
		hue = new spr្();
		lightness = new sprᣵ(0.0);
		saturation = new sprᣵ(0.0);
	}
}
