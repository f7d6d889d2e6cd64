/*
 * Parses a border-top-width declaration into a BorderWidthValue from exactly one token. The
 * keywords thin, medium and thick become a BorderWidth enum value, and any other token is read as
 * a length; failure in either branch throws UrlParseException carrying the token.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class BorderTopWidthParser : TypedCssProperty<BorderWidthValue>
{
    #region constructors

    internal BorderTopWidthParser(CssTokenReader value, IList<CssTokenReader> otherValues)
        : base(PropertyType.BorderTopWidth, value, otherValues)
    { }

    internal BorderTopWidthParser(BorderWidthValue initialValue)
        : base(PropertyType.BorderTopWidth, initialValue)
    { }

    private BorderTopWidthParser()
    { }

    #endregion

    /// <summary>
    /// Turns the declaration's tokens into a BorderWidthValue, storing the raw token alongside the
    /// parsed width in both branches.
    /// </summary>
    internal override BorderWidthValue ParseValue3(IList<CssTokenReader> values)
    {
        TokenReader parser = new TokenReader(base.Owner, values);
        parser.Read();
        // Leftover tokens after the first are handed to the base check before the first token is
        // interpreted.
        base.CheckRemainingValue(parser.Remaining());
        CssTokenReader value = parser.Current();

        BorderWidth baseVal;
        ComputedLength lengthVal;

        switch (value.Type)
        {
            case TokenType.KeywordThin:
            case TokenType.KeywordThick:
            case TokenType.KeywordMedium:
                if (new ValueTypeResolver<BorderWidth>().TryParse(value, out baseVal))
                {
                    return new BorderWidthValue(value, baseVal);
                }
                else
                {
                    throw new UrlParseException(parser.Current());
                }
            // Anything that is not one of the three keywords, for example a 2px token, goes to the
            // length parser.
            default:
                if (new NumberParser2().TryParse(value, out lengthVal))
                {
                    return new BorderWidthValue(value, lengthVal);
                }
                else
                {
                    throw new UrlParseException(parser.Current());
                }
        }
    }

    protected override TypedCssProperty<BorderWidthValue> CreateParser()
    {
        return new BorderTopWidthParser();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BorderTopWidthParser DefaultBorderTopWidthParser()
    { return new BorderTopWidthParser(BorderWidthValue.CreateDefault()); }
}
