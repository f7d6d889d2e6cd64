/*
 * Formula token for the unary minus, unary plus and percent operators. A static label table drives
 * FromName and the text constructor, and percent's third attribute argument, read as IsReference,
 * becomes the volatile flag. Calculate uses that flag to put the operator text after its operand
 * for percent and before it otherwise.
 */
using System;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using System.Collections.Generic;
using System.Globalization;
using MellaRio;

[FormulaTokenAttribute(FormulaToken.tUnaryMinus, "-")]
[FormulaTokenAttribute(FormulaToken.tUnaryPlus, "+")]
[FormulaTokenAttribute(FormulaToken.tPercent, "%", true)]
internal class UnaryOperatorToken : FormulaTokenBase
{
    #region Fields
    private static Dictionary<string, FormulaTokenAttribute> _dicNameToToken;
    private static FormulaTokenAttribute[] _arrTokens = new FormulaTokenAttribute[]
        {new FormulaTokenAttribute(FormulaToken.tUnaryMinus, "-"),
        new FormulaTokenAttribute(FormulaToken.tUnaryPlus, "+"),
        new FormulaTokenAttribute(FormulaToken.tPercent, "%", true)};
    #endregion

    #region Construct

    static UnaryOperatorToken()
    {
        // Add throws on a repeated label, so each label in _arrTokens must be unique.
        _dicNameToToken = new Dictionary<string, FormulaTokenAttribute>(3);
        foreach (FormulaTokenAttribute attrInfo in _arrTokens)
        {
            _dicNameToToken.Add(attrInfo.Label, attrInfo);
        }
    }

    public static FormulaToken FromName(string name)
    {
        if (name == null)
            throw new ArgumentNullException("name");
        if (name.Length == 0)
            throw new ArgumentException("name");
        // The indexer throws KeyNotFoundException for a label other than -, + or %.
        FormulaTokenAttribute attrInfo = _dicNameToToken[name];
        return attrInfo.Token;
    }

    public UnaryOperatorToken()
        : base()
    { }

    public UnaryOperatorToken(string name)
        : base()
    {
        FormulaTokenAttribute attrInfo;
        // A null name makes TryGetValue throw. On a miss the search falls back to
        // GetTokenAttributes, which here returns the same array, and an unknown label ends in an
        // exception.
        if (!_dicNameToToken.TryGetValue(name, out attrInfo))
        {
            FormulaTokenAttribute[] arrInfos = GetTokenAttributes();
            if (arrInfos == null)
                throw new ArgumentNullException("GetTokenInfoAttributes()");

            bool bFound = false;
            foreach (FormulaTokenAttribute info in arrInfos)
            {
                if (info.Label == name)
                {
                    attrInfo = info;
                    bFound = true;
                    break;
                }
            }

            if (!bFound)
                throw new ArgumentNullException("name");
        }

        SetText(name);
        TokenCode = attrInfo.Token;
        // True only for percent, whose attribute passes true as its third argument.
        SetVolatileFlag(attrInfo.IsReference);
    }

    public UnaryOperatorToken(DataProvider dataProvider, int nOffset, ExcelVersion version)
        : base(dataProvider, nOffset, version)
	{ }
	#endregion


	#region Properties
    public override TOperation GetOperationType()
    {
        return TOperation.TYPE_UNARY;
	}

    protected override FormulaTokenAttribute[] GetTokenAttributes()
    {
        return _arrTokens;
    }
    #endregion

    public override int GetSize(ExcelVersion version)
    {
        return 1;
    }

    public override void Calculate(FormulaUtil util, Stack<object> stackCalc, bool bIsArrayFormula)
    {
        if (stackCalc == null)
            throw new ArgumentNullException("stackCalc");

        // Example: with operand "A1" on the stack and "-" pushed on top, the first pop gets "-"
        // and the second "A1", giving "-A1"; for percent the volatile branch gives "A1%".
        FormulaUtil.PushOperandToStack(stackCalc, this.ToString());
        string strSuffix = (string)stackCalc.Pop();
        string strPrefix = (string)stackCalc.Pop();

        if (this.GetVolatileFlag())
            stackCalc.Push(strPrefix + strSuffix);
        else
            stackCalc.Push(strSuffix + strPrefix);
    }

    public override string ToString(FormulaUtil util, int iRow, int iColumn, bool bIsArrayFormula, NumberFormatInfo numberFormat, bool isR1C1Mode)
    {
        // Returns the text stored by SetText, regardless of the cell position or format arguments.
        return GetText();
    }

	public override string[] ParseOperands( string strValue, ref int iPosition, FormulaUtil util )
	{
        string[] arrOperand = new string[1];
        arrOperand[0] = util.GetRightUnaryOperand(strValue, iPosition);
       
		// Skips both the operand and the operator text: operand "A1" after "-" advances iPosition
		// by 3.
		iPosition += arrOperand[0].Length + this.ToString().Length;
		return arrOperand;
	}
}
