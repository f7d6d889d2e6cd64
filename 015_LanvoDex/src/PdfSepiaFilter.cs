/// <summary>
/// Turns each color gray with luma weights 0.299, 0.587 and 0.114, truncated to int, keeping alpha;
/// Clone returns a new instance.
/// </summary>
internal class PdfSepiaFilter : ImageFilter
{
    #region Methods
    public override ChainContext Clone()
    {
        return new PdfSepiaFilter();
    }


    public override PdfRGBColor Apply(PdfRGBColor color)
    {
        double y = color.R * 0.299 + color.G * 0.587 + color.B * 0.114;


        return new PdfRGBColor(color.A, (int)y, (int)y, (int)y);
    }

    #endregion

    public PdfSepiaFilter()
    {
    }
}
