/*
 * Holds an inclusive per-channel RGB box, built either around one colour with a tolerance or from
 * two corner colours, and tests colours against it.
 */
using System;
using System.Drawing;

internal class ColorRange
{
	private readonly Color max;

	private readonly Color min;

	/// <summary>
	/// Each channel is clamped to 0..255 and alpha is forced to 255; for example R=250 with
	/// tolerance 10 gives min R 240 and max R 255.
	/// </summary>
	public ColorRange(Color color, int tolerance)
	{
		if (color.IsEmpty)
		{
			throw new ArgumentNullException("color");
		}
		min = Color.FromArgb(255, Math.Max(color.R - tolerance, 0), Math.Max(color.G - tolerance, 0), Math.Max(color.B - tolerance, 0));
		max = Color.FromArgb(255, Math.Min(color.R + tolerance, 255), Math.Min(color.G + tolerance, 255), Math.Min(color.B + tolerance, 255));
	}

	public ColorRange(Color min, Color max)
	{
		if (min.IsEmpty)
		{
			throw new ArgumentNullException("min");
		}
		if (max.IsEmpty)
		{
			throw new ArgumentNullException("max");
		}
		this.min = min;
		this.max = max;
	}

	public Color Min
	{
		get
		{
			return min;
		}
	}

	public Color Max
	{
		get
		{
			return max;
		}
	}

	public bool Contains(Color color)
	{
		return Contains(color.R, color.G, color.B);
	}

	/// <summary>
	/// All three channels must lie within their bounds, both ends included; alpha is never checked.
	/// </summary>
	public bool Contains(int red, int green, int blue)
	{
		if (red < Min.R || red > Max.R)
		{
			return false;
		}
		if (green < Min.G || green > Max.G)
		{
			return false;
		}
		if (blue < Min.B)
		{
			return false;
		}
		return blue <= Max.B;
	}

	public override int GetHashCode()
	{
		return (min.GetHashCode() * 397) ^ max.GetHashCode();
	}
}
