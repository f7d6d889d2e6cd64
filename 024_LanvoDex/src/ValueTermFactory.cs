/*
 * Builds PropertyValue2 objects that pair a property's text with the token types accepted for it,
 * each added as a TokenExpectation. Numeric terms choose number, length-unit, percent and auto
 * types from a NumberType flag set; the string and identifier factories add fixed lists, and
 * CreateTokenTerms adds whatever types the caller passes.
 */
using System.Text.RegularExpressions;
using LanvoDex.General.Paper.Css.Parser;

internal static class ValueTermFactory
{
    /// <summary>
    /// numberType is tested bit by bit, so Number | Percent (3) adds the plain number, all eight
    /// unit types and the percent type, but not auto; a value with none of the three bits adds
    /// nothing.
    /// </summary>
    public static PropertyValue2 CreateNumericTerms(string str, NumberType numberType)
    {
        PropertyValue2 token = new PropertyValue2(str);

        if ((numberType & NumberType.Number) == NumberType.Number)
        {
            token.Add(TokenExpectation.Create(TokenType.Number));

            token.Add(TokenExpectation.Create(TokenType.ValueEms));
            token.Add(TokenExpectation.Create(TokenType.ValueExs));
            token.Add(TokenExpectation.Create(TokenType.ValuePx));
            token.Add(TokenExpectation.Create(TokenType.ValueCm));
            token.Add(TokenExpectation.Create(TokenType.ValueMm));
            token.Add(TokenExpectation.Create(TokenType.ValueIn));
            token.Add(TokenExpectation.Create(TokenType.ValuePt));
            token.Add(TokenExpectation.Create(TokenType.ValuePc));
        }

        if ((numberType & NumberType.Percent) == NumberType.Percent)
        {
            token.Add(TokenExpectation.Create(TokenType.ValuePercent));
        }

        if ((numberType & NumberType.Auto) == NumberType.Auto)
        {
            token.Add(TokenExpectation.Create(TokenType.KeywordAuto));
        }

        return token;
    }

    public static PropertyValue2 CreateStringTerm(string str)
    {
        PropertyValue2 token = new PropertyValue2(str);

        token.Add(TokenExpectation.Create(TokenType.String));

        return token;
    }

    public static PropertyValue2 CreateIdentifierTerm(string str)
    {
        PropertyValue2 token = new PropertyValue2(str);

        // Identifiers use an explicit pattern anchored at the start: an optional hyphen, a letter
        // or underscore, then letters, digits, hyphens or underscores, so "-moz-x" matches but
        // "2col" does not. Whitespace, signs and integers are accepted alongside.
        token.Add(new TokenExpectation(TokenType.Ident, new Regex(@"^-?[_a-zA-Z][-_a-zA-Z0-9]*")));
        token.Add(TokenExpectation.Create(TokenType.S));
        token.Add(TokenExpectation.Create(TokenType.Plus));
        token.Add(TokenExpectation.Create(TokenType.Minus));
        token.Add(TokenExpectation.Create(TokenType.Integer));

        return token;
    }

    public static PropertyValue2 CreateTokenTerms(string str, params TokenType[] tokenTypes)
    {
        PropertyValue2 token = new PropertyValue2(str);

        // Expectations are added in the order given; an empty array yields a term with none.
        for (int i = 0; i < tokenTypes.Length; i++)
        {
            TokenType tokenType = tokenTypes[i];
            token.Add(TokenExpectation.Create(tokenType));
        }

        return token;
    }

    /// <summary>
    /// Values are distinct powers of two so they can be combined with | and tested with &amp;.
    /// </summary>
    internal enum NumberType
    {
        Number = 1,
        Percent = 2,
        Auto = 4,
    }
}
