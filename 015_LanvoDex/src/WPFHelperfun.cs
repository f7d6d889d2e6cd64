/*
 * Turns GDI+ drawing values into short strings. Colors become a packed ARGB integer, points and
 * floats go through shared number patterns, and pen joins, caps, dash caps and wrap modes become
 * one- or two-letter codes. The methods keep no state, so they can be called in any order.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class WPFHelperfun
{
    /// <summary>
    /// Private so the class cannot be instantiated; every member is reached through static calls.
    /// </summary>
    private WPFHelperfun()
    {
    }

    internal static double ToPixels(double value)
    {
        return UnitConverter.PointsToInches(value * 96.0);
    }

    internal static string ColorToString(Color value)
    {
        string sc = "";
        // ToArgb packs alpha, red, green and blue into one signed int, so any color with alpha
        // above 127 comes out negative.
        return sc + ValueFormatter.FormatIntPattern19(value.ToArgb());
    }

    internal static string PointToString(PointF value)
    {
        // Both coordinates use the same float pattern and are joined by a comma with no space.
        return String.Format("{0},{1}", ValueFormatter.FormatFloatPattern2(value.X), ValueFormatter.FormatFloatPattern2(value.Y));
    }

    internal static string SingleToString(float value)
    {
        return ValueFormatter.FormatFloatPattern2(value);
    }

    /// <summary>
    /// get the string format of gdiplus enum LineJoin
    /// </summary>
    /// <param name="value">enum LineJoin</param>
    /// <returns>string format of gdiplus enum LineJoin</returns>
    internal static string LineJoinToName(LineJoin value)
    {
        string str = "";
        // Miter and MiterClipped share M. Any other value yields an empty string, unlike the "0"
        // the other converters return.
        switch (value)
        {
            case LineJoin.Miter:
            case LineJoin.MiterClipped:
                str = "M";
                break;
            case LineJoin.Round:
                str = "R";
                break;
            case LineJoin.Bevel:
                str = "B";
                break;
            default:
                break;
        }
        return str;
    }
    /// <summary>
    /// get the string format of gdiplus enum LineCap
    /// </summary>
    /// <param name="value">enum LineCap</param>
    /// <returns>string format of gdiplus enum LineCap</returns>
    internal static string LineCapToName(LineCap value)
    {
        string result;

        // Anchor caps fold into their base shape: SquareAnchor becomes S, RoundAnchor becomes R,
        // and the remaining anchor, mask and custom values become N like Flat. "0" is only for
        // values outside the named members.
        switch (value)
        {
            case LineCap.Flat:
            case LineCap.NoAnchor:
            case LineCap.DiamondAnchor:
            case LineCap.ArrowAnchor:
            case LineCap.AnchorMask:
            case LineCap.Custom:
                result = "N";
                break;
            case LineCap.Square:
            case LineCap.SquareAnchor:
                result = "S";
                break;
            case LineCap.Round:
            case LineCap.RoundAnchor:
                result = "R";
                break;
            case LineCap.Triangle:
                result = "T";
                break;

            default:
                result = "0";
                break;
        }

        return result;
    }

    internal static string DashCapToName(DashCap value)
    {
        string result;

        // Only the three named dash caps get letters; anything else becomes "0".
        switch (value)
        {
            case DashCap.Flat: result = "N"; break;
            case DashCap.Round: result = "R"; break;
            case DashCap.Triangle: result = "T"; break;
            default: result = "0"; break;
        }

        return result;
    }

    internal static string WrapModeToName(WrapMode value)
    {
        string result;

        // TileFlipXY is the one two-letter code, combining the X and Y flip letters.
        switch (value)
        {
            case WrapMode.Tile: result = "T"; break;
            case WrapMode.TileFlipX: result = "X"; break;
            case WrapMode.TileFlipY: result = "Y"; break;
            case WrapMode.TileFlipXY: result = "XY"; break;
            case WrapMode.Clamp: result = "C"; break;

            default:
                result = "0";
                break;
        }

        return result;
    }
}
