/// <summary>
/// Adds Amount to the color's HSL lightness, then converts back to ARGB while keeping the original
/// alpha.
/// </summary>
class LightnessOffsetEffect : TransformBase
{
  public override ArgbColor Apply(ArgbColor color)
  {
    HslColor hsl = new HslColor(color);
    hsl.SetLightness(hsl.Lightness() + this.Amount().Value());
    return new ArgbColor(color.A(), hsl.ToColor());
  }

  protected override TransformBase Clone()
  {
    return new LightnessOffsetEffect();
  }
}
