/*
 * Describes an inclusive RGB box between a dark and a light corner, built around one color with a
 * tolerance or from two corners, and tests colors against it per channel.
 */
using System;
using System.Drawing;
using WelriTec;

internal class ColorRange
{
	private readonly Color lightColor;

	private readonly Color darkColor;

	/// <summary>
	/// Each channel is clamped to 0–255 and alpha forced to 255; e.g. (250, 10, 100) with tolerance
	/// 20 gives dark (230, 0, 80) and light (255, 30, 120).
	/// </summary>
	public ColorRange(Color color, int tolerance)
	{
		if (color.IsEmpty)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 17));
		}
		darkColor = Color.FromArgb(255, Math.Max(color.R - tolerance, 0), Math.Max(color.G - tolerance, 0), Math.Max(color.B - tolerance, 0));
		lightColor = Color.FromArgb(255, Math.Min(color.R + tolerance, 255), Math.Min(color.G + tolerance, 255), Math.Min(color.B + tolerance, 255));
	}

	/// <summary>
	/// No order is checked: if any dark channel exceeds the light one, Contains returns false for
	/// every color.
	/// </summary>
	public ColorRange(Color dark, Color light)
	{
		if (dark.IsEmpty)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 15));
		}
		if (light.IsEmpty)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 15));
		}
		darkColor = dark;
		lightColor = light;
	}

	public Color DarkColor
	{
		get
		{
			return darkColor;
		}
	}

	public Color LightColor
	{
		get
		{
			return lightColor;
		}
	}

	public bool Contains(Color color)
	{
		return Contains(color.R, color.G, color.B);
	}

	/// <summary>
	/// Alpha is ignored.
	/// </summary>
	public bool Contains(int red, int green, int blue)
	{
		if (red < DarkColor.R)
		{
			return false;
		}
		if (red > LightColor.R)
		{
			return false;
		}
		if (green < DarkColor.G)
		{
			return false;
		}
		if (green > LightColor.G)
		{
			return false;
		}
		if (blue < DarkColor.B)
		{
			return false;
		}
		return blue <= LightColor.B;
	}

	public override int GetHashCode()
	{
		Color color = darkColor;
		return color.GetHashCode() * 397 ^ lightColor.GetHashCode();
	}
}
