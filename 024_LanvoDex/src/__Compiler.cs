/// <summary>
/// Per-pixel colour filters, each mapping one ColorValue to another in Apply and building a new
/// instance in Clone. The hue filters convert through HslColor, where hue is a fraction of a turn.
/// The amount filters scale their amount by 255 into one channel.
/// </summary>
internal class HueNormalizeFilter : FilterBase
{
  public override ColorValue Apply(ColorValue A_0)
  {
    HslColor hsl = new HslColor(A_0);
    double hue = hsl.GetHue() + 0.5;
    // Wraps the half-turn back into range, e.g. 0.75 becomes 1.25, then 0.25; exactly 1.0 is kept.
    while (hue > 1.0)
    {
      --hue;
    }
    hsl.SetHue(hue);
    return hsl.ToColor();
  }

  public override FilterFactory Clone()
  {
    return new HueNormalizeFilter();
  }
}

internal partial class HueShiftFilter : FilterBase
{
  public Angle HueShift
  {
    get
    {
      return this.hueShift;
    }
    set
    {
      this.hueShift = value;
    }
  }

  public override ColorValue Apply(ColorValue A_0)
  {
    HslColor hsl = new HslColor(A_0);
    // Dividing by 360 gives GetHue's units, e.g. 90 degrees adds 0.25.
    hsl.SetHue(hsl.GetHue() + this.HueShift.GetDegrees() / 360.0);
    // Pairs the input's alpha with the HSL result.
    return new ColorValue(A_0.GetAlpha(), hsl.ToColor());
  }

  public override FilterFactory Clone()
  {
    return new HueShiftFilter() { HueShift = this.HueShift };
  }

  public HueShiftFilter() => this.hueShift = new Angle();
}




internal class FixedAlphaFilter : AmountFilter
{
  public override ColorValue Apply(ColorValue A_0)
  {
    // Green becomes amount times 255, e.g. 0.2 gives 51.
    return new ColorValue(A_0.GetAlpha(), A_0.GetRed(), MathHelper.Round(255.0 * this.GetAmount().GetValue()), A_0.GetBlue());
  }

  protected override AmountFilter Clone()
  {
    return new FixedAlphaFilter();
  }
}
internal class AlphaBoostFilter : AmountFilter
{
  /// <summary>
  /// Adds amount times 255 to blue.
  /// </summary>
  public override ColorValue Apply(ColorValue A_0) => new ColorValue(A_0.GetAlpha(), A_0.GetRed(), A_0.GetGreen(), A_0.GetBlue() + MathHelper.Round(255.0 * this.GetAmount().GetValue()));

  protected override AmountFilter Clone() => new AlphaBoostFilter();
}
