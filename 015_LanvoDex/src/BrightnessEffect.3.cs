/// <summary>
/// Adds 255 times the filtration Degree, passed through ColorMath.ToByte, to the color's A value;
/// Clone returns a fresh instance.
/// </summary>
internal class BrightnessEffect : ColorFilter
{

    public override PdfRGBColor Apply(PdfRGBColor color)
    {
        return new PdfRGBColor(color.A + ColorMath.ToByte(255.0 * filtration.Degree), color);
    }

    protected override ColorFilter Clone()
    {
        return new BrightnessEffect();
    }

    public BrightnessEffect()
    {
    }
}
