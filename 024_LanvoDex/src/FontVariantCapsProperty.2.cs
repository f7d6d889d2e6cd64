/*
 * Represents the font-variant-caps CSS property as an enumeration property bound to
 * PropertyType.FontVariantCaps, built from parsed terms or from an enum value.
 */
using System.Collections.Generic;
using System.Drawing.Design;
using System.Resources;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontVariantCapsProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.FontVariantCaps>
{
internal FontVariantCapsProperty(CssValue term, IList<CssValue> terms)
: base(PropertyType.FontVariantCaps, term, terms)
{
}

internal FontVariantCapsProperty(LanvoDex.General.Paper.Css.Model.FontVariantCaps value)
: base(PropertyType.FontVariantCaps, value)
{
}

private FontVariantCapsProperty()
{
}

/// <summary>
/// Returns a blank instance made with the private parameterless constructor, for base-class code
/// that needs a new empty property.
/// </summary>
protected override CssProperty<CssValue3<LanvoDex.General.Paper.Css.Model.FontVariantCaps>> CreateEmptyFontVariantCaps()
{
return new FontVariantCapsProperty();
}

/// <summary>
/// Generate a FontVariantCapsProperty with default value
/// </summary>
public static FontVariantCapsProperty CreateNormalFontVariantCaps()
{
return new FontVariantCapsProperty(LanvoDex.General.Paper.Css.Model.FontVariantCaps.Normal);
}
}
