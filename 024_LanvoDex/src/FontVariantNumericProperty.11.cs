/*
 * Wraps the FontVariantNumeric enum as a CSS property, built either from parsed component values
 * or directly from an enum value.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

class FontVariantNumericProperty : EnumProperty<FontVariantNumeric>
{
    #region Instances

    /// <summary>
    /// The property for the "normal" value.
    /// </summary>
    public static new FontVariantNumericProperty Normal => new FontVariantNumericProperty(FontVariantNumeric.Normal);

    #endregion

    #region ctor

    /// <summary>
    /// Builds the property from a parsed base value and its child values, tagged as
    /// FontVariantNumeric.
    /// </summary>
    internal FontVariantNumericProperty(ComponentValue2 baseValue, IList<ComponentValue2> children)
        : base(PropertyType.FontVariantNumeric, baseValue, children) { }

    internal FontVariantNumericProperty(FontVariantNumeric variantType)
        : base(PropertyType.FontVariantNumeric, variantType) { }

    private FontVariantNumericProperty() { }

    #endregion

    #region Overrides

    /// <summary>
    /// Returns a fresh instance from the private empty constructor; this method copies no value
    /// into it.
    /// </summary>
    protected override CssProperty<CssValue2<FontVariantNumeric>> Clone()
    {
        return new FontVariantNumericProperty();
    }

    #endregion
}
