/*
 * Holds the right border colour as a ColorValue3, accepting tokens checked by ColorParser2, a
 * Color or a ColorResult. Both direct constructors pair the colour with CssTokenReader.zcy() as
 * the token.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using System.Drawing;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderRightColorProperty : TypedCssProperty<ColorValue3>
{
    internal BorderRightColorProperty(CssTokenReader token, IList<CssTokenReader> tokens) : base(PropertyType.BorderRightColor, token, tokens)
    {
    }

    internal BorderRightColorProperty(Color color) : base(PropertyType.BorderRightColor, new ColorValue3(CssTokenReader.zcy(), color))
    {
    }

    internal BorderRightColorProperty(ColorResult color) : base(PropertyType.BorderRightColor, new ColorValue3(CssTokenReader.zcy(), color))
    {
    }

    private BorderRightColorProperty() : base()
    {
    }

    internal override ColorValue3 Parse(IList<CssTokenReader> tokens)
    {
        TokenReader reader = new TokenReader(jrp(), tokens);
        reader.adwl();
        CssTokenReader token = reader.adwj();
        ColorResult color;
        // The steps match the other colour parser: call adwl on the reader, take the adwj token,
        // require ColorParser2 to succeed or throw UrlParseException, then hand adwk's result to
        // jrq before building the value.
        if (!new ColorParser2().__n5feceb66ffc86f38d952786c(token, out color))
        {
            throw new UrlParseException(token);
        }
        jrq(reader.adwk());
        return new ColorValue3(token, color);
    }

    protected override TypedCssProperty<ColorValue3> CreateEmpty31()
    {
        return new BorderRightColorProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static BorderRightColorProperty CreateDefaultBorderRightColor()
    {
        // The default colour is a default-constructed ColorResult passed through the ColorResult
        // constructor.
        return new BorderRightColorProperty(new ColorResult());
    }
}
