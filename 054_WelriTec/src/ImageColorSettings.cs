/*
 * Holds opacity, brightness and a tint colour behind paired getter and setter methods that accept
 * any value without checks; opacity and brightness start at 255.
 */
using System.Drawing;

internal class ImageColorSettings
{
	private byte opacity = byte.MaxValue;

	private byte brightness = byte.MaxValue;

	/// <summary>
	/// Starts as the default Color until the setter is called.
	/// </summary>
	private Color tint;

	internal byte Opacity()
	{
		return opacity;
	}

	internal void Opacity(byte value)
	{
		opacity = value;
	}

	internal Color Tint()
	{
		return tint;
	}

	internal void Tint(Color value)
	{
		tint = value;
	}

	internal byte Brightness()
	{
		return brightness;
	}

	internal void Brightness(byte value)
	{
		brightness = value;
	}
}
