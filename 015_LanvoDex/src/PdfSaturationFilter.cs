/// <summary>
/// Multiplies each color's HSL saturation by the filtration Degree, keeping hue, lightness and
/// alpha, so Degree 0.5 halves it; Clone returns a fresh instance.
/// </summary>
internal class PdfSaturationFilter : ColorFilter
{
    public override PdfRGBColor Apply(PdfRGBColor color)
    {
        HslColor hsl = new HslColor(color);
        hsl.Saturation = hsl.Saturation * filtration.Degree;
        return new PdfRGBColor(color.A, hsl.RgbColor);
    }

    protected override ColorFilter Clone()
    {
        return new PdfSaturationFilter();
    }

    public PdfSaturationFilter()
    {
        
    }

}
