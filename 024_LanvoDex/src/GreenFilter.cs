/// <summary>
/// Scales each color's green channel by the filter parameter, leaving red, blue and alpha
/// unchanged.
/// </summary>
internal class GreenFilter : ColorFilter
{
    public override RgbColor Apply(RgbColor color)
    {
      // Multiplies the existing green rather than setting it outright.
      return new RgbColor(color.GetRed(), ColorConverter.ToComponent(color.GetGreen() * GetParameter().GetValue()), color.GetBlue(), color.GetAlpha());
    }

    protected override ColorFilter Create()
    {
      return new GreenFilter();
    }
}
