/*
 * TextSpaceCollapse declaration backed by an enum value, built from parsed terms or directly from
 * a TextSpaceCollapse member.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextSpaceCollapseProperty : 
  EnumPropertyBase<TextSpaceCollapse>
{
  internal TextSpaceCollapseProperty(CssTerm expression, IList<CssTerm> exprList)
    : base(PropertyType.TextSpaceCollapse, expression, exprList)
  {
  }

  internal TextSpaceCollapseProperty(TextSpaceCollapse value)
    : base(PropertyType.TextSpaceCollapse, value)
  {
  }

  private TextSpaceCollapseProperty()
  {
  }

  /// <summary>
  /// The private constructor lets the base class create blank instances.
  /// </summary>
  protected override PropertyBase<PropertyValue2<TextSpaceCollapse>> CreateEmpty()
  {
    return new TextSpaceCollapseProperty();
  }

  /// <summary>
  /// Default value is Collapse.
  /// </summary>
  public static TextSpaceCollapseProperty CreateCollapse()
  {
    return new TextSpaceCollapseProperty(TextSpaceCollapse.Collapse);
  }
}
