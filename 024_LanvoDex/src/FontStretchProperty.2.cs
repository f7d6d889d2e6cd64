/*
 * Holds the font-stretch CSS property as a FontStretch enum value, either parsed from tokens
 * through EnumProperty or given directly. The private constructor lets CreateEmptyInstance hand
 * the base class a blank copy.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontStretchProperty : EnumProperty<FontStretch>
{
    #region · Constructor ·

    internal FontStretchProperty(ComponentValue2 token, IList<ComponentValue2> tokenList)
        : base(PropertyType.FontStretch, token, tokenList)
    {
    }

    internal FontStretchProperty(FontStretch fontStretch)
        : base(PropertyType.FontStretch, fontStretch)
    {
    }

    private FontStretchProperty()
    {
    }

    #endregion

    #region · Override Parser Rule ·

    protected override CssProperty<CssValue2<FontStretch>> CreateEmptyInstance()
    {
        return new FontStretchProperty();
    }

    #endregion

    #region · Static · Empty ·

    /// <summary>
    /// Each read builds a new instance set to Normal.
    /// </summary>
    public static FontStretchProperty InitialFontStretch
    {
        get { return new FontStretchProperty(FontStretch.Normal); }
    }

    #endregion
}
