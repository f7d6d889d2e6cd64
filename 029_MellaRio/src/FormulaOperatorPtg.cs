/*
 * Base for operator tokens in parsed formulas; each subclass supplies its operation type, its
 * token attributes and its own Calculate and ParseOperands. When a token is filled in, InfillPTG
 * finds the attribute whose token matches TokenCode. It copies that attribute's label into the
 * cached text and its reference flag into the flag behind GetVolatileFlag. ToString then returns
 * the cached text as is, whatever row, column and format arguments it is given.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Converter.Spreadsheet;
using ExcelStyle = MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System.Globalization;
using System.Collections.Generic;

/// <summary>
/// Represents all operator tokens.
/// </summary>
internal abstract class FormulaOperatorPtg : Ptg
{
    #region Consts
    private const string s_strListSeparator = ",";
    #endregion

    #region Fields
    private bool m_blnSpace = false;

    /// <summary>
    /// Starts empty, so a token whose code matches no attribute prints as an empty string.
    /// </summary>
    private string m_strCachedText = string.Empty;
    #endregion

    #region Constructors
    public FormulaOperatorPtg()
    {

    }
    protected FormulaOperatorPtg(DataProvider DataProvider, int iOff, ExcelVersion iVer)
        : base(DataProvider, iOff, iVer)
    {
    }
    #endregion

    #region Properties

    public virtual bool IsOperatorToken()
    {
        return true;
    }
    public abstract TOperation GetOperationType();
    protected abstract FormulaTokenAttribute[] GetTokenAttributes();
    /// <summary>
    /// Indicates the number of operands this formula work on.
    /// </summary>
    public virtual int NumberOfOperands
    {
        get
        {
            switch (GetOperationType())
            {
                case TOperation.TYPE_UNARY:
                    return 2;
                case TOperation.TYPE_BINARY:
                    return 1;
                default:
                    return 0;

            }
        }
    }
    public string GetText()
    {
        return m_strCachedText;
    }
    public void SetText(string value)
    {
        m_strCachedText = value;
    }
    public bool GetVolatileFlag()
    {
        return m_blnSpace;
    }
    public void SetVolatileFlag(bool value)
    {
        m_blnSpace = value;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Forwards to the abstract overload with no helper and no temporary cells.
    /// </summary>
    public virtual void Calculate(Stack<object> stack)
    {
        Calculate(null, stack, false);
    }
    public override string ToString(FormulaUtil parser, int iRow, int iColumn, bool isFirstRow, NumberFormatInfo numFormatInfo, bool isProcessSubtraction)
    {
        return m_strCachedText;
    }
    public virtual ParseFormulaOptions UpdateParseOptions(ParseFormulaOptions enumOption)
    {
        // Adds ParseComplexOperand to the options passed in and keeps every flag already set.
        return enumOption | ParseFormulaOptions.ParseComplexOperand;
    }

    protected string GetListSeparator(FormulaUtil parser)
    {
        // With no parser, the separator comes from a call with fixed arguments rather than from
        // the parser's OperandsSeparator.
        return (parser != null) ? parser.OperandsSeparator : ExcelStyle.CellsColor.b("", 7);
    }
    #endregion

    #region Calculate
    public abstract void Calculate(FormulaUtil helper, Stack<object> stack, bool isCreateTempCells);
    public abstract string[] ParseOperands(string strFormula, ref int iPos, FormulaUtil parser);
    #endregion

    #region Internal. ISerializable

    public override void InfillPTG(DataProvider DataProvider, ref int iOffset, ExcelVersion iVer)
    {
        int i, c;
        // Stops at the first attribute whose token equals TokenCode; when the list is null or
        // nothing matches, the text and flag keep their earlier values.
        FormulaTokenAttribute[] arrPtgs = GetTokenAttributes();

        if (arrPtgs != null)
        {
            for (i = 0, c = arrPtgs.Length; i < c; i++)
            {
                if (arrPtgs[i].Token == TokenCode)
                {
                    m_strCachedText = arrPtgs[i].Label;
                    m_blnSpace = arrPtgs[i].IsReference;
                    return;
                }
            }
        }
    }

    #endregion
}
