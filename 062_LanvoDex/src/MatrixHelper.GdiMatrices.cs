using GdiMatrix = System.Drawing.Drawing2D.Matrix;

/// <summary>
/// The GDI+ matrix forms of the helper's WPF matrix products (MultiplyMatrices, ConcatenateMatrices),
/// under the names the GDI page renderers (024 GraphicsRenderer, PageRenderer; 062 PageContentRenderer)
/// call when they concatenate a content-stream matrix onto Graphics.Transform, and the colour product
/// the CIE colour spaces call for XYZ to RGB.
/// </summary>
internal partial class MatrixHelper
{
    // first x second (first applied first), as MultiplyMatrices.
    internal static GdiMatrix Multiply(GdiMatrix first, GdiMatrix second)
    {
        float[] a = first.Elements;
        float[] b = second.Elements;
        return new GdiMatrix(
            a[0] * b[0] + a[1] * b[2],
            a[0] * b[1] + a[1] * b[3],
            a[2] * b[0] + a[3] * b[2],
            a[2] * b[1] + a[3] * b[3],
            a[4] * b[0] + a[5] * b[2] + b[4],
            a[4] * b[1] + a[5] * b[3] + b[5]);
    }

    internal static GdiMatrix ConcatenateMatrix(GdiMatrix first, GdiMatrix second)
    {
        return Multiply(first, second);
    }

    // As ConcatenateMatrices: the product with the first matrix's off-diagonal terms negated (the
    // callers negate them before, to flip a PDF cm matrix into the y-down device space).
    internal static GdiMatrix MultiplyReversed(GdiMatrix first, GdiMatrix second)
    {
        float[] a = first.Elements;
        float[] b = second.Elements;
        float da = a[1] == 0f ? a[1] : -a[1];
        float db = a[2] == 0f ? a[2] : -a[2];
        return new GdiMatrix(
            a[0] * b[0] + da * b[2],
            a[0] * b[1] + da * b[3],
            db * b[0] + a[3] * b[2],
            db * b[1] + a[3] * b[3],
            a[4] * b[0] + a[5] * b[2] + b[4],
            a[4] * b[1] + a[5] * b[3] + b[5]);
    }

    // CIE XYZ to RGB for the CalGray/Lab colour spaces.
    internal static float[] Multiply(float[] xyz)
    {
        return XyzToRgb(xyz);
    }

    // An image drawn at the fill colour's alpha (ContentHelper: images under a fill opacity below 1): the
    // pixels' alpha scaled by the given factor, into a new 32-bit ARGB bitmap.
    internal static System.Drawing.Image ApplyAlpha(System.Drawing.Bitmap image, float alpha)
    {
        System.Drawing.Bitmap result = new System.Drawing.Bitmap(image.Width, image.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
        result.SetResolution(image.HorizontalResolution, image.VerticalResolution);
        using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(result))
        using (System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes())
        {
            System.Drawing.Imaging.ColorMatrix matrix = new System.Drawing.Imaging.ColorMatrix();
            matrix.Matrix33 = alpha;
            attributes.SetColorMatrix(matrix);
            graphics.DrawImage(image, new System.Drawing.Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel, attributes);
        }
        return result;
    }

    // The entry of a dictionary (or of the first dictionary of an array) under the names the colour spaces,
    // functions (GetEntry) and the CCITT decoder (GetValue) use: ResolveObjectEntry.
    internal static PdfObject GetEntry(PdfObject entry, string key)
    {
        return ResolveObjectEntry(entry, key);
    }

    internal static PdfObject GetValue(PdfObject entry, string key)
    {
        return ResolveObjectEntry(entry, key);
    }

    // The font-name tests of the font resource (TextOperandParser: style suffixes of a font name).
    internal static bool EndsWithText(string value, string suffix)
    {
        return EndsWithOrdinal(value, suffix);
    }

    internal static bool ContainsText(string value, string part)
    {
        return ContainsOrdinal(value, part);
    }

    // The numbers in front of a string in a TJ array, summed into one adjustment (SumNumericTokens).
    internal static string NormalizeNumber(string value)
    {
        return SumNumericTokens(value);
    }
}
