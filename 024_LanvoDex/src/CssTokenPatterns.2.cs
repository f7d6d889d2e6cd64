/*
 * Builds named TokenEnumerator instances preloaded with CssToken patterns. Each factory creates an
 * enumerator with the given name and passes tokens to zdi in a fixed order. CreateNumeric picks
 * groups by NumberType bits, CreateString and CreateIdent use fixed sets, and CreateSequence takes
 * its types from the caller.
 */
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Parser;

internal static class CssTokenPatterns
{
    public static TokenEnumerator CreateNumeric(string name, CssTokenPatterns.NumberType numberType)
    {
        TokenEnumerator tokenEnumerator = new TokenEnumerator(name);
        // Each group is tested on its own, so flags combine: Number | Percent (value 3) adds the
        // nine number and unit tokens and then ValuePercent, ten in all, while a value of zero
        // adds none.
        if ((numberType & NumberType.Number) == NumberType.Number)
        {
            tokenEnumerator.zdi(CssToken.aqtb(TokenType.Number));
            tokenEnumerator.zdi(CssToken.aqtb(TokenType.ValueEms));
            tokenEnumerator.zdi(CssToken.aqtb(TokenType.ValueExs));
            tokenEnumerator.zdi(CssToken.aqtb(TokenType.ValuePx));
            tokenEnumerator.zdi(CssToken.aqtb(TokenType.ValueCm));
            tokenEnumerator.zdi(CssToken.aqtb(TokenType.ValueMm));
            tokenEnumerator.zdi(CssToken.aqtb(TokenType.ValueIn));
            tokenEnumerator.zdi(CssToken.aqtb(TokenType.ValuePt));
            tokenEnumerator.zdi(CssToken.aqtb(TokenType.ValuePc));
        }
        if ((numberType & NumberType.Percent) == NumberType.Percent)
        {
            tokenEnumerator.zdi(CssToken.aqtb(TokenType.ValuePercent));
        }
        if ((numberType & NumberType.Auto) == NumberType.Auto)
        {
            tokenEnumerator.zdi(CssToken.aqtb(TokenType.KeywordAuto));
        }
        return tokenEnumerator;
    }

    public static TokenEnumerator CreateString(string name)
    {
        TokenEnumerator tokenEnumerator = new TokenEnumerator(name);
        tokenEnumerator.zdi(CssToken.aqtb(TokenType.String));
        return tokenEnumerator;
    }

    public static TokenEnumerator CreateIdent(string name)
    {
        TokenEnumerator tokenEnumerator = new TokenEnumerator(name);
        // The pattern is unanchored and case-sensitive, and it covers one character from lowercase
        // letters, digits, underscore and hyphen.
        tokenEnumerator.zdi(new CssToken(TokenType.Ident, new Regex("[_a-z0-9-]")));
        tokenEnumerator.zdi(CssToken.aqtb(TokenType.S));
        tokenEnumerator.zdi(CssToken.aqtb(TokenType.Plus));
        tokenEnumerator.zdi(CssToken.aqtb(TokenType.Minus));
        tokenEnumerator.zdi(CssToken.aqtb(TokenType.Integer));
        return tokenEnumerator;
    }

    public static TokenEnumerator CreateSequence(string name, params TokenType[] types)
    {
        TokenEnumerator tokenEnumerator = new TokenEnumerator(name);
        // Types are added in argument order, and an empty argument list gives an enumerator with
        // no tokens.
        foreach (TokenType type in types)
        {
            tokenEnumerator.zdi(CssToken.aqtb(type));
        }
        return tokenEnumerator;
    }

    /// <summary>
    /// The values are distinct bits, so callers can OR them together.
    /// </summary>
    internal enum NumberType
    {
        Number = 1,
        Percent = 2,
        Auto = 4,
    }
}
