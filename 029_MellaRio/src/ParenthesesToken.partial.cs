using System.Globalization;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Represents parentheses token.
/// </summary>
internal partial class ParenthesesToken
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ParenthesesToken"/> class.
    /// </summary>
    /// <param name="provider">The data provider.</param>
    /// <param name="offset">The offset.</param>
    /// <param name="version">The version.</param>
    public ParenthesesToken(DataProvider provider, int offset, ExcelVersion version)
        : base(provider, offset, version)
    {

    }

    #endregion

    /// <summary>
    /// Returns the string form of the token.
    /// </summary>
    /// <param name="util">An instance of a <see cref="FormulaUtil"/> class.
    /// that forms the basis for the string.</param>
    /// <param name="row">The expression row.</param>
    /// <param name="col">The expression column.</param>
    /// <param name="firstRun">First run.</param>
    /// <param name="formatInfo">The number format info.</param>
    /// <param name="excel97">if set to <c>true</c> [excel97].</param>
    public override string ToString(FormulaUtil util, int row, int col, bool firstRun, NumberFormatInfo formatInfo, bool excel97)
    { 
        return "()";
    }

    #region Internal

    /// <summary>
    /// Handles the operator.
    /// </summary>
    /// <param name="util">An instance of a <see cref="FormulaUtil"/> class.</param>
    /// <param name="stack">A character stack.</param>
    /// <param name="Excel97"><c>true</c> if version Excel 97 formula parser is used, 
    /// else version Excel 8.</param>
    public override void Evaluate(FormulaUtil util, Stack<object> stack, bool Excel97) 
    {
        object operand = stack.Pop();
        object attribute = operand as AttrToken;

        const string leftBracket = "(";
        const string rightBracket = ")";

        if (attribute != null)
        {
            operand = stack.Pop();
        }
        else
        {
            attribute = string.Empty;
        }

        string resultStr = attribute.ToString() + leftBracket + operand.ToString() + rightBracket;
        stack.Push(resultStr);
    }
    /// <summary>
    /// Parses the right side operand.
    /// </summary>
    /// <param name="formula">The formula to parse.</param>
    /// <param name="index">The index of the right operand to parse.</param>
    /// <param name="util">The formula util to use for parsing.</param>
    /// <returns>An array of subformulas.</returns>
    public override string[] ParseOperands(string formula, ref int index, FormulaUtil util)
    {
        int rdBracket = FormulaUtil.FindCorrespondingBracket(formula, index);

        index = rdBracket + 1;

        string operand = formula.Substring(1, rdBracket - 1);

        string[] result = new string[] { operand };

        return result;
    }

    /// <summary>
    /// Removes the trailing attributes.
    /// </summary>
    /// <param name="options">The options.</param>
    public override ParseFormulaOptions RemoveTrailingAttributes(ParseFormulaOptions options)
    {
        return options;
    }

    /// <summary>
    /// Gets the tokens supported by this operator.
    /// </summary>
    protected override FormulaTokenAttribute[] Tokens
    {
        get { return bracketTokens; }
    }

    #endregion
}
