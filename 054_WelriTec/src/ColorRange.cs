/*
 * Describes an inclusive range of RGB values, built either around one colour with a tolerance or
 * from explicit lower and upper colours, and tests colours against it one channel at a time.
 */
using System.Drawing;

internal class ColorRange
{
	private readonly Color upperColor;
	private readonly Color lowerColor;

	public ColorRange(Color color, int tolerance)
	{
		int key = 1;
		if (color.IsEmpty)
		{
			throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", key));
		}
		// Each channel is widened by the tolerance and clamped to 0..255, and alpha is forced to
		// 255. For example, colour (10, 200, 250) with tolerance 20 gives lower (0, 180, 230) and
		// upper (30, 220, 255).
		lowerColor = Color.FromArgb(255, System.Math.Max(color.R - tolerance, 0),
			System.Math.Max(color.G - tolerance, 0), System.Math.Max(color.B - tolerance, 0));
		upperColor = Color.FromArgb(255, System.Math.Min(color.R + tolerance, 0xFF),
			System.Math.Min(color.G + tolerance, 0xFF), System.Math.Min(color.B + tolerance, 0xFF));
	}

	public ColorRange(Color lower, Color upper)
	{
		int key = 11;
		if (lower.IsEmpty)
		{
			throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", key));
		}
		if (upper.IsEmpty)
		{
			throw new System.ArgumentNullException(WelriTec.BookmarkStart.b("", key));
		}
		lowerColor = lower;
		upperColor = upper;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Color GetDarkerColor()
	{
		return lowerColor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Color GetLighterColor()
	{
		return upperColor;
	}

	public bool ContainsColor(Color color)
	{
		return ContainsRgb(color.R, color.G, color.B);
	}

	/// <summary>
	/// Both bounds are inclusive and alpha is never compared. A channel whose lower bound is
	/// greater than its upper bound matches nothing.
	/// </summary>
	public bool ContainsRgb(int red, int green, int blue)
	{
		if (red < GetDarkerColor().R)
			return false;
		if (red > GetLighterColor().R)
			return false;
		if (green < GetDarkerColor().G)
			return false;
		if (green > GetLighterColor().G)
			return false;
		if (blue < GetDarkerColor().B)
			return false;
		return blue <= GetLighterColor().B;
	}

	public override int GetHashCode()
	{
		Color color = lowerColor;
		return color.GetHashCode() * 397 ^ upperColor.GetHashCode();
	}
}
