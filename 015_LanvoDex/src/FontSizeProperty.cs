/*
 * Parses font-size from the first token alone into a FontSizeValue that holds an absolute keyword,
 * a relative keyword or a length. Tokens after the first are not read.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontSizeProperty : CssPropertyValue<FontSizeValue>
{
    internal FontSizeProperty(Token firstToken, IList<Token> tokenList) : base(PropertyType.FontSize, firstToken, tokenList)
    {
    }

    internal FontSizeProperty(FontSizeValue val): base(PropertyType.FontSize, val)
    {
    }

    private FontSizeProperty()
    {
    }

    internal override FontSizeValue ParseValue(IList<Token> tokens)
    {
        Token token;
        TokenType tokenType;
        AbsoluteFontSize val;
        RelativeFontSize val2;
        CssLength length;
        // With no tokens, the error points at the reader position.
        if (tokens.Count == 0)
        {
            throw new UnexpectedTokenException(Reader());
        }
        token = tokens[0];
        tokenType = token.Kind;
        // The branch is chosen by token kind. The eight absolute size keyword kinds map to
        // AbsoluteFontSize, larger and smaller map to RelativeFontSize, and any other token must
        // parse as a length, for example 12pt.
        switch (tokenType)
        {
            case TokenType.KeywordXXSmall:
            case TokenType.KeywordXSmall:
            case TokenType.KeywordSmall:
            case TokenType.KeywordMedium:
            case TokenType.KeywordLarge:
            case TokenType.KeywordXLarge:
            case TokenType.KeywordXXLarge:
            case TokenType.KeywordXXXLarge:
                // A keyword kind that the enum reader rejects throws here instead of being retried
                // as a length.
                if (new ValueReader<AbsoluteFontSize>().TryParse(token, out val))
                {
                    return new FontSizeValue(token, val);
                }
                throw new UnexpectedTokenException(token);
            case TokenType.KeywordLarger:
            case TokenType.KeywordSmaller:
                if (new ValueReader<RelativeFontSize>().TryParse(token, out val2))
                {
                    return new FontSizeValue(token, val2);
                }
                throw new UnexpectedTokenException(token);
            default:
                if (new CssValueParser().TryParse(token, out length))
                {
                    return new FontSizeValue(token, length);
                }
                throw new UnexpectedTokenException(token);
        }
    }

    protected override CssPropertyValue<FontSizeValue> CreateInstance()
    {
        return new FontSizeProperty();
    }

    public static FontSizeProperty CreateDefault()
    {
        // The default comes from FontSizeValue.CreateDefault().
        return new FontSizeProperty(FontSizeValue.CreateDefault());
    }
}
