/*
 * RubyPosition declaration backed by an enum value, built from parsed terms or directly from a
 * RubyPosition member.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class RubyPositionProperty : 
  EnumPropertyBase<RubyPosition>
{
  internal RubyPositionProperty(CssTerm expression, IList<CssTerm> exprList)
    : base(PropertyType.RubyPosition, expression, exprList)
  {
  }

  internal RubyPositionProperty(RubyPosition value)
    : base(PropertyType.RubyPosition, value)
  {
  }

  private RubyPositionProperty()
  {
  }

  /// <summary>
  /// The private constructor lets the base class create blank instances.
  /// </summary>
  protected override PropertyBase<PropertyValue2<RubyPosition>> CreateEmpty()
  {
    return new RubyPositionProperty();
  }

  /// <summary>
  /// Default value is Before.
  /// </summary>
  public static RubyPositionProperty CreateBefore()
  {
    return new RubyPositionProperty(RubyPosition.Before);
  }
}
