/*
 * Gives drawing code a helper that turns a rectangle into a path, puts a pen of the given color on
 * it and draws it on a canvas, along with a set of shared static colors.
 */
using LanvoDex;
using LanvoDex.Graphics;

internal class ColorPalette2
{
	internal static void DrawFilledRectangle(Canvas4 A_0, System.Drawing.RectangleF A_1, System.Drawing.Color A_2)
	{
		ChartPath spr = ChartPath.FromRectangle(A_1);
		// The System.Drawing color goes through ColorConverter.FromColor before it reaches the
		// pen.
		spr.SetPen(new Pen2(ColorConverter.FromColor(A_2)));
		A_0.Draw(spr);
	}

	/// <summary>
	/// These static fields are not readonly, so a reassignment by any code changes the color for
	/// every later reader.
	/// </summary>
	internal static System.Drawing.Color LightGreenColor = System.Drawing.Color.LightGreen;

	internal static System.Drawing.Color DarkSeaGreenColor = System.Drawing.Color.DarkSeaGreen;

	internal static System.Drawing.Color LightSeaGreenColor = System.Drawing.Color.LightSeaGreen;

	internal static System.Drawing.Color BlueColor = System.Drawing.Color.Blue;

	internal static System.Drawing.Color RedColor = System.Drawing.Color.Red;

	internal static System.Drawing.Color GreenColor = System.Drawing.Color.Green;
}
