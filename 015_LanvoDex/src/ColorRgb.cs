/*
 * Wraps a System.Drawing.Color as a Canvas3. Its ARGB channels are exposed as bytes, and callers
 * can replace the whole color through an untyped object or change only its alpha.
 */
using System.Drawing;

internal class ColorRgb : Canvas3
{
	private System.Drawing.Color color;

	public byte Red
	{
		get
		{
			return color.R;
		}
	}

	public byte Green
	{
		get
		{
			return color.G;
		}
	}

	public byte Blue
	{
		get
		{
			return color.B;
		}
	}

	public object ToBoxedColor()
	{
		return color;
	}

	/// <summary>
	/// Unboxing throws if value is not a boxed Color.
	/// </summary>
	public void SetBoxedColor(object value)
	{
		color = (System.Drawing.Color)value;
	}

	public byte Alpha
	{
		get
		{
			return color.A;
		}
	}

	public void SetAlpha(byte alpha)
	{
		color = System.Drawing.Color.FromArgb((int)alpha, color);
	}

	public ColorRgb(byte red, byte green, byte blue)
	{
		color = System.Drawing.Color.FromArgb((int)red, (int)green, (int)blue);
	}

	public ColorRgb(System.Drawing.Color color)
	{
		this.color = color;
	}

	public ColorRgb()
	{
		// Color.Empty reads as zero in every channel, alpha included.
		color = System.Drawing.Color.Empty;
	}

	public Canvas3 CloneColor()
	{
		// FromArgb with three channels gives full alpha, so the next line puts the source alpha
		// back.
		ColorRgb copy = new ColorRgb(Red, Green, Blue);
		copy.SetAlpha(Alpha);
		return copy;
	}
}
