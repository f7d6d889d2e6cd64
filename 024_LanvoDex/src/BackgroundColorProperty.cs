/*
 * Holds a background colour as a ColorValue3. Tokens are checked by ColorParser2 in Parse, while
 * the Color constructor and CreateTransparentBackground build a value directly, pairing the colour
 * with the token from CssTokenReader.zcy().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using System.Drawing;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundColorProperty : TypedCssProperty<ColorValue3>
{
    internal BackgroundColorProperty(CssTokenReader token, IList<CssTokenReader> tokens) : base(PropertyType.BackgroundColor, token, tokens)
    {
    }

    private BackgroundColorProperty() : base()
    {
    }

    private BackgroundColorProperty(Color color) : base(PropertyType.BackgroundColor, new ColorValue3(CssTokenReader.zcy(), color))
    {
    }

    internal override ColorValue3 Parse(IList<CssTokenReader> tokens)
    {
        TokenReader reader = new TokenReader(jrp(), tokens);
        reader.adwl();
        CssTokenReader token = reader.adwj();
        ColorResult color;
        // If ColorParser2 cannot turn the token into a ColorResult, parsing stops with a
        // UrlParseException carrying that token, and jrq is never reached.
        if (!new ColorParser2().__n5feceb66ffc86f38d952786c(token, out color))
        {
            throw new UrlParseException(token);
        }
        jrq(reader.adwk());
        return new ColorValue3(token, color);
    }

    protected override TypedCssProperty<ColorValue3> CreateEmpty7()
    {
        return new BackgroundColorProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BackgroundColorProperty CreateTransparentBackground()
    {
        return new BackgroundColorProperty(Color.Transparent);
    }
}
