/// <summary>
/// Returns each color with its alpha, red and green kept and its blue component replaced by 255
/// times the settings amount.
/// </summary>
internal class BlueChannelFilter : ColorFilter
{
  public override ArgbColor Apply(ArgbColor color)
  {
    return new ArgbColor(color.GetAlpha(), color.GetRed(), color.GetGreen(), ColorConverter.ToComponent(255.0 * this.GetSettings().GetAmount()));
  }

  protected override ColorFilter CreateInstance()
  {
    return (ColorFilter) new BlueChannelFilter();
  }
}
