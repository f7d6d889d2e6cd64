/*
 * Declares a CSS property whose value is a FontVariantCaps enum, tagged
 * PropertyType.FontVariantCaps and built on EnumPropertyBase. One constructor passes tokens to the
 * base, another wraps a known value, and CreateEmpty gives the base a blank instance;
 * CreateInitial returns a new instance set to Normal.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantCapsProperty : EnumPropertyBase<FontVariantCaps>
{
    #region Constructors

    internal FontVariantCapsProperty(CssToken token, IList<CssToken> values) :
        base(PropertyType.FontVariantCaps, token, values)
    {
    }

    internal FontVariantCapsProperty(FontVariantCaps value) :
        base(PropertyType.FontVariantCaps, value)
    {
    }

    private FontVariantCapsProperty() { }

    protected override PropertyBase<EnumValue<FontVariantCaps>> CreateEmpty()
    {
        return new FontVariantCapsProperty();
    }
    #endregion

    #region Static Methods

    public static FontVariantCapsProperty CreateInitial()
    {
        return new FontVariantCapsProperty(FontVariantCaps.Normal);
    }
    #endregion
}
