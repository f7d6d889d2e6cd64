/*
 * Models a formula token that calls a function with a fixed number of arguments. InfillPTG reads
 * the token from record data as a two-byte function id, checks it against FormulaUtil's alias
 * table and takes the argument count from FunctionIdToParamCount; ToByteArray writes it back as
 * the token code followed by the id. ToString gives the function name, and Calculate pops that
 * many arguments from the calculation stack to build the call text. ParseOperands splits the
 * argument text in parentheses. Calculate and ParseOperands both depend on m_paramCount, so the
 * count must be set first, by the function constructor, InfillPTG or the ParamCount setter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false),
FormulaTokenAttribute(FormulaToken.tFunction1),
FormulaTokenAttribute(FormulaToken.tFunction2),
FormulaTokenAttribute(FormulaToken.tFunction3)]
internal class FunctionPtg : PtgBase
{

    /// <summary>
    /// The function id, read and written as an unsigned 16-bit value.
    /// </summary>
    private ExcelFunction m_function = ExcelFunction.NONE;
    /// <summary>
    /// The argument count from FunctionIdToParamCount; it stays unchanged when the function has no
    /// entry there.
    /// </summary>
    private byte m_paramCount;


    public FunctionPtg()
    {
        m_function = ExcelFunction.NONE;
        TokenCode = FormulaToken.tFunction2;
    }

    public FunctionPtg(DataProvider provider, int arrayOffset, ExcelVersion version)
        : base(provider, arrayOffset, version)
    {
        m_function = ExcelFunction.NONE;
    }


    public FunctionPtg(ExcelFunction function)
    {
        m_function = ExcelFunction.NONE;
        this.m_function = function;
        TokenCode = FormulaToken.tFunction2;
        int paramCount;
        if (FormulaUtil.FunctionIdToParamCount.TryGetValue(function, out paramCount))
            m_paramCount = (byte)paramCount;
    }

    /// <summary>
    /// Looks up the alias through the dictionary indexer, so an unknown alias throws instead of
    /// yielding NONE.
    /// </summary>
    public FunctionPtg(string functionAlias)
        : this(FormulaUtil.FunctionAliasToId[functionAlias])
    {

    }
    #region Properties
    public ExcelFunction Function
    {
        get
        {
            return m_function;
        }
        set
        {
            m_function = value;
        }
    }

    public byte ParamCount
    {
        get
        {
            return m_paramCount;
        }
        set
        {
            m_paramCount = value;
        }
    }
    #endregion

    #region Ptg Members

    public override TOperation GetOperationType()
    {
        return TOperation.TYPE_FUNCTION;
    }

    protected override FormulaTokenAttribute[] GetTokenAttributes()
    {

        return null;
    }



    // save operands range to string and remove it from the input string value
    protected string[] ParseArgumentList(string value, ref int calcStackIndex, bool returnArray, FormulaUtil parser)
    {

        List<string> operands = new List<string>();
        int operandCount = 0;
        // remove braces ()
        value = value.Substring(calcStackIndex + 1, value.Length - calcStackIndex - 2);
        // -1 puts the index just before the first operand; each step adds operand length plus one
        // for the separator, so operands "A1" and "B2" move it -1 → 2 → 5, which ends the loop at
        // the length 5.
        calcStackIndex = -1;

        // Get params list from function string
        if (value.Length > 0)
        {
            while (calcStackIndex < value.Length)
            {
                string operand = parser.GetFunctionOperand(value, calcStackIndex);
                operands.Add(operand);
                calcStackIndex = calcStackIndex + (operand.Length + 1);
                operandCount++;
            }
        }

        // When returnArray is set, a count other than the function's fixed argument count throws;
        // empty parentheses count as zero operands.
        if (returnArray && operandCount != m_paramCount)
            throw new ArgumentException("-2147467259");

        return operands.ToArray();

    }

    public static FormulaToken FromIndex(int index)
    {
        return Ptg.IndexToCode(FormulaToken.tFunction1, index);
    }

    public override int GetSize(ExcelVersion version)
    {
        // One byte of token code plus the two-byte function id.
        return 1 + 2;
    }

    public override string ToString(FormulaUtil parser, int rowIndex, int extRowIndex, bool useR1C1, NumberFormatInfo numberFormat, bool tool)
    {
        string toString;

        // Names missing from the alias table fall back to the XLSXFunction enum name for the same
        // number.
        if (FormulaUtil.FunctionIdToAlias.TryGetValue(this.m_function, out toString) == false)
            toString = ((XLSXFunction)this.m_function).ToString();

        // When tool is set, functions that FormulaUtil.IsNewFunction reports get the "_xlfn."
        // prefix.
        if (tool && FormulaUtil.IsNewFunction(this.m_function))
            toString = "_xlfn." + toString;

        return toString;
    }


    public override void Calculate(FormulaUtil parser, Stack<object> calcStack, bool useExcelRandom)
    {
        string oper;
        string operand;
        // Throws when the stack holds fewer values than there are arguments to pop.
        if (calcStack.Count < m_paramCount)
            throw new ArgumentOutOfRangeException("-2146827856");

        operand = ToString(parser, 0, 0, false, null, useExcelRandom);
        FormulaUtil.PushOperandToStack(calcStack, operand);

        operand = (string)calcStack.Pop();

        // The stack top is the last argument, so the loop prepends earlier ones: with a, b, c
        // pushed and three arguments, oper grows "c" → "b,c" → "a,b,c" (using the parser's
        // separator).
        if (m_paramCount > 0)
            oper = calcStack.Pop().ToString();
        else
            oper = string.Empty;

        string separator = parser.OperandsSeparator;
        for (int i = 1; i < m_paramCount; i++)
            oper = calcStack.Pop().ToString() + separator + oper;

        // The joined arguments go after the function name, between two copies of the same marker
        // string.
        operand = operand + "-2146827856" + oper + "-2146827856";
        FormulaUtil.PushOperandToStack(calcStack, operand);
    }
    #region IOutputRange Members

    public override string[] ParseOperands(string value, ref int calcStackIndex, FormulaUtil parser)
    {
        return ParseArgumentList(value, ref calcStackIndex, true, parser);
    }

    #endregion

    #endregion

    #region IBiffStorage Members

    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] buffer = base.ToByteArray(version);
        // Overwrites the first byte of the base buffer with the token code; the id then fills
        // bytes 1 and 2 in BitConverter's byte order.
        buffer[0] = (byte)this.TokenCode;

        BitConverter.GetBytes((ushort)this.Function).CopyTo(buffer, 1);
        return buffer;
    }


    public override void InfillPTG(DataProvider provider, ref int recordOffset, ExcelVersion version)
    {
        this.m_function = (ExcelFunction)provider.ReadUInt16(recordOffset);
        string alias;
        // Ids with no alias throw, even after m_function has been assigned.
        if (!FormulaUtil.FunctionIdToAlias.TryGetValue(this.m_function, out alias))
            throw new ArgumentNullException("-2146824984");

        int paramCount;
        if (FormulaUtil.FunctionIdToParamCount.TryGetValue(this.m_function, out paramCount))
            m_paramCount = (byte)paramCount;

        // Moves past the two id bytes so the caller continues at the next token.
        recordOffset += 2;
    }


    #endregion
}
