/*
 * Static pass-through helpers that read System.Drawing.Color properties and compare colors, giving
 * callers channel values, name, emptiness and known-color status through one internal class.
 */
using System.Drawing;


#pragma warning disable 1591
internal class ColorHelper
{
	internal static Color GetTransparent()
	{
		return Color.Transparent;
	}
	internal static string GetColorName(Color color)
	{
		return color.Name;
	}
	internal static bool IsEmptyColor(Color c)
	{
		return c.IsEmpty;
	}
	internal static bool IsEmpty(Color c)
	{
		return IsEmptyColor(c);
	}
	internal static bool IsNamedColor(Color c)
	{
		return c.IsKnownColor;
	}
	internal static byte GetRed(Color c)
	{
		return c.R;
	}
	internal static byte GetGreen(Color c)
	{
		return c.G;
	}
	internal static byte GetBlue(Color c)
	{
		return c.B;
	}
	internal static byte GetAlpha(Color c)
	{
		return c.A;
	}
	internal static bool AreEqual(Color left, Color right)
	{
		// Color's == also compares name and known-color state, so a named color and an unnamed
		// color with the same ARGB value are unequal.
		return left == right;
	}
}
