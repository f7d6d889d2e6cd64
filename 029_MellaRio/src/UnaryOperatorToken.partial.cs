using System;
using System.Globalization;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

internal partial class UnaryOperator
{
    /// <summary>
    /// Initializes a new instance of the <see cref="UnaryOperator"/> class.
    /// </summary>
    public UnaryOperator()
        : base()
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="UnaryOperator"/> class.
    /// </summary>
    /// <param name="str">The operator, in string format.</param>
    public UnaryOperator(string str)
        : base()
    {
        FormulaTokenAttribute token;
        if (!tokenByName.TryGetValue(str, out token))
        {
            FormulaTokenAttribute[] tokens = Tokens;
            if (tokens == null)
                throw new ArgumentNullException();

            int i = 0;
            int len = tokens.Length;
            for (; i < len; i++)
            {
                token = tokens[i];
                if (token.Symbol == str)
                    break;
            }

            if (i == len)
                throw new ArgumentNullException();
        }

        SetText(str);
        TokenCode = token.Token;

        SetVolatileFlag(token.IsActive);
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="UnaryOperator"/> class.
    /// </summary>
    /// <param name="provider">The data provider.</param>
    /// <param name="offset">The offset.</param>
    /// <param name="version">The version.</param>
    public UnaryOperator(DataProvider provider, int offset, ExcelVersion version)
        : base(provider, offset, version)
    { 
    }

    #region Methods

    #region Public

    /// <summary>
    /// Gets the operation type.
    /// </summary>
    public override TOperation GetOperationType()
    {
        return TOperation.TYPE_UNARY;
    }

    /// <summary>
    /// Gets the tokens supported by this operator.
    /// </summary>
    protected override FormulaTokenAttribute[] Tokens
    {
        get { return tokenTable; }
    }

    /// <summary>
    /// Gets the size.
    /// </summary>
    /// <param name="version">The version.</param>
    public override int GetSize(ExcelVersion version)
    {
        return 1;
    }

    /// <summary>
    /// Handles the operator.
    /// </summary>
    /// <param name="util">An instance of a <see cref="FormulaUtil"/> class.</param>
    /// <param name="stack">A character stack.</param>
    /// <param name="Excel97"><c>true</c> if version Excel 97 formula parser is used, 
    /// else version Excel 8.</param>
    public override void Evaluate(FormulaUtil util, Stack<object> stack, bool Excel97)
    {
        if (stack == null)
            throw new ArgumentNullException();

        FormulaUtil.PushOperandToStack(stack, ToString());

        string operatorStr = (string)stack.Pop();
        string operand = (string)stack.Pop();

        if (GetVolatileFlag())
        {
            stack.Push(operand + operatorStr);
        }
        else
        {
            stack.Push(operatorStr + operand);
        }
    }

    /// <summary>
    /// Returns the string form of the operator.
    /// </summary>
    /// <param name="util">An instance of a <see cref="FormulaUtil"/> class.
    /// that forms the basis for the string.</param>
    /// <param name="row">The expression row.</param>
    /// <param name="col">The expression column.</param>
    /// <param name="firstRun">First run.</param>
    /// <param name="formatInfo">The number format info.</param>
    /// <param name="excel97">if set to <c>true</c> [excel97].</param>
    /// <returns>
    /// The string form of the operator.
    /// </returns>
    public override string ToString(FormulaUtil util, int row, int col,
        bool firstRun, NumberFormatInfo formatInfo, bool excel97)
    {
        return GetText();
    }

    /// <summary>
    /// Parses the right side operand.
    /// </summary>
    /// <param name="formula">The formula to parse.</param>
    /// <param name="index">The index of the right operand to parse.</param>
    /// <param name="util">The formula util to use for parsing.</param>
    /// <returns>
    /// An array of subformulas.
    /// </returns>
    public override string[] ParseOperands(string formula, ref int index, FormulaUtil util)
    {
        string[] result = new string[1];

        result[0] = util.GetRightUnaryOperand(formula, index);
        index += result[0].Length + ToString().Length;

        return result;
    }

    #endregion

    #endregion
}
