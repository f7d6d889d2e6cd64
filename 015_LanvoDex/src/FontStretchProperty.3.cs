/*
 * Holds a typed CSS font-stretch value, built either from parser tokens or from a direct value.
 * CreateValue gives the base class a blank instance, and CreateNormal returns one preset to
 * normal.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontStretchProperty : PropertyBase<FontStretch>
{
    internal FontStretchProperty(TokenReader token, IList<TokenReader> tokens)
        : base(PropertyType.FontStretch, token, tokens)
    {
    }

    internal FontStretchProperty(FontStretch value)
        : base(PropertyType.FontStretch, value)
    {
    }

    private FontStretchProperty()
    {
    }

    protected override TypedProperty<CssTypedValue<FontStretch>> CreateValue()
    {
        return new FontStretchProperty();
    }

    public static FontStretchProperty CreateNormal()
    {
        return new FontStretchProperty(FontStretch.Normal);
    }
}
