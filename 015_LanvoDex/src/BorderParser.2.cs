/*
 * Expands a border shorthand by sorting each token by its token type into one of three groups.
 * Each group builds four sub-parsers over that one token and adds them to the property collection.
 * Identifiers and hex colours form one group. Numbers, lengths and the thin, thick and medium
 * keywords form the second. The style keywords from none to outset form the third. Any other token
 * type aborts the parse with CssParseException. CreateSubParsers lists the same twelve parser
 * types that ParseInto uses, and CreateFactory returns a blank instance built with the private
 * constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderParser : sprᤤ
{
    internal BorderParser(TokenReader token, IList<TokenReader> tokens) : base(PropertyType.Border, token, tokens)
    {
    }

    private BorderParser()
    {
    }

    /// <summary>
    /// Tokens are handled one at a time, and the collection passed in is changed and then returned.
    /// Each accepted token adds four entries, so three tokens add twelve properties. An empty token
    /// list returns the collection unchanged.
    /// </summary>
    protected override StylePropertyCollection ParseInto(IList<TokenReader> tokens, StylePropertyCollection properties)
    {
        foreach (TokenReader token in tokens)
        {
            TokenType tokenType = token.ᜅ();
            switch (tokenType)
            {
                case TokenType.Ident:
                case TokenType.Hexcolor:
                    // Each sub-parser gets ᜊ() and a one-element array, so it only ever sees the
                    // current token, not the whole value.
                    properties.Add(new SpacingParser(ᜊ(), new TokenReader[]
                    {
                        token
                    }));
                    properties.Add(new FontParser(ᜊ(), new TokenReader[]
                    {
                        token
                    }));
                    properties.Add(new TextParser(ᜊ(), new TokenReader[]
                    {
                        token
                    }));
                    properties.Add(new ImageParser(ᜊ(), new TokenReader[]
                    {
                        token
                    }));
                    break;
                // Numeric values, every listed length unit and the width keywords share one group.
                case TokenType.Number:
                case TokenType.ValueEms:
                case TokenType.ValueExs:
                case TokenType.ValuePx:
                case TokenType.ValueCm:
                case TokenType.ValueMm:
                case TokenType.ValueIn:
                case TokenType.ValuePt:
                case TokenType.ValuePc:
                case TokenType.KeywordThin:
                case TokenType.KeywordThick:
                case TokenType.KeywordMedium:
                    properties.Add(new BorderWidthParser(ᜊ(), new TokenReader[]
                    {
                        token
                    }));
                    properties.Add(new BorderColorParser(ᜊ(), new TokenReader[]
                    {
                        token
                    }));
                    properties.Add(new sprỂ(ᜊ(), new TokenReader[]
                    {
                        token
                    }));
                    properties.Add(new ShorthandParser(ᜊ(), new TokenReader[]
                    {
                        token
                    }));
                    break;
                // Border style keywords, including none and hidden, make up the third group.
                case TokenType.KeywordNone:
                case TokenType.KeywordHidden:
                case TokenType.KeywordDotted:
                case TokenType.KeywordDashed:
                case TokenType.KeywordSolid:
                case TokenType.KeywordDouble:
                case TokenType.KeywordGroove:
                case TokenType.KeywordRidge:
                case TokenType.KeywordInset:
                case TokenType.KeywordOutset:
                    properties.Add(new OutlineParser(ᜊ(), new TokenReader[]
                    {
                        token
                    }));
                    properties.Add(new ColorValueParser(ᜊ(), new TokenReader[]
                    {
                        token
                    }));
                    properties.Add(new LengthParser(ᜊ(), new TokenReader[]
                    {
                        token
                    }));
                    properties.Add(new KeywordParser(ᜊ(), new TokenReader[]
                    {
                        token
                    }));
                    break;
                default:
                    // An unlisted token type ends the whole parse. Entries already added for
                    // earlier tokens stay in the collection.
                    throw new CssParseException(token);
            }
        }
        return properties;
    }

    /// <summary>
    /// Twelve sub-parser instances, one for each parser type that ParseInto can add.
    /// </summary>
    protected override StylePropertyCollection CreateSubParsers()
    {
        return new StylePropertyCollection
        {
            BorderWidthParser.ᜁ(),
            sprỂ.ᜁ(),
            ShorthandParser.ᜂ(),
            BorderColorParser.ᜁ(),
            SpacingParser.ᜁ(),
            TextParser.ᜁ(),
            ImageParser.ᜁ(),
            FontParser.ᜁ(),
            OutlineParser.ᜁ(),
            LengthParser.ᜁ(),
            KeywordParser.ᜁ(),
            ColorValueParser.ᜁ()
        };
    }

    /// <summary>
    /// Uses the private constructor, so the result carries no property type or tokens.
    /// </summary>
    protected override TypedProperty<CssPropertyValue> CreateFactory()
    {
        return new BorderParser();
    }
}
