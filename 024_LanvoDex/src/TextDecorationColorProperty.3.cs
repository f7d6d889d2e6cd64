/*
 * Text decoration colour declaration over a colour value, built either from parsed terms or from a
 * fixed colour.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

internal class TextDecorationColorProperty : PropertyBase<ColorValue>
{
  internal TextDecorationColorProperty(CssTerm expression, IList<CssTerm> exprList)
    : base(PropertyType.TextDecorationColor, expression, exprList)
  {
  }

  private TextDecorationColorProperty()
  {
  }

  /// <summary>
  /// Wraps the colour in a ColorValue paired with the term from CssTerm.ykm(), since no parsed term
  /// exists for a built-in value.
  /// </summary>
  private TextDecorationColorProperty(Color color)
    : base(PropertyType.TextDecorationColor, new ColorValue(CssTerm.ykm(), color))
  {
  }

  protected override PropertyBase<ColorValue> CreateEmpty()
  {
    return new TextDecorationColorProperty();
  }

  /// <summary>
  /// Black default, used by BackgroundProperty.GetDefaultValues.
  /// </summary>
  public static TextDecorationColorProperty CreateBlack()
  {
    return new TextDecorationColorProperty(Color.Black);
  }
}
