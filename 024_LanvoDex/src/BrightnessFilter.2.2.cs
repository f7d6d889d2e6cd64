/// <summary>
/// Brightens or darkens a color by scaling each channel.
/// </summary>
internal class BrightnessFilter : ColorFilter
{
  public BrightnessFilter()
  {
  }

  /// <summary>
  /// constructor gets the filter input
  /// </summary>
  public BrightnessFilter(ColorInput input)
  {
    ᜀ(input);
  }

  /// <summary>
  /// the effect calculation
  /// </summary>
  public override spr⃐ Transform(spr⃐ color)
  {
    spr⃐ source = color;
    int red = AdjustComponent(source.ᜃ());
    int green = AdjustComponent(source.ᜆ());
    int blue = AdjustComponent(source.ᜄ());
    return new spr⃐(source.ᜁ(), red, green, blue);
  }

  /// <summary>
  /// Scales a channel by the filter factor, clamped to the range 0 to 1 before converting back.
  /// </summary>
  private int AdjustComponent(int component)
  {
    double scaled = sprᬼ.ᜀ(component) * ᜂ().ᜀ();
    return sprᬼ.ᜀ(sprỨ.ᜁ(scaled, 0.0, 1.0));
  }

  protected override ColorFilter Clone() => new BrightnessFilter();
}
