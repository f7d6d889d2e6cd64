/*
 * Holds a stroke's colour and thickness behind getter and setter method pairs, and compares two
 * strokes by value.
 */
using System.Drawing.Drawing2D;

internal class StrokeStyle
{
	private System.Drawing.Color tint;

	private float thickness;

	public System.Drawing.Color Tint()
	{
		return tint;
	}

	public void Tint(System.Drawing.Color value)
	{
		tint = value;
	}

	public float Thickness()
	{
		return thickness;
	}

	public void Thickness(float value)
	{
		thickness = value;
	}

	/// <summary>
	/// Colours are compared by their A, R, G and B channels alone, so Color.Red matches
	/// Color.FromArgb(255, 255, 0, 0) although Color's own equality tells them apart. Thickness
	/// must be exactly equal as a float, and a null other throws.
	/// </summary>
	internal bool MatchesStyle(StrokeStyle other)
	{
		System.Drawing.Color color = Tint();
		System.Drawing.Color color2 = other.Tint();
		if (color.A != color2.A)
		{
			return false;
		}
		System.Drawing.Color color3 = Tint();
		System.Drawing.Color color4 = other.Tint();
		if (color3.R != color4.R)
		{
			return false;
		}
		System.Drawing.Color color5 = Tint();
		System.Drawing.Color color6 = other.Tint();
		if (color5.G != color6.G)
		{
			return false;
		}
		System.Drawing.Color color7 = Tint();
		System.Drawing.Color color8 = other.Tint();
		if (color7.B != color8.B)
		{
			return false;
		}
		if (Thickness() != other.Thickness())
		{
			return false;
		}
		return true;
	}
}
