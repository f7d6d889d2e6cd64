/*
 * Holds font-stretch as a CssStructValue over the FontStretch enum, built from tokens or from a
 * value. DefaultFontStretch returns a new Normal instance on each read, and CreateInstance uses
 * the private empty constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontStretchProperty : CssStructValue<FontStretch>
{
    internal FontStretchProperty(Token reader, IList<Token> tokens)
        : base (PropertyType.FontStretch, reader, tokens)
    {
    }

    internal FontStretchProperty(FontStretch fontStretch)
        : base (PropertyType.FontStretch, fontStretch)
    {
    }

    FontStretchProperty()
    {
    }

    protected override CssPropertyValue<StructValue<FontStretch>> CreateInstance()
    {
        return new FontStretchProperty();
    }

    public static FontStretchProperty DefaultFontStretch
    {
        get
        {
            return new FontStretchProperty(FontStretch.Normal);
        }
    }
}
