/// <summary>
/// Shifts a color's blue channel by Amount scaled to 255, so 0.2 adds 51, leaving alpha, red and
/// green unchanged.
/// </summary>
class BlueOffsetEffect : TransformBase
{
  public override ArgbColor Apply(ArgbColor color)
  {
    return new ArgbColor(color.A(), color.R(), color.G(), color.B() + NumberHelper.Round(255.0 * Amount().Value()));
  }

  protected override TransformBase Clone()
  {
    return new BlueOffsetEffect();
  }
}
