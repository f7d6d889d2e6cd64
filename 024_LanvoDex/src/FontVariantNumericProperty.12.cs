using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Font-variant-numeric.
/// </summary>
internal class FontVariantNumericProperty : CssPropertyBase<FontVariantNumeric>
{
    #region Constructors

    /// <summary>
    /// Constructor with parse action.
    /// </summary>
    /// <param name="tokens">Tokens to deal with.</param>
    internal FontVariantNumericProperty(CssTerm term, IList<CssTerm> tokens)
        : base(PropertyType.FontVariantNumeric, term, tokens)
    { }

    /// <summary>
    /// Constructor with value.
    /// </summary>
    /// <param name="value">Value of font-variant-numeric.</param>
    internal FontVariantNumericProperty(FontVariantNumeric value)
        : base(PropertyType.FontVariantNumeric, value)
    { }

    /// <summary>
    /// Default constructor.
    /// </summary>
    private FontVariantNumericProperty() { }

    #endregion

    protected override PropertyBase<CascadedValue<FontVariantNumeric>> CreateProperty()
    {
        return new FontVariantNumericProperty();
    }

    /// <summary>
    /// Gets default value.
    /// </summary>
    public static FontVariantNumericProperty CreateNormal()
    {
        return new FontVariantNumericProperty(FontVariantNumeric.Normal);
    }
}
