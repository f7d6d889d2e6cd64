/// <summary>
/// Scales a color's alpha by the filter parameter, clamps the product, and builds a new ColorValue
/// from it and the original color.
/// </summary>
internal class AlphaScaleFilter : ColorFilter
{
  public override ColorValue Apply(ColorValue color)
  {
    return new ColorValue(ColorMath.Clamp(color.Alpha * this.Parameter.Value), color);
  }

  protected override ColorFilter CreateInstance()
  {
    return new AlphaScaleFilter();
  }

  public AlphaScaleFilter()
  {
  }
}
