/// <summary>
/// Static helpers that translate font-library styles, affine matrices and paints into the
/// drawing-side types used by rendering.
/// </summary>
internal class StyleConverter
{
    public static System.Drawing.FontStyle ConvertFontStyle(LanvoDex.General.Paper.Font.Common.FontStyle A_0)
    {
        System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
        // Each flag is tested separately, so Bold plus Italic yields both; any other bits in the
        // input are dropped.
        if ((A_0 & LanvoDex.General.Paper.Font.Common.FontStyle.Italic) != 0)
        {
            style |= System.Drawing.FontStyle.Italic;
        }
        if ((A_0 & LanvoDex.General.Paper.Font.Common.FontStyle.Bold) != 0)
        {
            style |= System.Drawing.FontStyle.Bold;
        }
        return style;
    }

    public static TransformMatrix CreateFontInfo(AffineMatrix A_0)
    {
        return new TransformMatrix(A_0.M11, A_0.M12, A_0.M21, A_0.M22, A_0.OffsetX, A_0.OffsetY);
    }

    public static AlignmentMode ConvertColor(Paint A_0, double A_1)
    {
        SolidPaint solidPaint = A_0 as SolidPaint;
        if (solidPaint != null)
        {
            // A_1 is scaled by 255 and truncated, so 0.5 becomes 127.
            return new AlignmentMode((int)(A_1 * 255.0), (int)solidPaint.R, (int)solidPaint.G, (int)solidPaint.B);
        }
        return new AlignmentMode(0, 0, 0);
    }
}
