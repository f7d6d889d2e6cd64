/*
 * Builds CSS values from short token strings. The text is tokenized, and the one-, two- or
 * three-token patterns are combined with the CssValue factories. ParseToken maps integers to
 * numbers and lone sign tokens to -1 or +1. Any other token becomes its text.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class CssValueParser {
    public static CssValue ParseExpression(string expression)
    {
        TokenList tokens = Tokenizer.ivd(expression.Replace("", ""));
        List<CssTokenStream> list = new List<CssTokenStream>(tokens);
        if (list.Count == 1)
        {
            return ParseToken(list[0]);
        }
        if (list.Count == 2)
        {
            if (list[0].yjq() == TokenType.Ident)
            {
                return CssValue.llt(ParseToken(list[0]), ParseToken(list[1]));
            }
            return CssValue.llw(ParseToken(list[0]), ParseToken(list[1]));
        }
        // With three or more tokens, only the first three are read and any further tokens are
        // ignored.
        CssValue first = ParseToken(list[0]);
        CssValue second = ParseToken(list[1]);
        CssValue third = ParseToken(list[2]);
        CssValue result = CssValue.llw(first, second);
        result = CssValue.llt(result, third);
        return result;
    }
    public static CssValue ParseTerm(string term)
    {
        TokenList tokens = Tokenizer.ivd(term.Replace("", ""));
        List<CssTokenStream> list = new List<CssTokenStream>(tokens);
        if (list.Count == 1)
        {
            return ParseToken(list[0]);
        }
        if (list.Count == 2)
        {
            // When a leading identifier is present, only that identifier's value is returned and
            // the second token is dropped. Otherwise the tokens are combined in reverse order.
            if (list[0].yjq() == TokenType.Ident)
            {
                return ParseToken(list[0]);
            }
            return CssValue.llu(ParseToken(list[1]), ParseToken(list[0]));
        }
        CssValue first = ParseToken(list[0]);
        CssValue third = ParseToken(list[2]);
        CssValue second = ParseToken(list[1]);
        // The second and third tokens are combined first, and that result is then joined with the
        // first.
        CssValue result = CssValue.llv(second, third);
        result = CssValue.llu(result, first);
        return result;
    }
    private static CssValue ParseToken(CssTokenStream token)
    {
        if (token.yjq() == TokenType.Integer)
        {
            return CssValue.llu(int.Parse(token.yjn()));
        }
        if (token.yjq() == TokenType.Minus)
        {
            return CssValue.llu(-1);
        }
        if (token.yjq() == TokenType.Plus)
        {
            return CssValue.llu(1);
        }
        return CssValue.llu(token.yjn());
    }
}
