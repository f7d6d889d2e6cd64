/*
 * Wraps the overflow-wrap setting as an enum-typed property, built either from parsed CSS tokens
 * or directly from a value. CreateEmpty hands the base a blank instance of this exact type.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class OverflowWrapProperty : EnumPropertyBase<OverflowWrap>
{
  internal OverflowWrapProperty(CssToken token, IList<CssToken> values)
    : base(PropertyType.OverflowWrap, token, values)
  {
  }

  internal OverflowWrapProperty(OverflowWrap value)
    : base(PropertyType.OverflowWrap, value)
  {
  }

  private OverflowWrapProperty()
  {
  }

  protected override PropertyBase<TypedValue<OverflowWrap>> CreateEmpty()
  {
    return new OverflowWrapProperty();
  }

  [SpecialName]
  public static OverflowWrapProperty Normal()
  {
    return new OverflowWrapProperty(LanvoDex.General.Paper.Css.Model.OverflowWrap.Normal);
  }
}
