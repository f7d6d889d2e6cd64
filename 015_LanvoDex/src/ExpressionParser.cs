/*
 * Turns a short CSS value string into a ValueExpression tree: the text is tokenized, and the first
 * one to three tokens are converted and combined according to how many there are.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;

internal class ExpressionParser
{
    /// <summary>
    /// Strips the ignored text, then builds the result by token count. One token is returned as is,
    /// and two become Adjacent when the first is not an identifier, otherwise Sequence. Three or
    /// more become Sequence(Adjacent(first, second), third), and tokens past the third are not
    /// read. An empty token list makes the list indexer throw.
    /// </summary>
    public static ValueExpression ParseExpression(string text)
    {
        TokenStream stream = CssValues.CreateIdent(text.Replace(Strings.ExpressionIgnoredText, ""));
        IList<Token> tokens = new List<Token>(stream);

        if (tokens.Count == 1)
        {
            return ParseToken(tokens[0]);
        }
        if (tokens.Count == 2)
        {
            if (tokens[0].Kind != TokenType.Ident)
            {
                return ValueExpression.Adjacent(ParseToken(tokens[0]), ParseToken(tokens[1]));
            }
            return ValueExpression.Sequence(ParseToken(tokens[0]), ParseToken(tokens[1]));
        }

        ValueExpression first = ParseToken(tokens[0]);
        ValueExpression second = ParseToken(tokens[1]);
        ValueExpression third = ParseToken(tokens[2]);
        ValueExpression result = ValueExpression.Adjacent(first, second);
        result = ValueExpression.Sequence(result, third);
        return result;
    }

    /// <summary>
    /// Two tokens give Pair(second, first) when the first is not an identifier, otherwise just the
    /// first token. Three or more give Pair(Choice(second, third), first).
    /// </summary>
    public static ValueExpression ParseTerm(string text)
    {
        TokenStream stream = CssValues.CreateIdent(text.Replace(Strings.TermIgnoredText, ""));
        IList<Token> tokens = new List<Token>(stream);

        if (tokens.Count == 1)
        {
            return ParseToken(tokens[0]);
        }
        if (tokens.Count == 2)
        {
            if (tokens[0].Kind != TokenType.Ident)
            {
                return ValueExpression.Pair(ParseToken(tokens[1]), ParseToken(tokens[0]));
            }
            return ParseToken(tokens[0]);
        }

        ValueExpression first = ParseToken(tokens[0]);
        ValueExpression third = ParseToken(tokens[2]);
        ValueExpression second = ParseToken(tokens[1]);
        ValueExpression result = ValueExpression.Choice(second, third);
        result = ValueExpression.Pair(result, first);
        return result;
    }

    /// <summary>
    /// Signs map to the numbers -1 and 1 so they can combine with other terms; any other
    /// non-integer token keeps its unescaped text.
    /// </summary>
    private static ValueExpression ParseToken(Token token)
    {
        if (token.Kind == TokenType.Integer)
        {
            return ValueExpression.FromNumber(int.Parse(token.Value));
        }
        if (token.Kind == TokenType.Minus)
        {
            return ValueExpression.FromNumber(-1);
        }
        if (token.Kind == TokenType.Plus)
        {
            return ValueExpression.FromNumber(1);
        }
        return ValueExpression.FromText(token.Value);
    }
}
