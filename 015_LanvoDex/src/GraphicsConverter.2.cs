/// <summary>
/// Stateless static conversions that turn font styles, matrices and colors into the drawing-side
/// types; no method depends on another or on shared state.
/// </summary>
internal class GraphicsConverter
{
    public static System.Drawing.FontStyle ToGdiFontStyle(LanvoDex.General.Paper.Font.Common.FontStyle style)
    {
        System.Drawing.FontStyle result = System.Drawing.FontStyle.Regular;
        // Only the Bold and Italic flags carry over and any other bits are dropped, so Bold|Italic
        // maps to GDI Bold|Italic and a style with neither stays Regular.
        if ((style & LanvoDex.General.Paper.Font.Common.FontStyle.Bold) != 0)
        {
            result |= System.Drawing.FontStyle.Bold;
        }
        if ((style & LanvoDex.General.Paper.Font.Common.FontStyle.Italic) != 0)
        {
            result |= System.Drawing.FontStyle.Italic;
        }
        return result;
    }

    public static TransformMatrix2 ToFontDescriptor(PdfMatrix matrix)
    {
        // Components are copied in the order M11, M12, M21, M22, Dx, Dy.
        TransformMatrix2 result = new TransformMatrix2(matrix.M11(), matrix.M12(), matrix.M21(), matrix.M22(), matrix.Dx(), matrix.Dy());
        return result;
    }

    public static Color2 ToColor(ColorBase color, double alpha)
    {
        ColorValue2 value = color as ColorValue2;
        if (value != null)
        {
            // Alpha is expected in 0..1 and is truncated, not rounded, when scaled, so 0.5 becomes
            // 127; the channel values are only cast to int.
            return new Color2((int)(alpha * 255.00), (int)value.Red, (int)value.Green, (int)value.Blue);
        }
        // Any color that is not a ColorValue2 falls back to the three-argument Color2(0, 0, 0),
        // and the alpha argument is ignored.
        return new Color2(0, 0, 0);
    }
}
