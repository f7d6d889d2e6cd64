/*
 * Turns System.Drawing values into text. Colors, points and floats go through FormatHelper, and
 * the double overload scales by 96 and returns the UnitConverter.aiso result. Each enum overload
 * chooses a case and returns PdfNamedAction.b with an empty first argument and the integer key set
 * at its top. The compiler selects the overload from the argument's static type.
 */
using LanvoDex.Actions;
using Color = System.Drawing.Color;

internal class MarkupValueFormatter
{
    /// <summary>
    /// Nothing outside the class can create an instance, and every member is static.
    /// </summary>
    private MarkupValueFormatter()
    {
    }

    /// <summary>
    /// A float, int or long argument binds to the float overload instead, because float converts
    /// implicitly to double but not back. Only double-typed values reach this scaling.
    /// </summary>
    internal static double FormatValue(double value)
    {
        return UnitConverter.aiso(value * 96.0);
    }

    internal static string FormatValue(Color value)
    {
        // The result is the prefix from key 18 followed by the formatted packed color. ToArgb puts
        // alpha in the top byte, so opaque red packs to 0xFFFF0000, which is -65536 as an int.
        int key = 18;
        return PdfNamedAction.b("", key) + FormatHelper.apcs(value.ToArgb());
    }

    internal static string FormatValue(System.Drawing.PointF value)
    {
        int key = 6;
        // The string from key 6 serves as a composite format. X fills placeholder 0 and Y fills
        // placeholder 1, each formatted like the float overload.
        return string.Format(PdfNamedAction.b("", key), (object)FormatHelper.apcp(value.X), (object)FormatHelper.apcp(value.Y));
    }

    internal static string FormatValue(float value)
    {
        return FormatHelper.apcp(value);
    }

    internal static string FormatValue(System.Drawing.Drawing2D.LineJoin value)
    {
        int key = 0;
        string text = "";
        // Miter and MiterClipped share one branch. The default branch takes values outside the
        // named members, such as an integer cast to the enum.
        switch (value)
        {
            case System.Drawing.Drawing2D.LineJoin.Miter:
            case System.Drawing.Drawing2D.LineJoin.MiterClipped:
                text = PdfNamedAction.b("", key);
                break;
            case System.Drawing.Drawing2D.LineJoin.Bevel:
                text = PdfNamedAction.b("", key);
                break;
            case System.Drawing.Drawing2D.LineJoin.Round:
                text = PdfNamedAction.b("", key);
                break;
            default:
                text = PdfNamedAction.b("", key);
                break;
        }
        return text;
    }

    internal static string FormatValue(System.Drawing.Drawing2D.LineCap value)
    {
        int key = 11;
        string text = "";
        // Flat, the anchor caps and Custom share the first branch, while Square and Round each
        // pair with their anchor form.
        switch (value)
        {
            case System.Drawing.Drawing2D.LineCap.Flat:
            case System.Drawing.Drawing2D.LineCap.NoAnchor:
            case System.Drawing.Drawing2D.LineCap.DiamondAnchor:
            case System.Drawing.Drawing2D.LineCap.ArrowAnchor:
            case System.Drawing.Drawing2D.LineCap.AnchorMask:
            case System.Drawing.Drawing2D.LineCap.Custom:
                text = PdfNamedAction.b("", key);
                break;
            case System.Drawing.Drawing2D.LineCap.Square:
            case System.Drawing.Drawing2D.LineCap.SquareAnchor:
                text = PdfNamedAction.b("", key);
                break;
            case System.Drawing.Drawing2D.LineCap.Triangle:
                text = PdfNamedAction.b("", key);
                break;
            case System.Drawing.Drawing2D.LineCap.Round:
            case System.Drawing.Drawing2D.LineCap.RoundAnchor:
                text = PdfNamedAction.b("", key);
                break;
            default:
                text = PdfNamedAction.b("", key);
                break;
        }
        return text;
    }

    internal static string FormatValue(System.Drawing.Drawing2D.DashCap value)
    {
        int key = 18;
        string text = "";
        // Every branch reads key 18, the key the Color overload uses for its prefix.
        switch (value)
        {
            case System.Drawing.Drawing2D.DashCap.Triangle:
                text = PdfNamedAction.b("", key);
                break;
            case System.Drawing.Drawing2D.DashCap.Round:
                text = PdfNamedAction.b("", key);
                break;
            case System.Drawing.Drawing2D.DashCap.Flat:
                text = PdfNamedAction.b("", key);
                break;
            default:
                text = PdfNamedAction.b("", key);
                break;
        }
        return text;
    }

    internal static string FormatValue(System.Drawing.Drawing2D.WrapMode value)
    {
        int key = 10;
        string text = "";
        // Each of the five named wrap modes has its own branch using key 10, and default takes any
        // other value.
        switch (value)
        {
            case System.Drawing.Drawing2D.WrapMode.TileFlipY:
                text = PdfNamedAction.b("", key);
                break;
            case System.Drawing.Drawing2D.WrapMode.TileFlipX:
                text = PdfNamedAction.b("", key);
                break;
            case System.Drawing.Drawing2D.WrapMode.Clamp:
                text = PdfNamedAction.b("", key);
                break;
            case System.Drawing.Drawing2D.WrapMode.Tile:
                text = PdfNamedAction.b("", key);
                break;
            case System.Drawing.Drawing2D.WrapMode.TileFlipXY:
                text = PdfNamedAction.b("", key);
                break;
            default:
                text = PdfNamedAction.b("", key);
                break;
        }
        return text;
    }
}
