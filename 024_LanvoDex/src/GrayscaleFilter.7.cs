/// <summary>
/// Turns each color gray using a weighted sum of red, green and blue, passing alpha through
/// unchanged.
/// </summary>
internal class GrayscaleFilter : PixelFilter
{
    public override PdfRGB ToGrayscale(PdfRGB color)
    {
        double graynum = 0.299 * color.R + 0.587 * color.G + 0.114 * color.B;
        // The int cast truncates rather than rounds, so 127.9 becomes 127.
        return new PdfRGB(color.A, (int)graynum, (int)graynum, (int)graynum);
    }

    public override FilterBase Clone()
    {
        return new GrayscaleFilter();
    }
}
