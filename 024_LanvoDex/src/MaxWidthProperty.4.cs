/*
 * MaxWidth declaration over a length value, built from parsed terms or a ready value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MaxWidthProperty : PropertyBase<LengthValue>
{
  internal MaxWidthProperty(CssTerm expression, IList<CssTerm> exprList)
    : base(PropertyType.MaxWidth, expression, exprList)
  {
  }

  internal MaxWidthProperty(LengthValue value)
    : base(PropertyType.MaxWidth, value)
  {
  }

  private MaxWidthProperty()
  {
  }

  protected override PropertyBase<LengthValue> CreateEmpty() => new MaxWidthProperty();

  /// <summary>
  /// Default maximum width uses LengthValue.yli().
  /// </summary>
  public static MaxWidthProperty CreateDefaultMaxWidth() => new MaxWidthProperty(LengthValue.yli());
}
