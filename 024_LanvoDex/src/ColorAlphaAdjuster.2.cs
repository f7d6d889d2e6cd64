/// <summary>
/// Adds the amount, scaled by 255 and rounded, to the colour's alpha and keeps red, green and blue
/// unchanged.
/// </summary>
internal class ColorAlphaAdjuster : ColorFilter2 {
  public override ColorValue Apply(ColorValue color) {
    return new ColorValue(color.GetRed(), color.GetGreen(), color.GetBlue(),
      color.GetAlpha() + MathUtil.Round((double) byte.MaxValue * GetAmount().ToDouble()));
  }

  protected override ColorFilter2 CreateInstance() {
    return new ColorAlphaAdjuster();
  }
}
