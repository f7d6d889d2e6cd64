/*
 * Holds four int color channels and tracks whether any has been set, so that an untouched instance
 * converts to Color.Empty instead of transparent black.
 */
using System.Drawing;

internal class ArgbColor
{
	private int red;
	private int green;
	private int blue;
	private int alpha;
	private bool isEmpty = true;

	public int Red
	{
		get
		{
			return red;
		}
		set
		{
			red = value;
			isEmpty = false;
			// While alpha is still 0, setting a color channel makes it opaque. Setting only Red =
			// 10 gives FromArgb(255, 10, 0, 0), so set Alpha after the channels to get
			// transparency.
			if (alpha == 0)
			{
				alpha = 255;
			}
		}
	}

	public int Green
	{
		get
		{
			return green;
		}
		set
		{
			green = value;
			isEmpty = false;
			if (alpha == 0)
			{
				alpha = 255;
			}
		}
	}

	public int Blue
	{
		get
		{
			return blue;
		}
		set
		{
			blue = value;
			isEmpty = false;
			if (alpha == 0)
			{
				alpha = 255;
			}
		}
	}

	public int Alpha
	{
		get
		{
			return alpha;
		}
		set
		{
			alpha = value;
			isEmpty = false;
		}
	}

	public bool IsEmpty
	{
		get
		{
			return isEmpty;
		}
	}

	public Color ToColor()
	{
		return isEmpty ? Color.Empty : Color.FromArgb(alpha, red, green, blue);
	}

	public static implicit operator Color(ArgbColor color)
	{
		return color.IsEmpty ? Color.Empty : Color.FromArgb(color.Alpha, color.Red, color.Green, color.Blue);
	}
}
