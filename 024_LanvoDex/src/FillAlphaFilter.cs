/// <summary>
/// Returns each color with its alpha, green and blue kept and its red component replaced by 255
/// times the settings amount.
/// </summary>
internal class FillAlphaFilter : ColorFilter
{
  public override ArgbColor Apply(ArgbColor color)
  {
    return new ArgbColor(color.GetAlpha(), ColorConverter.ToComponent(255.0 * this.GetSettings().GetAmount()), color.GetGreen(), color.GetBlue());
  }

  protected override ColorFilter CreateInstance()
  {
    return (ColorFilter) new FillAlphaFilter();
  }
}
