/*
 * Static helpers that turn System.Drawing values into strings. Numbers go through
 * InvariantConvert, colors and points combine those numbers with a string from
 * PdfNamedAction.DecryptString, and each pen or brush enumeration maps to a DecryptString result.
 * The private constructor keeps the class from being instantiated.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PdfValueFormatter
{
  private PdfValueFormatter()
  {
  }

  /// <summary>
  /// Multiplies by 96 before passing the value to Units.PointsToInches, so an input of 1.0 reaches
  /// that call as 96.0. Despite the name, no string formatting happens here.
  /// </summary>
  internal static double FormatDouble(double value)
  {
    double num = value * 96.0;
    return Units.PointsToInches(num);
  }

  /// <summary>
  /// ToArgb packs alpha, red, green and blue into one signed int with alpha in the top byte, so
  /// opaque colors come out negative. For example, Color.Red is 0xFFFF0000, which is written as
  /// -65536.
  /// </summary>
  internal static string FormatColor(Color color)
  {
    return LanvoDex.Actions.PdfNamedAction.DecryptString("", 11) + InvariantConvert.FormatIntWithDefaultPattern(color.ToArgb());
  }

  /// <summary>
  /// X and Y are formatted separately and supplied as the first and second arguments to the format
  /// string.
  /// </summary>
  internal static string FormatPoint(PointF point)
  {
    return string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11), (object) InvariantConvert.FormatFloatWithPattern(point.X), (object) InvariantConvert.FormatFloatWithPattern(point.Y));
  }

  internal static string FormatFloat(float value)
  {
    return InvariantConvert.FormatFloatWithPattern(value);
  }

  internal static string FormatLineJoin(LineJoin lineJoin)
  {
    switch (lineJoin)
    {
      case LineJoin.Miter:
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
      case LineJoin.Bevel:
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
      case LineJoin.Round:
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
      case LineJoin.MiterClipped:
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
      default:
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 17);
    }
  }

  internal static string FormatLineCap(LineCap lineCap)
  {
    // Anchor variants share a branch with their base shape: Square with SquareAnchor and Round
    // with RoundAnchor. Flat is grouped with the remaining anchor caps and the custom cap.
    switch (lineCap)
    {
      case LineCap.Flat:
      case LineCap.NoAnchor:
      case LineCap.DiamondAnchor:
      case LineCap.ArrowAnchor:
      case LineCap.AnchorMask:
      case LineCap.Custom:
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 4);
      case LineCap.Square:
      case LineCap.SquareAnchor:
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 4);
      case LineCap.Round:
      case LineCap.RoundAnchor:
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 4);
      case LineCap.Triangle:
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 4);
      // The default branch catches values outside the named members, such as integers cast to the
      // enum.
      default:
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 4);
    }
  }

  internal static string FormatDashCap(DashCap dashCap)
  {
    switch (dashCap)
    {
      case DashCap.Flat:
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 16);
      case DashCap.Round:
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 16);
      case DashCap.Triangle:
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 16);
      default:
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 16);
    }
  }

  internal static string FormatWrapMode(WrapMode wrapMode)
  {
    switch (wrapMode)
    {
      case WrapMode.Tile:
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 0);
      case WrapMode.TileFlipX:
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 0);
      case WrapMode.TileFlipY:
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 0);
      case WrapMode.TileFlipXY:
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 0);
      case WrapMode.Clamp:
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 0);
      default:
        return LanvoDex.Actions.PdfNamedAction.DecryptString("", 0);
    }
  }
}
