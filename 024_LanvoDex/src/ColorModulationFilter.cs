/// <summary>
/// Scales a component of the color by the factor of the filter's input.
/// </summary>
internal class ColorModulationFilter : ColorFilter
{
  /// <summary>
  /// effect calculation
  /// </summary>
  /// <param name="color"></param>
  /// <returns></returns>
  public override spr⃐ Transform(spr⃐ color)
  {
    sprឿ local = new sprឿ(color);
    local.ᜁ(local.ᜀ() * ᜂ().ᜀ());
    return new spr⃐(color.ᜁ(), local.ᜁ());
  }
  protected override ColorFilter Clone() => new ColorModulationFilter();
}
