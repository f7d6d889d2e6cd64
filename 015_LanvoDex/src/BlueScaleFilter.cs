/// <summary>
/// Multiplies the blue channel by the filter parameter, clamps the product, and copies alpha, red
/// and green unchanged into a new ColorValue.
/// </summary>
internal class BlueScaleFilter : ColorFilter
{
  public override ColorValue Apply(ColorValue color)
  {
    return new ColorValue(color.Alpha, color.Red, color.Green, ColorMath.Clamp(color.Blue * this.Parameter.Value));
  }

  protected override ColorFilter CreateInstance()
  {
    return new BlueScaleFilter();
  }

  public BlueScaleFilter()
  {
  }
}
