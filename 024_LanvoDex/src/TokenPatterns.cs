/*
 * Builds TokenSequence patterns that accept a property's value as any one of a set of token kinds,
 * each kind added as a terminal matcher under the property name. The factories are independent:
 * each returns a new sequence and keeps no shared state.
 */
using System;
using System.Text.RegularExpressions;

using LanvoDex.General.Paper.Css.Parser;

internal static class TokenPatterns
{
    /// <summary>
    /// The values are bit flags and may be combined. Number | Percent is 3 and accepts the nine
    /// plain number and length terminals plus a percentage, while Auto alone is 4 and accepts only
    /// the auto keyword.
    /// </summary>
    internal enum NumberType
    {
        Number = 1,
        Percent = 2,
        Auto = 4
    }

    /// <summary>
    /// Each flag is tested separately with a mask, so a value of 0 returns a sequence with no
    /// terminals.
    /// </summary>
    public static TokenSequence CreateNumberPattern(string propertyName, NumberType numberOrPercentage)
    {
        TokenSequence parser = new TokenSequence(propertyName);
        if ((numberOrPercentage & NumberType.Number) == NumberType.Number)
        {
            parser.AddTerminal(TokenMatcher.GetMatcher(TokenType.Number));
            parser.AddTerminal(TokenMatcher.GetMatcher(TokenType.ValueEms));
            parser.AddTerminal(TokenMatcher.GetMatcher(TokenType.ValueExs));
            parser.AddTerminal(TokenMatcher.GetMatcher(TokenType.ValuePx));
            parser.AddTerminal(TokenMatcher.GetMatcher(TokenType.ValueCm));
            parser.AddTerminal(TokenMatcher.GetMatcher(TokenType.ValueMm));
            parser.AddTerminal(TokenMatcher.GetMatcher(TokenType.ValueIn));
            parser.AddTerminal(TokenMatcher.GetMatcher(TokenType.ValuePt));
            parser.AddTerminal(TokenMatcher.GetMatcher(TokenType.ValuePc));
        }

        if ((numberOrPercentage & NumberType.Percent) == NumberType.Percent)
            parser.AddTerminal(TokenMatcher.GetMatcher(TokenType.ValuePercent));

        if ((numberOrPercentage & NumberType.Auto) == NumberType.Auto)
            parser.AddTerminal(TokenMatcher.GetMatcher(TokenType.KeywordAuto));

        return parser;
    }

    public static TokenSequence CreateStringPattern(string propertyName)
    {
        var parser = new TokenSequence(propertyName);
        parser.AddTerminal(TokenMatcher.GetMatcher(TokenType.String));
        return parser;
    }

    public static TokenSequence CreateIdentifierPattern(string propertyName)
    {
        var parser = new TokenSequence(propertyName);
        // The regex limits identifiers to ASCII letters, so names with digits or hyphens do not
        // match this terminal. Whitespace, plus, minus and integer tokens are accepted alongside
        // identifiers.
        parser.AddTerminal(new TokenMatcher(TokenType.Ident, new Regex(@"^[a-zA-Z]+$")));
        parser.AddTerminal(TokenMatcher.GetMatcher(TokenType.S));
        parser.AddTerminal(TokenMatcher.GetMatcher(TokenType.Plus));
        parser.AddTerminal(TokenMatcher.GetMatcher(TokenType.Minus));
        parser.AddTerminal(TokenMatcher.GetMatcher(TokenType.Integer));

        return parser;
    }

    /// <summary>
    /// Adds one terminal per listed token type, in the given order; with no types the sequence is
    /// empty.
    /// </summary>
    public static TokenSequence CreateTokensPattern(string propertyName, params TokenType[] keywords)
    {
        var parser = new TokenSequence(propertyName);
        TokenType[] tokenTypeArray = keywords;
        for (int i = 0; i < tokenTypeArray.Length; i++)
        {
            TokenType keyword = tokenTypeArray[i];
            parser.AddTerminal(TokenMatcher.GetMatcher(keyword));
        }
        return parser;
    }
}
