/// <summary>
/// Converts the color to HSL, adds the filter parameter to its hue, converts back, and keeps the
/// original alpha.
/// </summary>
internal class HueShiftFilter : ColorFilter
{
  public override ColorValue Apply(ColorValue color)
  {
    HslColor hsl = new HslColor(color);
    hsl.SetHue(hsl.GetHue() + this.Parameter.Value);
    return new ColorValue(color.Alpha, hsl.ToColor());
  }

  protected override ColorFilter CreateInstance()
  {
    return new HueShiftFilter();
  }

  public HueShiftFilter()
  {
  }
}
