/// <summary>
/// Holds the TextDecorationColor property as a ColorValue, either parsed from terms or built from a
/// System.Drawing.Color by the private constructor. That constructor pairs the color with the term
/// from CssTerm.wis().
/// </summary>
internal class TextDecorationColorValue : CssValue<ColorValue>
{
  internal TextDecorationColorValue(CssTerm term, System.Collections.Generic.IList<CssTerm> values)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationColor, term, values)
  {
  }

  private TextDecorationColorValue()
  {
  }

  private TextDecorationColorValue(System.Drawing.Color color)
    : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationColor, new ColorValue(CssTerm.wis(), color))
  {
  }

  protected override CssValue<ColorValue> __n5feceb66ffc86f38d952786c()
  {
    return new TextDecorationColorValue();
  }

  /// <summary>
  /// The default decoration color is Black, passed through the private color constructor.
  /// </summary>
  public static TextDecorationColorValue CreateDefault()
  {
    return new TextDecorationColorValue(System.Drawing.Color.Black);
  }
}
