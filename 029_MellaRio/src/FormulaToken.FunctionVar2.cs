/*
 * FunctionVarToken handles a formula function token whose argument count differs between calls.
 * InfillPTG reads the count byte and the function code, ParseOperands sets the count from the
 * parsed operands, and ToByteArray writes both back over the base serialization. Calculate hands
 * built-in functions to the base class. For custom functions it rebuilds the call as text,
 * "name(args)", from the token stack.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

/// <summary>
/// A FunctionVar token represents a function call in which the number of arguments is not the same for all calls.
/// </summary>
[FormulaTokenAttribute(FormulaToken.tFunctionVar2)]
[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tFunctionVar3)]
[FormulaTokenAttribute(FormulaToken.tFunctionVar1)]
internal class FunctionVarToken : FunctionToken
{
    #region .ctor

    public FunctionVarToken(DataProvider dp, int offset, ExcelVersion version)
        : base(dp, offset, version)
    { }
    public FunctionVarToken(ExcelFunction function)
        : base(function)
    {
        TokenCode = FormulaToken.tFunctionVar2;
    }
    public FunctionVarToken(string functionName)
        : base(functionName)
    {
        TokenCode = FormulaToken.tFunctionVar2;
    }
    public FunctionVarToken()
    {
        TokenCode = FormulaToken.tFunctionVar2;
    }
    #endregion

    #region Public

    public override int GetSize(ExcelVersion version)
    {
        // One extra byte holds the argument count.
        return base.GetSize(version) + 1;
    }

    public override string[] ParseOperands(string value, ref int index, FormulaUtil util)
    {
        string[] parsedPTGs = ParseOperands(value, ref index, false, util);

        if (GetFunction() == ExcelFunction.CustomFunction)
        {
            // A custom function counts its name as one more operand; Calculate pops it after the
            // arguments. For example, two parsed operands give a count of 3.
            SetParamCount((byte)(parsedPTGs.Length + 1));
        }
        else
        {
            SetParamCount((byte)parsedPTGs.Length);
        }
        return parsedPTGs;
    }

    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] retValue = base.ToByteArray(version);
        // Byte 1 holds the argument count and bytes 2–3 hold the function code, replacing whatever
        // the base wrote there.
        retValue[1] = GetParamCount();
        BitConverter.GetBytes((ushort)GetFunction()).CopyTo(retValue, 2);
        return retValue;
    }

    public override void Calculate(FormulaUtil util, Stack<object> tokenStack, bool isArray)
    {
        if (tokenStack == null)
        {
            throw new ArgumentNullException("tokenStack");
        }
        // get the parameters
        if (tokenStack.Count < GetParamCount())
        {
            // The count includes the name operand for custom functions, so the stack must hold at
            // least that many items.
            throw new ArgumentException("Not enough operands!");
        }

        if (GetFunction() != ExcelFunction.CustomFunction)
        {
            base.Calculate(util, tokenStack, isArray);
            return;
        }

        string listSeparator = util.OperandsSeparator;

        // form the member function invoking expression
        StringBuilder sb = new StringBuilder();
        sb.Append('(');

        // The loop runs count − 1 times and leaves the name for later. Each operand is inserted
        // just after '(' so the original order comes back. With "b" above "a": "(b", then "(,b",
        // then "(a,b", then ")" is appended.
        for (int i = 1, n = GetParamCount() - 1; i <= n; ++i)
        {
            object item = tokenStack.Pop();
            // Non-string items are popped and dropped while the stack is not empty. If none
            // remains, the operand becomes empty.
            while (!(item is string) && tokenStack.Count > 0)
            {
                item = tokenStack.Pop();
            }
            string operand = item as string ?? string.Empty;
            sb.Insert(1, operand);
            if (i != n)
            {
                sb.Insert(1, listSeparator);
            }
        }
        sb.Append(')');

        // foreign functions
        string strLocalName = (string)tokenStack.Pop();
        int len = strLocalName.Length;
        // A name ending in a quote keeps only the text between its last two quotes. For "x'fn'",
        // len is 5, index is 1, and the result is "fn".
        if (strLocalName[len - 1] == '\'')
        {
            int index = strLocalName.LastIndexOf('\'', len - 2);
            if (index >= 0)
            {
                strLocalName = strLocalName.Substring(index + 1, len - index - 2);
            }
        }
        sb.Insert(0, strLocalName);

        string strResult = sb.ToString();
        tokenStack.Push(strResult);
    }

    #endregion

    #region Static

    public new static FormulaToken FromIndex(int index)
    {
        return Ptg.IndexToCode(FormulaToken.tFunctionVar1, index);
    }

    #endregion

    #region Overrides

    public override void InfillPTG(DataProvider dp, ref int offset, ExcelVersion version)
    {
        // Fields are read in the same order ToByteArray writes them: the count, then the two-byte
        // function code.
        SetParamCount(dp.ReadByte(offset++));
        SetFunction((ExcelFunction)dp.ReadUInt16(offset));
        offset += 2;
    }

    #endregion
}
