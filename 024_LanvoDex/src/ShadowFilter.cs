/// <summary>
/// Builds an Accumulator from each color, adds the settings amount to it, and returns its result
/// with the original alpha.
/// </summary>
internal class ShadowFilter : ColorFilter
{
  public override ArgbColor Apply(ArgbColor color)
  {
    Accumulator accumulator = new Accumulator(color);
    accumulator.Add(this.GetSettings().GetAmount());
    return new ArgbColor(color.GetAlpha(), accumulator.GetResult());
  }

  protected override ColorFilter CreateInstance()
  {
    return (ColorFilter) new ShadowFilter();
  }
}
