/// <summary>
/// Multiplies alpha by the parameter's value through MathUtil.ClampToByte, keeping red, green and
/// blue unchanged; copies are new instances.
/// </summary>
internal class ScaleTransform3 : ColorFilter2
{
  public override RgbaColor Scale(RgbaColor color)
  {
    return new RgbaColor(color.GetRed(), color.GetGreen(), color.GetBlue(), MathUtil.ClampToByte(color.GetAlpha() * this.GetParameter().GetValue()));
  }

  protected override ColorFilter2 CreateCopy()
  {
    return new ScaleTransform3();
  }
}
