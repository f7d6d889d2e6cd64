/*
 * Exposes six standard System.Drawing colors, assigned once in the static constructor, and fills a
 * rectangle on a shape by building path geometry from the bounds, applying pen settings made from
 * the converted color, and passing the geometry to shape.hvi.
 */
using System.Drawing;

internal class ColorPalette2
{
  internal static Color LightGreenFill;
  internal static Color DarkSeaGreenFill;
  internal static Color LightSeaGreenFill;
  internal static Color BlueFill;
  internal static Color RedFill;
  internal static Color GreenFill;

  static ColorPalette2()
  {
    LightGreenFill = Color.LightGreen;
    DarkSeaGreenFill = Color.DarkSeaGreen;
    LightSeaGreenFill = Color.LightSeaGreen;
    BlueFill = Color.Blue;
    RedFill = Color.Red;
    GreenFill = Color.Green;
  }

  internal static void FillRectangle(SizedShape shape, RectangleF bounds, Color color)
  {
    PathGeometry2 geometry = PathGeometry2.FromRect2(bounds);
    geometry.Matrix(new PenSettings(ColorConverter.FromSystemColor(color)));
    shape.hvi(geometry);
  }
}
