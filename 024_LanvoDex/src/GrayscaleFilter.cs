/// <summary>
/// Turns a color gray by weighting red, green and blue by 0.299, 0.587 and 0.114 and truncating to
/// int, so pure red 255 gives 76.
/// </summary>
internal class GrayscaleFilter : ColorFilterBase
{
    public override ColorValue2 ToGrayscale(ColorValue2 color)
    {
        double luminance = 0.299 * (double)color.Red() + 0.587 * (double)color.Green() + 0.114 * (double)color.Blue();
        return new ColorValue2(color.ColorSpace(), (int)luminance, (int)luminance, (int)luminance);
    }
    public override IFilter Clone()
    {
        return new GrayscaleFilter();
    }
}
