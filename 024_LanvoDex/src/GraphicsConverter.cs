/*
 * Static helpers that convert library font styles, matrices and colors into the drawing types used
 * for rendering.
 */
using System.Drawing;

internal class GraphicsConverter
{
    public static FontStyle ToFontStyle(LanvoDex.General.Paper.Font.Common.FontStyle style)
    {
        FontStyle fontStyle = FontStyle.Regular;
        // Only Bold and Italic are checked and carried over onto Regular, and no other input flag
        // affects the result.
        if ((style & LanvoDex.General.Paper.Font.Common.FontStyle.Bold) != 0)
        {
            fontStyle |= FontStyle.Bold;
        }
        if ((style & LanvoDex.General.Paper.Font.Common.FontStyle.Italic) != 0)
        {
            fontStyle |= FontStyle.Italic;
        }
        return fontStyle;
    }

    public static TransformMatrix2 ToLayoutParameters(IMatrix matrix)
    {
        return new TransformMatrix2(matrix.ScaleX(), matrix.ScaleY(), matrix.ShearX(), matrix.ShearY(), matrix.OffsetX(), matrix.OffsetY());
    }

    public static ArgbColor ToArgbColor(ILevelState state, double alpha)
    {
        ColorValue4 color = state as ColorValue4;
        if (color != null)
        {
            // Alpha is scaled from the 0–1 range to 0–255 and truncated, so 0.5 gives 127, and the
            // three channels are truncated too. Anything that is not a ColorValue4 yields
            // ArgbColor(0, 0, 0).
            return new ArgbColor((int)(alpha * 255.0), (int)color.knc(), (int)color.knd(), (int)color.kne());
        }
        return new ArgbColor(0, 0, 0);
    }
}
