/*
 * Parenthesis token for the formula string parser. ParseOperands cuts out the text between a
 * bracket and its matching closing bracket and moves the parse position past it. Calculate
 * rebuilds text on the stack around the popped operand, and ToString renders the token as the
 * chrLeftParentheses character.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;

[FormulaTokenAttribute(FormulaToken.tParentheses, "(")]
internal class ParenthesesToken : UnaryOperatorToken
{
    /// <summary>
    /// Character code 40 is '(', the same symbol that the class attribute and m_attributes declare.
    /// </summary>
    static int chrLeftParentheses = 40;
    /// <summary>
    /// The static constructor builds this array once, and GetTokenAttributes returns that same
    /// array on every call.
    /// </summary>
    static FormulaTokenAttribute[] m_attributes;

    static ParenthesesToken()
    {
        m_attributes = new FormulaTokenAttribute[] { new FormulaTokenAttribute(FormulaToken.tParentheses, @"(") };
    }


    public ParenthesesToken()
    {
    }

    public ParenthesesToken(DataProvider provider, int position, ExcelVersion version)
        : base(provider, position, version)
    {
    }

    public override string ToString(FormulaUtil formulaUtil, int first, int index, bool isR1C2RefStyle, System.Globalization.NumberFormatInfo numberFormatInfo, bool isInArray)
    {
        return Char.ConvertFromUtf32(chrLeftParentheses);
    }


    /// <summary>
    /// If the top of the stack is an AttrToken, that token becomes a text prefix and the next item
    /// popped is the operand. Otherwise the prefix is empty. The result is the prefix, the
    /// chrLeftParentheses character, the operand's text and that character again, pushed as one
    /// string.
    /// </summary>
    public override void Calculate(FormulaUtil formulaUtil, Stack<object> stack, bool parseOnly)
    {
        object firstParameter, result;

        firstParameter = stack.Pop();

        object first = firstParameter as AttrToken;

        if (first == null)
            first = string.Empty;
        else
            firstParameter = stack.Pop();

        result = first.ToString() + Char.ConvertFromUtf32(chrLeftParentheses) + firstParameter.ToString() + Char.ConvertFromUtf32(chrLeftParentheses);

        stack.Push(result);
    }


    /// <summary>
    /// Substring starts at index 1, so the opening bracket is taken to be at index 0. For example,
    /// with "(A1+2)" the matching bracket is at 5, the result is "A1+2" and position becomes 6.
    /// </summary>
    public override string[] ParseOperands(string formulaString, ref int position, FormulaUtil formulaUtil)
    {
        int end = FormulaUtil.FindCorrespondingBracket(formulaString, position);

        position = end + 1;

        string value = formulaString.Substring(1, end - 1);

        return new string[1] { value };
        
    }


    protected override FormulaTokenAttribute[] GetTokenAttributes()
    {
        return m_attributes; 
    }


    /// <summary>
    /// Parentheses do not change how the inner text is parsed, so the options come back unchanged.
    /// </summary>
    public override ParseFormulaOptions UpdateParseOptions(ParseFormulaOptions options)
    {
        return options;
    }
}
