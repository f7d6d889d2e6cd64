/*
 * Enum-valued property for font variant position; token parsing is left to the CssEnumProperty
 * base, and CreateNormal builds the instance holding FontVariantPosition.Normal.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontVariantPositionProperty : CssEnumProperty<FontVariantPosition>
{
    internal FontVariantPositionProperty(TokenReader token, IList<TokenReader> tokens)
        : base(PropertyType.FontVariantPosition, token, tokens)
    {
    }

    internal FontVariantPositionProperty(FontVariantPosition value)
        : base(PropertyType.FontVariantPosition, value)
    {
    }

    /// <summary>
    /// Used only by CreateInstance to produce an instance with no value passed in.
    /// </summary>
    private FontVariantPositionProperty()
    {
    }

    protected override ValueProperty<CssValue3<FontVariantPosition>> CreateInstance()
    {
        return new FontVariantPositionProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static FontVariantPositionProperty CreateNormal()
    {
        return new FontVariantPositionProperty(FontVariantPosition.Normal);
    }
}
