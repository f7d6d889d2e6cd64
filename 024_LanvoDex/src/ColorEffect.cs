/// <summary>
/// Adds the parameter value times 255 to a color's blue channel, leaving red, green and alpha
/// unchanged.
/// </summary>
internal class ColorEffect : ColorEffect2
{
  public override Color Apply(Color color)
  {
    // A parameter of 0 adds nothing to blue.
    return new Color(color.GetRed(), color.GetGreen(), color.GetBlue() + MathUtil.Round(255d * this.GetParameter().GetValue()), color.GetAlpha());
  }

  protected override ColorEffect2 CreateInstance()
  {
    return new ColorEffect();
  }
}
