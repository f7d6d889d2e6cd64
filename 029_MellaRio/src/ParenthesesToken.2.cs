/*
 * Fills bracketTokens with one tParentheses "(" attribute; the Tokens property of ParenthesesToken
 * returns this array.
 */
using MellaRio.Core.Parser.Biff_Records.Formula;

/// <summary>
/// Represents parentheses token.
/// </summary>
[FormulaToken(FormulaToken.tParentheses, "(")]
internal partial class ParenthesesToken : UnaryOperator
{
    static ParenthesesToken()
    {
        bracketTokens = new FormulaTokenAttribute[]
        { 
        new FormulaTokenAttribute(FormulaToken.tParentheses, "(") 
        };
    }
}
