/*
 * Defines an inclusive box of RGB values between a dark corner and a light corner, and tests
 * colors against it one channel at a time. The box is built either from a center color widened by
 * a margin on each channel or from two given corners. Alpha is never compared.
 */
using System;
using System.Drawing;
using WelriTec;

internal class ColorRange
{
	private readonly Color lightColor;

	private readonly Color darkColor;

	public ColorRange(Color A_0, int A_1)
	{
		if (A_0.IsEmpty)
		{
			throw new ArgumentNullException(BookmarkStart.DecodeString("н0", 13));
		}
		// The margin is clamped to 0..255 on each channel. For example, center (250,10,128) with
		// margin 20 gives dark (230,0,108) and light (255,30,148).
		darkColor = Color.FromArgb(255, Math.Max(A_0.R - A_1, 0), Math.Max(A_0.G - A_1, 0), Math.Max(A_0.B - A_1, 0));
		lightColor = Color.FromArgb(255, Math.Min(A_0.R + A_1, 255), Math.Min(A_0.G + A_1, 255), Math.Min(A_0.B + A_1, 255));
	}

	public ColorRange(Color A_0, Color A_1)
	{
		if (A_0.IsEmpty || A_1.IsEmpty)
		{
			throw new ArgumentNullException(BookmarkStart.DecodeString("н0", 13));
		}
		darkColor = A_0;
		lightColor = A_1;
	}

	public Color DarkColor()
	{
		return darkColor;
	}

	public Color LightColor()
	{
		return lightColor;
	}

	public bool Contains(Color A_0)
	{
		return Contains(A_0.R, A_0.G, A_0.B);
	}

	/// <summary>
	/// Bounds are inclusive. This constructor does not order the corners, so a channel whose dark
	/// value exceeds its light value matches nothing.
	/// </summary>
	public bool Contains(int A_0, int A_1, int A_2)
	{
		if (A_0 >= DarkColor().R && A_1 >= DarkColor().G && A_2 >= DarkColor().B && A_0 <= LightColor().R && A_1 <= LightColor().G)
		{
			return A_2 <= LightColor().B;
		}
		return false;
	}

	public override int GetHashCode()
	{
		Color color = darkColor;
		return color.GetHashCode() * 397 ^ lightColor.GetHashCode();
	}
}
