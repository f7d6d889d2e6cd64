/*
 * JustifyContent declaration backed by an enum value, built from parsed terms or directly from a
 * JustifyContent member.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class JustifyContentProperty : 
  EnumPropertyBase<JustifyContent>
{
  internal JustifyContentProperty(CssTerm expression, IList<CssTerm> exprList)
    : base(PropertyType.JustifyContent, expression, exprList)
  {
  }

  internal JustifyContentProperty(JustifyContent value)
    : base(PropertyType.JustifyContent, value)
  {
  }

  private JustifyContentProperty()
  {
  }

  /// <summary>
  /// The private constructor lets the base class create blank instances.
  /// </summary>
  protected override PropertyBase<PropertyValue2<JustifyContent>> CreateEmpty()
  {
    return new JustifyContentProperty();
  }

  /// <summary>
  /// Default value is FlexStart.
  /// </summary>
  public static JustifyContentProperty CreateFlexStart()
  {
    return new JustifyContentProperty(JustifyContent.FlexStart);
  }
}
