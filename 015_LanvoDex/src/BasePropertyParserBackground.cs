/*
 * Parses the background property by classifying each token by type and adding one value object per
 * token, or per keyword and its following token, to the collection passed in. ᜀ walks the tokens
 * left to right and throws on any token it cannot place. ᜁ builds the default collection with one
 * default of each of the three value kinds. The parameterless ᜀ returns a blank instance made
 * through the private constructor.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BasePropertyParserBackground : hb
{
    internal BasePropertyParserBackground(TokenReader token, IList<TokenReader> tokens)
        : base(PropertyType.Background, token, tokens)
    {
    }

    private BasePropertyParserBackground()
    {
    }

    protected override aqr ᜀ(IList<TokenReader> tokens, aqr values)
    {
        // An empty list has no token to report, so the error is raised with the property instead.
        if (tokens.Count == 0)
        {
            throw new bgp(ᜊ());
        }
        for (int index = 0; index < tokens.Count; index++)
        {
            TokenReader token = tokens[index];
            TokenType tokenType = token.ᜅ();
            switch (tokenType)
            {
                case TokenType.Ident:
                case TokenType.Hexcolor:
                case TokenType.Color:
                    values.Add(new sprᩉ(ᜊ(), new TokenReader[] { token }));
                    break;
                case TokenType.String:
                case TokenType.KeywordNone:
                case TokenType.KeywordCircle:
                case TokenType.KeywordDot:
                case TokenType.KeywordDoubleCircle:
                case TokenType.KeywordFilled:
                case TokenType.KeywordOpen:
                case TokenType.KeywordSesame:
                case TokenType.KeywordTriangle:
                    values.Add(new acr(ᜊ(), new TokenReader[] { token }));
                    break;
                // These four keywords take the next token as well. For example, [left, 5px] yields
                // one value of two tokens, and ++index makes the loop resume after 5px.
                case TokenType.KeywordLeft:
                case TokenType.KeywordRight:
                case TokenType.KeywordBelow:
                case TokenType.KeywordAbove:
                    // A trailing keyword has no partner token, so parsing stops with an error
                    // naming that keyword.
                    if (index + 1 >= tokens.Count)
                    {
                        throw new bgp(token);
                    }
                    values.Add(new spr᭑(ᜊ(), new TokenReader[] { token, tokens[++index] }));
                    break;
                // Any other token type ends parsing with an error on that token.
                default:
                    throw new bgp(token);
            }
        }
        return values;
    }

    protected override aqr ᜁ()
    {
        var propertyValues = new aqr();
        propertyValues.Add(sprᩉ.ᜁ());
        propertyValues.Add(spr᭑.ᜁ());
        propertyValues.Add(acr.ᜁ());
        return propertyValues;
    }

    protected override sprᨠ<sprᤒ> ᜀ()
    {
        return new BasePropertyParserBackground();
    }
}
