/*
 * Represents the CSS font-variant-numeric property under PropertyType.FontVariantNumeric. It is
 * built either from parsed terms or from a ready FontVariantNumeric value, and both constructors
 * pass their input on to CssPropertyBase.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using System.Runtime.CompilerServices;

internal class FontVariantNumericProperty : CssPropertyBase<FontVariantNumeric> {
    /// <summary>
    /// 	Initializes the new instance.
    /// </summary>
    /// <param name="terms">Token list</param>
    internal FontVariantNumericProperty(CssTerm term, IList<CssTerm> terms)
        : base(PropertyType.FontVariantNumeric, term, terms) {
    }

    internal FontVariantNumericProperty(FontVariantNumeric value)
        : base(PropertyType.FontVariantNumeric, value) {
    }

    private FontVariantNumericProperty() {
    }

    /// <summary>
    /// The instance comes from the private parameterless constructor, so the result has this
    /// subclass type.
    /// </summary>
    protected override PropertyBase<CssPropertyValue<FontVariantNumeric>> CreateInstance() {
        return new FontVariantNumericProperty();
    }

    [SpecialName]
    public static FontVariantNumericProperty CreateNormal() {
        // Creates a property holding FontVariantNumeric.Normal.
        return new FontVariantNumericProperty(FontVariantNumeric.Normal);
    }
}
