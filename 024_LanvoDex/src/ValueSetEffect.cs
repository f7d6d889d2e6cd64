/// <summary>
/// Replaces the color's HSL lightness with Amount, ignoring its old lightness, and keeps the
/// original alpha.
/// </summary>
class ValueSetEffect : TransformBase
{
  public override ArgbColor Apply(ArgbColor color)
  {
    HslColor hsl = new HslColor(color);
    hsl.SetLightness(this.Amount().Value());
    return new ArgbColor(color.A(), hsl.ToColor());
  }

  protected override TransformBase Clone()
  {
    return new ValueSetEffect();
  }
}
