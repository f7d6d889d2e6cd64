/*
 * Height declaration over a size value, built from parsed terms or a ready value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class HeightProperty : PropertyBase<SizeValue>
{
  internal HeightProperty(CssTerm expression, IList<CssTerm> exprList)
    : base(PropertyType.Height, expression, exprList)
  {
  }

  internal HeightProperty(SizeValue value)
    : base(PropertyType.Height, value)
  {
  }

  private HeightProperty()
  {
  }

  protected override PropertyBase<SizeValue> CreateEmpty()
  {
    return new HeightProperty();
  }

  /// <summary>
  /// Default height uses the value from SizeValue.lnf().
  /// </summary>
  public static HeightProperty CreateDefaultHeight()
  {
    return new HeightProperty(SizeValue.lnf());
  }
}
