/// <summary>
/// Adjusts the red, green and blue components of a color by the color space's mix factor, keeps its
/// alpha unchanged, and returns the result as a new PdfColor.
/// </summary>
internal class CMYKToColorConverter : IEnergyConverter
{
    public CMYKToColorConverter()
    {
    }

    public CMYKToColorConverter(ColorSpace colorSpace)
    {
        SetColorSpace(colorSpace);
    }

    public override PdfColor ConvertToColor(PdfColor color)
    {
        int red = Convert(color.GetRed());
        int green = Convert(color.GetGreen());
        int blue = Convert(color.GetBlue());
        return new PdfColor(color.GetAlpha(), red, green, blue);
    }

    private int Convert(int comp)
    {
        double value = MathConversions.Conv_byte2d(comp);
        double factor = GetColorSpace().InMixFactor();
        if (factor > 0.0)
        {
            // A positive factor pulls the value toward 1.0, so factor 0.5 turns 0.2 into 0.6.
            value = value * factor + (1.0 - factor);
        }
        else
        {
            // A zero or negative factor scales the value toward 0, so factor -0.5 turns 0.2 into
            // 0.1.
            value *= 1.0 + factor;
        }
        return MathConversions.Conv_d2byte(value);
    }

    protected override IEnergyConverter CreateConverter()
    {
        return new CMYKToColorConverter();
    }
}
