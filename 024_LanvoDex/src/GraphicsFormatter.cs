/*
 * Static helpers that turn System.Drawing values into strings: a scaled pixel number, a color as a
 * prefixed integer, a point as two formatted floats, and pen and wrap enum values as fixed text.
 * Numbers go through NumberFormatter, and every fixed text piece comes from PdfNamedAction.b with
 * an index chosen per method, so the output wording is set there rather than here. The class holds
 * no state and cannot be created, so its methods can be called in any order.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;

internal class GraphicsFormatter
{
    /// <summary>
    /// Private so the class is only used through its static members.
    /// </summary>
    private GraphicsFormatter() { }

    internal static double ToPixels(double value)
    {
        // Scales by 96 before UnitConverter.std does the rest; for example 0.5 reaches std as 48.
        return UnitConverter.std(value * 96d);
    }

    internal static string FormatColor(Color value)
    {
        // ToArgb packs alpha, red, green and blue into one 32-bit int, so a fully opaque color
        // becomes a negative number before FormatIntFullPattern formats it.
        return PdfNamedAction.b("", 2) + NumberFormatter.FormatIntFullPattern(value.ToArgb());
    }

    internal static string FormatPoint(PointF value)
    {
        // The text from b is used as a composite format pattern, with X as argument 0 and Y as
        // argument 1, each already formatted by FormatFloatPattern1.
        return string.Format(PdfNamedAction.b("", 13), new object[]
        {
            NumberFormatter.FormatFloatPattern1(value.X),
            NumberFormatter.FormatFloatPattern1(value.Y)
        });
    }

    internal static string FormatFloat(float value)
    {
        return NumberFormatter.FormatFloatPattern1(value);
    }

    internal static string FormatLineJoin(LineJoin value)
    {
        string result;
        switch (value)
        {
            // MiterClipped shares the Miter branch; default catches values outside the named
            // cases, including casts of undefined numbers.
            case LineJoin.Miter:
            case LineJoin.MiterClipped:
                result = PdfNamedAction.b("", 8);
                break;
            case LineJoin.Bevel:
                result = PdfNamedAction.b("", 8);
                break;
            case LineJoin.Round:
                result = PdfNamedAction.b("", 8);
                break;
            default:
                result = PdfNamedAction.b("", 8);
                break;
        }
        return result;
    }

    internal static string FormatLineCap(LineCap value)
    {
        string result;
        switch (value)
        {
            // SquareAnchor and RoundAnchor join their plain shapes below; DiamondAnchor,
            // ArrowAnchor, NoAnchor, AnchorMask and Custom fall in with Flat.
            case LineCap.Flat:
            case LineCap.NoAnchor:
            case LineCap.DiamondAnchor:
            case LineCap.ArrowAnchor:
            case LineCap.AnchorMask:
            case LineCap.Custom:
                result = PdfNamedAction.b("", 16);
                break;
            case LineCap.Square:
            case LineCap.SquareAnchor:
                result = PdfNamedAction.b("", 16);
                break;
            case LineCap.Round:
            case LineCap.RoundAnchor:
                result = PdfNamedAction.b("", 16);
                break;
            case LineCap.Triangle:
                result = PdfNamedAction.b("", 16);
                break;
            default:
                result = PdfNamedAction.b("", 16);
                break;
        }
        return result;
    }

    internal static string FormatDashCap(DashCap value)
    {
        string result;
        switch (value)
        {
            case DashCap.Flat:
                result = PdfNamedAction.b("", 14);
                break;
            case DashCap.Round:
                result = PdfNamedAction.b("", 14);
                break;
            case DashCap.Triangle:
                result = PdfNamedAction.b("", 14);
                break;
            default:
                result = PdfNamedAction.b("", 14);
                break;
        }
        return result;
    }

    internal static string FormatWrapMode(WrapMode value)
    {
        string result;
        switch (value)
        {
            // Each of the five WrapMode members has its own case; default covers any other value.
            case WrapMode.Tile:
                result = PdfNamedAction.b("", 19);
                break;
            case WrapMode.TileFlipX:
                result = PdfNamedAction.b("", 19);
                break;
            case WrapMode.TileFlipY:
                result = PdfNamedAction.b("", 19);
                break;
            case WrapMode.TileFlipXY:
                result = PdfNamedAction.b("", 19);
                break;
            case WrapMode.Clamp:
                result = PdfNamedAction.b("", 19);
                break;
            default:
                result = PdfNamedAction.b("", 19);
                break;
        }
        return result;
    }
}
