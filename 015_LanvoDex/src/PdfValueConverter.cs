/*
 * Converts System.Drawing values (lengths, colors, points, numbers, and pen join, cap, dash-cap
 * and wrap-mode enums) into values for PDF output, each through its own static method. Number
 * formatting goes through InvariantConvert, and each enum method maps members to a result through
 * grouped switch cases.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PdfValueConverter
{
    /// <summary>
    /// The private constructor stops instantiation, since every member is static.
    /// </summary>
    private PdfValueConverter()
    {
    }

    internal static double ToPdfUnit(double value)
    {
        // Multiplies by 96 before calling UnitConverter.PointsToInches, so an input of 0.5 reaches
        // that call as 48.0.
        return UnitConverter.PointsToInches(value * 96.0);
    }

    internal static string ColorToPdf(Color value)
    {
        // Formats the packed 32-bit ARGB value from ToArgb, alpha in the high byte, as one
        // integer.
        return string.Empty + InvariantConvert.FormatIntPatternK(value.ToArgb());
    }

    internal static string PointToPdf(PointF value)
    {
        // X and Y are each formatted by FormatFloatPatternA and passed as the two format
        // arguments.
        return string.Format(string.Empty, InvariantConvert.FormatFloatPatternA(value.X), InvariantConvert.FormatFloatPatternA(value.Y));
    }

    internal static string NumberToPdf(float value)
    {
        return InvariantConvert.FormatFloatPatternA(value);
    }

    internal static string LineJoinToPdf(LineJoin value)
    {
        // Miter and MiterClipped share a result; all four LineJoin members have cases, so default
        // is reached only by a value cast from outside the enum.
        switch (value)
        {
            default:
                return string.Empty;
            case LineJoin.Miter:
            case LineJoin.MiterClipped:
                return string.Empty;
            case LineJoin.Bevel:
                return string.Empty;
            case LineJoin.Round:
                return string.Empty;
        }
    }

    internal static string LineCapToPdf(LineCap value)
    {
        // The anchor and custom caps without a square, round or triangle shape are grouped with
        // Flat; every LineCap member is listed, so default catches only undefined values.
        switch (value)
        {
            case LineCap.Flat:
            case LineCap.NoAnchor:
            case LineCap.DiamondAnchor:
            case LineCap.ArrowAnchor:
            case LineCap.AnchorMask:
            case LineCap.Custom:
                return string.Empty;
            case LineCap.Square:
            case LineCap.SquareAnchor:
                return string.Empty;
            case LineCap.Round:
            case LineCap.RoundAnchor:
                return string.Empty;
            case LineCap.Triangle:
                return string.Empty;
            default:
                return string.Empty;
        }
    }

    internal static string DashCapToPdf(DashCap value)
    {
        switch (value)
        {
            default:
                return string.Empty;
            case DashCap.Flat:
                return string.Empty;
            case DashCap.Round:
            case DashCap.Triangle:
                return string.Empty;
        }
    }

    internal static string WrapModeToPdf(WrapMode value)
    {
        string result;
        // Each of the five WrapMode members has a case, leaving default for out-of-range casts.
        switch (value)
        {
            default:
                result = string.Empty;
                break;
            case WrapMode.Tile:
                result = string.Empty;
                break;
            case WrapMode.TileFlipX:
                result = string.Empty;
                break;
            case WrapMode.TileFlipY:
                result = string.Empty;
                break;
            case WrapMode.TileFlipXY:
                result = string.Empty;
                break;
            case WrapMode.Clamp:
                result = string.Empty;
                break;
        }
        return result;
    }
}
