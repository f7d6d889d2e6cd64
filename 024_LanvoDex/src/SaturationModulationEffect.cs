/// <summary>
/// Multiplies the color's HSL saturation by Amount, so 0.5 halves it, then rebuilds ARGB with the
/// original alpha.
/// </summary>
class SaturationModulationEffect : TransformBase
{
  public override ArgbColor Apply(ArgbColor color)
  {
    HslColor hsl = new HslColor(color);
    hsl.SetSaturation(hsl.Saturation() * this.Amount().Value());
    return new ArgbColor(color.A(), hsl.ToColor());
  }

  protected override TransformBase Clone()
  {
    return new SaturationModulationEffect();
  }
}
