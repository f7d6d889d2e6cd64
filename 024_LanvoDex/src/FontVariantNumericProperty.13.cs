/*
 * Declares a CSS property holding a FontVariantNumeric enum value, tagged
 * PropertyType.FontVariantNumeric and built on EnumPropertyBase. One constructor passes tokens to
 * the base and another wraps a known value. CreateEmpty hands the base a blank instance, and
 * CreateInitial builds a new instance set to Normal on each call.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantNumericProperty : EnumPropertyBase<FontVariantNumeric>
{
    #region Constructors

    internal FontVariantNumericProperty(CssToken token, IList<CssToken> values) :
        base(PropertyType.FontVariantNumeric, token, values)
    {
    }

    internal FontVariantNumericProperty(FontVariantNumeric value) :
        base(PropertyType.FontVariantNumeric, value)
    {
    }

    private FontVariantNumericProperty() { }

    protected override PropertyBase<EnumValue<FontVariantNumeric>> CreateEmpty()
    {
        return new FontVariantNumericProperty();
    }
    #endregion

    #region Static Methods

    public static FontVariantNumericProperty CreateInitial()
    {
        return new FontVariantNumericProperty(FontVariantNumeric.Normal);
    }
    #endregion
}
