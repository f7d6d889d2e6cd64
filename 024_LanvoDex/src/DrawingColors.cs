/*
 * Keeps a fixed set of System.Drawing colors in static fields, and fills a rectangle by building a
 * path from its bounds, giving the path a brush made from the converted color, and passing the
 * path to the render context.
 */
using System.Drawing;

internal class DrawingColors {
	internal static Color LightGreen;
	internal static Color DarkSeaGreen;
	internal static Color LightSeaGreen;
	internal static Color Blue;
	internal static Color Red;
	internal static Color Green;

	static DrawingColors()
	{
		DrawingColors.LightGreen = Color.LightGreen;
		DrawingColors.DarkSeaGreen = Color.DarkSeaGreen;
		DrawingColors.LightSeaGreen = Color.LightSeaGreen;
		DrawingColors.Blue = Color.Blue;
		DrawingColors.Red = Color.Red;
		DrawingColors.Green = Color.Green;
	}

	internal static void FillRectangle(
	  RenderContext2 context,
	  RectangleF bounds,
	  Color color)
	{
		GraphicsPath3 path = GraphicsPath3.__n1253e9373e781b7500266caa(bounds);
		path.jbm(new ColorBrush(PdfColorConverter.wve(color)));
		context.__n454f63ac30c8322997ef025e((PdfElement2)path);
	}
}
