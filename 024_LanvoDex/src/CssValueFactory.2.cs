/*
 * Creates CssTokenEnumerator instances over a piece of text, each given, through PutBack, a
 * TokenFilter for every token type one kind of CSS value may contain. Callers pick the method
 * matching the value they expect: numbers with units, strings, identifiers or an explicit list of
 * token types.
 */
using System;
using System.Text.RegularExpressions;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal static class CssValueFactory
{
    /// <summary>
    /// NumberType values are tested as separate bits, so they combine: Number | Percent (3) adds
    /// the plain number filter and every unit filter and then the percent filter, while Auto alone
    /// (4) adds only the auto keyword filter.
    /// </summary>
    public static CssTokenEnumerator CreateNumericValue(string text, NumberType numberType)
    {
        CssTokenEnumerator tokens = new CssTokenEnumerator(text);
        if ((numberType & NumberType.Number) == NumberType.Number)
        {
            tokens.PutBack(TokenFilter.Create(TokenType.Number));
            tokens.PutBack(TokenFilter.Create(TokenType.ValueEms));
            tokens.PutBack(TokenFilter.Create(TokenType.ValueExs));
            tokens.PutBack(TokenFilter.Create(TokenType.ValuePx));
            tokens.PutBack(TokenFilter.Create(TokenType.ValueCm));
            tokens.PutBack(TokenFilter.Create(TokenType.ValueMm));
            tokens.PutBack(TokenFilter.Create(TokenType.ValueIn));
            tokens.PutBack(TokenFilter.Create(TokenType.ValuePt));
            tokens.PutBack(TokenFilter.Create(TokenType.ValuePc));
        }
        if ((numberType & NumberType.Percent) == NumberType.Percent)
        {
            tokens.PutBack(TokenFilter.Create(TokenType.ValuePercent));
        }
        if ((numberType & NumberType.Auto) == NumberType.Auto)
        {
            tokens.PutBack(TokenFilter.Create(TokenType.KeywordAuto));
        }
        return tokens;
    }

    public static CssTokenEnumerator CreateStringValue(string text)
    {
        CssTokenEnumerator tokens = new CssTokenEnumerator(text);
        tokens.PutBack(TokenFilter.Create(TokenType.String));
        return tokens;
    }

    public static CssTokenEnumerator CreateIdentifierValue(string text)
    {
        CssTokenEnumerator tokens = new CssTokenEnumerator(text);
        // Identifiers get an Ident filter restricted by a regular expression, then whitespace,
        // plus, minus and integer filters.
        tokens.PutBack(new TokenFilter(TokenType.Ident, new Regex(PdfNamedAction.b("\0", 16))));
        tokens.PutBack(TokenFilter.Create(TokenType.S));
        tokens.PutBack(TokenFilter.Create(TokenType.Plus));
        tokens.PutBack(TokenFilter.Create(TokenType.Minus));
        tokens.PutBack(TokenFilter.Create(TokenType.Integer));
        return tokens;
    }

    /// <summary>
    /// Filters are added in the order given; with no token types the enumerator gets none.
    /// </summary>
    public static CssTokenEnumerator CreateTokenValue(string text, params TokenType[] tokenTypes)
    {
        CssTokenEnumerator tokens = new CssTokenEnumerator(text);
        foreach (TokenType tokenType in tokenTypes)
        {
            tokens.PutBack(TokenFilter.Create(tokenType));
        }
        return tokens;
    }

    /// <summary>
    /// Each value is a distinct power of two so values can be combined with bitwise or.
    /// </summary>
    internal enum NumberType : int
    {
        Number = 1,
        Percent = 2,
        Auto = 4
    }
}
