/// <summary>
/// Turns a color gray by weighting its red, green and blue channels into one luminance value,
/// keeping alpha.
/// </summary>
internal class GrayscaleFilter : FilterBase
{
  public override PixelColor ToGrayscale(PixelColor color)
  {
    double luminance = 0.299 * color.GetRed() + 0.587 * color.GetGreen() + 0.114 * color.GetBlue();
    // The int cast truncates, so pure red 255 gives 76.245, stored as 76 in each channel.
    return new PixelColor(color.GetAlpha(), (int)luminance, (int)luminance, (int)luminance);
  }
  public override ImageFilter Clone()
  {
    // No fields are declared here, so a new instance copies this class's state.
    return new GrayscaleFilter();
  }
}
