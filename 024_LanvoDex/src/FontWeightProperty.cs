/*
 * Parses a font weight into a FontWeightValue, trying a named keyword first and then a bare
 * number. Any token that is neither ends in UrlParseException. The default instance comes from
 * FontWeightValue.adui().
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontWeightProperty : TypedCssProperty<FontWeightValue>
{
    internal FontWeightProperty(CssTokenReader token, IList<CssTokenReader> tokens) : base(PropertyType.FontWeight, token, tokens)
    {
    }

    internal FontWeightProperty(FontWeightValue value) : base(PropertyType.FontWeight, value)
    {
    }

    private FontWeightProperty() : base()
    {
    }

    internal override FontWeightValue Parse(IList<CssTokenReader> tokens)
    {
        TokenReader reader = new TokenReader(jrp(), tokens);
        reader.adwl();
        FontWeight fontWeight;
        // ValueTypeResolver maps the token to the FontWeight enum. On success the keyword form is
        // returned after jrq, and the numeric path is skipped.
        if (new ValueTypeResolver<FontWeight>().__n5feceb66ffc86f38d952786c(reader.adwj(), out fontWeight))
        {
            jrq(reader.adwk());
            return new FontWeightValue(reader.adwj(), fontWeight);
        }
        // Only a Number token reaches the integer check, so any other unresolved token is rejected
        // here.
        if (reader.adwj().zcw() != TokenType.Number)
        {
            throw new UrlParseException(reader.adwj());
        }
        Int32 weight;
        // Int32.TryParse rejects text that is not a plain integer, so a token such as 400.5 throws
        // even though its type is Number.
        if (!Int32.TryParse(reader.adwj().zct(), out weight))
        {
            throw new UrlParseException(reader.adwj());
        }
        jrq(reader.adwk());
        // Only the nine hundreds from 100 to 900 are accepted. For example, 400 returns a value of
        // 400, while 450 or 1000 falls to the default branch and throws.
        switch (weight)
        {
            case 100:
                return new FontWeightValue(reader.adwj(), 100);
            case 200:
                return new FontWeightValue(reader.adwj(), 200);
            case 300:
                return new FontWeightValue(reader.adwj(), 300);
            case 400:
                return new FontWeightValue(reader.adwj(), 400);
            case 500:
                return new FontWeightValue(reader.adwj(), 500);
            case 600:
                return new FontWeightValue(reader.adwj(), 600);
            case 700:
                return new FontWeightValue(reader.adwj(), 700);
            case 800:
                return new FontWeightValue(reader.adwj(), 800);
            case 900:
                return new FontWeightValue(reader.adwj(), 900);
            default:
                throw new UrlParseException(reader.adwj());
        }
    }

    protected override TypedCssProperty<FontWeightValue> CreateEmpty8()
    {
        return new FontWeightProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static FontWeightProperty CreateNormalFontWeight()
    {
        return new FontWeightProperty(FontWeightValue.adui());
    }
}
