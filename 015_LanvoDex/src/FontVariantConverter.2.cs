/*
 * Converts the font variant enum to and from its CSS keyword, either from a string or from the
 * parser's token stream, and recognizes only Normal and SmallCaps.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontVariantConverter : AbstractConverter<FontVariant>
{
    public override string ToKeyword(FontVariant value)
    {
        switch(value)
        {
            case FontVariant.Normal:
                return "normal";
            case FontVariant.SmallCaps:
                return "small-caps";
        }

        throw new ArgumentException("Unknown Value");
    }

    public override bool TryReadToken(TokenReader lexer, out FontVariant result)
    {
        // One token is taken from the lexer and matched against the two keyword token types.
        TokenType token = lexer.GetNextToken();
        switch(token)
        {
            case TokenType.KeywordNormal:
                result = FontVariant.Normal;
                return true;
            case TokenType.KeywordSmallCaps:
                result = FontVariant.SmallCaps;
                return true;
        }

        // On no match the out value is set to Normal only to satisfy definite assignment; callers
        // must check the false return.
        result = FontVariant.Normal;
        return false;
    }

    public override bool TryParseKeyword(string value, out FontVariant result)
    {
        switch(value.ToLower())
        {
            case "normal":
                result = FontVariant.Normal;
                return true;
            case "small-caps":
                result = FontVariant.SmallCaps;
                return true;
        }

        throw new ArgumentException("Unknown Value");
    }
}
