/*
 * Represents the font-variant-numeric CSS property as an enumeration property bound to
 * PropertyType.FontVariantNumeric, built from parsed terms or directly from an enum value.
 */
using System.Collections.Generic;
using System.Drawing.Design;
using System.Resources;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontVariantNumericProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.FontVariantNumeric>
{
internal FontVariantNumericProperty(CssValue term, IList<CssValue> terms)
: base(PropertyType.FontVariantNumeric, term, terms)
{
}

internal FontVariantNumericProperty(LanvoDex.General.Paper.Css.Model.FontVariantNumeric value)
: base(PropertyType.FontVariantNumeric, value)
{
}

private FontVariantNumericProperty()
{
}

/// <summary>
/// Returns a blank instance made with the private parameterless constructor, for base-class code
/// that needs a new empty property.
/// </summary>
protected override CssProperty<CssValue3<LanvoDex.General.Paper.Css.Model.FontVariantNumeric>> CreateEmptyFontVariantNumeric()
{
return new FontVariantNumericProperty();
}

/// <summary>
/// Generate a FontVariantNumericProperty with default value
/// </summary>
public static FontVariantNumericProperty CreateNormalFontVariantNumeric()
{
return new FontVariantNumericProperty(LanvoDex.General.Paper.Css.Model.FontVariantNumeric.Normal);
}
}
