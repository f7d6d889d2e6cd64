/*
 * Models the ruby-align CSS property as an enumeration property bound to PropertyType.RubyAlign,
 * built from parsed terms or from an enum value.
 */
using System.Collections.Generic;
using System.Drawing.Design;
using System.Resources;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class RubyAlignProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.RubyAlign>
{
internal RubyAlignProperty(CssValue term, IList<CssValue> terms)
: base(PropertyType.RubyAlign, term, terms)
{
}

internal RubyAlignProperty(LanvoDex.General.Paper.Css.Model.RubyAlign value)
: base(PropertyType.RubyAlign, value)
{
}

private RubyAlignProperty()
{
}

/// <summary>
/// Returns a blank instance made with the private parameterless constructor, for base-class code
/// that needs an empty property.
/// </summary>
protected override CssProperty<CssValue3<LanvoDex.General.Paper.Css.Model.RubyAlign>> CreateEmptyRubyAlign()
{
return new RubyAlignProperty();
}

/// <summary>
/// Generate a RubyAlignProperty with default value
/// </summary>
public static RubyAlignProperty CreateAutoRubyAlign()
{
return new RubyAlignProperty(LanvoDex.General.Paper.Css.Model.RubyAlign.Auto);
}
}
