/*
 * Static helpers turn System.Drawing values into numbers and strings. Colors, points and floats
 * are formatted by NumberFormatter3, a double is scaled by 96 and passed to UnitConverter.alxb,
 * and GDI+ line join, line cap, dash cap and wrap mode values become fixed keyword strings. The
 * private constructor stops instances from being created, and no member keeps state.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PdfValueFormatter
{
    private PdfValueFormatter()
    {
    }

    internal static double ToPdfNumber(double value)
    {
        // The value is multiplied by 96 before conversion, so 0.5 enters alxb as 48.
        return UnitConverter.alxb(value * 96.0);
    }

    internal static string ToPdfColor(Color color)
    {
        // ToArgb packs alpha, red, green and blue into one int, so alpha is part of what atge
        // formats after the # prefix.
        return string.Format("#{0}", NumberFormatter3.atge(color.ToArgb()));
    }

    internal static string ToPdfPoint(PointF point)
    {
        // X and Y are formatted separately and joined by a single space.
        return string.Format("{0} {1}", NumberFormatter3.atgg(point.X), NumberFormatter3.atgg(point.Y));
    }

    internal static string ToPdfNumber(float value)
    {
        return NumberFormatter3.atgg(value);
    }

    /// <summary>
    /// MiterClipped and any unlisted value fall back to Miter, so only three distinct keywords can
    /// come out.
    /// </summary>
    internal static string ToPdfLineJoin(LineJoin lineJoin)
    {
        switch (lineJoin)
        {
            case LineJoin.Miter:
                return "Miter";
            case LineJoin.Bevel:
                return "Bevel";
            case LineJoin.Round:
                return "Round";
            case LineJoin.MiterClipped:
                return "Miter";
            default:
                return "Miter";
        }
    }

    internal static string ToPdfLineCap(LineCap lineCap)
    {
        string result = string.Empty;

        switch (lineCap)
        {
            // Flat, Custom and the anchor caps other than the square and round ones all give Flat.
            // SquareAnchor and RoundAnchor map to their plain shapes.
            case LineCap.Flat:
            case LineCap.AnchorMask:
            case LineCap.NoAnchor:
            case LineCap.DiamondAnchor:
            case LineCap.ArrowAnchor:
            case LineCap.Custom:
                result = "Flat";
                break;
            case LineCap.Square:
            case LineCap.SquareAnchor:
                result = "Square";
                break;
            case LineCap.Round:
            case LineCap.RoundAnchor:
                result = "Round";
                break;
            case LineCap.Triangle:
                result = "Triangle";
                break;
            default:
                result = "Flat";
                break;
        }

        return result;
    }

    internal static string ToPdfDashCap(DashCap dashCap)
    {
        string result = string.Empty;

        switch (dashCap)
        {
            case DashCap.Flat:
                result = "Flat";
                break;
            case DashCap.Round:
            // Round shares its block with default, so any unlisted DashCap value gives Round.
            // Triangle is written after default but still matches its own case.
            default:
            {
                result = "Round";
                break;
            }
            case DashCap.Triangle:
                result = "Triangle";
                break;
        }

        return result;
    }

    internal static string ToPdfWrapMode(WrapMode wrapMode)
    {
        string result = string.Empty;

        switch (wrapMode)
        {
            // Tile, Clamp and any unlisted value all give None, so the output cannot tell them
            // apart. Only the three flip modes get names of their own.
            case WrapMode.Tile:
                result = "None";
                break;
            case WrapMode.TileFlipX:
                result = "FlipX";
                break;
            case WrapMode.TileFlipY:
                result = "FlipY";
                break;
            case WrapMode.TileFlipXY:
                result = "FlipXY";
                break;
            case WrapMode.Clamp:
                result = "None";
                break;
            default:
                result = "None";
                break;
        }

        return result;
    }
}
