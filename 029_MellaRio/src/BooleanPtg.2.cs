/*
 * Holds a boolean constant token in a formula. The value comes from a bool, from parsed text, or
 * from one byte read out of a data provider. It is written back as a two-byte token: the token
 * code comes first and the value byte follows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

[FormulaTokenAttribute(FormulaToken.tBoolean)]
internal class BooleanPtg:Ptg
{
    private bool m_value;
    #region Constructors
    public BooleanPtg()
    {
    }

    public BooleanPtg(bool value)
    {
        TokenCode = FormulaToken.tBoolean;
        SetValue(value);
    }

    /// <summary>
    /// bool.Parse accepts only "true" or "false" in any case, with surrounding whitespace allowed,
    /// and throws on any other text.
    /// </summary>
    public BooleanPtg(string value)
        :this(bool.Parse(value))
    {
    }

    public BooleanPtg(DataProvider provider, int offset, ExcelVersion version)
        :base(provider, offset, version)
    {}
    #endregion
    #region Properties
    public bool GetValue()
    {
        return m_value;
    }

    public void SetValue(bool value)
    {
        m_value = value;
    }
    #endregion
    #region Override methods
    public override int GetSize(ExcelVersion version)
    {
        return 2;
    }

    public override string ToString(MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil,
        int row, int column, bool isR1C1Style,
        System.Globalization.NumberFormatInfo numberFormat,
		bool isExportFormula)
    {
        return m_value.ToString();
    }

    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] data = base.ToByteArray(version);
        // For a bool, BitConverter yields one byte (1 or 0), which goes at index 1, right after
        // the token code.
        BitConverter.GetBytes(m_value).CopyTo(data, 1);
        return data;
    }
    public override void InfillPTG(DataProvider provider, ref int index, ExcelVersion version)
    {
        // Reads the single value byte and moves the shared index past it, so the next token starts
        // one byte later.
        m_value = provider.ReadBoolean(index++);
    }

    #endregion
}
