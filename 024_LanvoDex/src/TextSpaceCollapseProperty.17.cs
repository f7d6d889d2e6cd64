/*
 * Wraps the text-space-collapse setting as an enum-typed property, built either from parsed CSS
 * tokens or directly from a value. CreateEmpty gives the base a blank instance of this exact type.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class TextSpaceCollapseProperty : EnumPropertyBase<TextSpaceCollapse>
{
  internal TextSpaceCollapseProperty(CssToken token, IList<CssToken> values)
    : base(PropertyType.TextSpaceCollapse, token, values)
  {
  }

  internal TextSpaceCollapseProperty(TextSpaceCollapse value)
    : base(PropertyType.TextSpaceCollapse, value)
  {
  }

  private TextSpaceCollapseProperty()
  {
  }

  protected override PropertyBase<TypedValue<TextSpaceCollapse>> CreateEmpty()
  {
    return new TextSpaceCollapseProperty();
  }

  [SpecialName]
  public static TextSpaceCollapseProperty Collapse()
  {
    return new TextSpaceCollapseProperty(LanvoDex.General.Paper.Css.Model.TextSpaceCollapse.Collapse);
  }
}
