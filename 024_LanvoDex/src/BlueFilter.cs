/// <summary>
/// Replaces each color's blue channel with a value from the filter parameter, keeping other
/// channels.
/// </summary>
internal class BlueFilter : ColorFilter
{
    public override RgbColor Apply(RgbColor color)
    {
      // Input blue is ignored; the parameter is scaled by 255.
      return new RgbColor(color.GetRed(), color.GetGreen(), ColorConverter.ToComponent(255d * GetParameter().GetValue()), color.GetAlpha());
    }

    protected override ColorFilter Create()
    {
      return new BlueFilter();
    }
}
