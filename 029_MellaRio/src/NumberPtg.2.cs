using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.Formula;

[FormulaTokenAttribute(FormulaToken.tNumber)]
internal class NumberPtg : Ptg
{
    private double numberValue;

    /// <summary>
    /// Initializes an instance of standard Biff_Record class with default parameters.
    /// </summary>
    public NumberPtg() { }

    public NumberPtg(double value)
    {
        TokenCode = FormulaToken.tNumber;
        Value = value;
    }

    public NumberPtg(string value)
        : this(value, (System.Globalization.NumberFormatInfo)null)
    {
    }

    public NumberPtg(string value, System.Globalization.NumberFormatInfo format)
    {
        double dValue;

        if (format != null)
            dValue = double.Parse(value, format);
        else
            dValue = double.Parse(value);

        TokenCode = FormulaToken.tNumber;
        Value = dValue;
    }

    public NumberPtg(MellaRio.Core.Parser.Biff_Records.DataProvider reader, int position,
        MellaRio.ExcelVersion iVersion)
        : base(reader, position, iVersion)
    {
    }

    #region Properties Implementation
    /// <summary>
    /// Gets or sets constant number value.
    /// </summary>
    public double Value
    {
        get { return numberValue; }
        set { numberValue = value; }
    }
    #endregion

    #region IStandartBiff_Record interface members implementation

    /// <summary>
    /// Gets a real size in bytes of the current class instance.
    /// </summary>
    public override int GetSize(ExcelVersion version)
    {
        return 9;
    }

    /// <summary>
    /// Saves current PTG as a string value (formula).
    /// </summary>
    /// <param name="helper">Helper instance for the formula strings.</param>
    /// <param name="rowIndex">0-based row index.</param>
    /// <param name="columnIndex">0-based column index.</param>
    /// <param name="isFirstTokenInSheet">Indicates whether this token is first in current worksheet.</param>
    /// <param name="format">Number format info for properly convertion real numbers to string.</param>
    /// <param name="removeQuotesExternalName">Indicates whether need remove quotes for external sheet name.</param>
    /// <returns>Formula string representation (not beginning with '=').</returns>
    public override string ToString(FormulaUtil helper, int rowIndex, int columnIndex, bool isFirstTokenInSheet, System.Globalization.NumberFormatInfo format, bool removeQuotesExternalName)
    {
        if (format == null)
            return numberValue.ToString();

        return numberValue.ToString(format);
    }

    /// <summary>
    /// Saves current PTG as a string value (formula).
    /// </summary>
    /// <param name="helper">Helper instance for the formula strings.</param>
    /// <param name="rowIndex">0-based row index.</param>
    /// <param name="columnIndex">0-based column index.</param>
    /// <param name="isFirstTokenInSheet">Indicates whether this token is first in current worksheet.</param>
    /// <param name="format">Number format info for properly convertion real numbers to string.</param>
    /// <returns>Formula string representation (not beginning with '=').</returns>
    public override string ToString(FormulaUtil helper, int rowIndex, int columnIndex, bool isFirstTokenInSheet, System.Globalization.NumberFormatInfo format)
    {
        return ToString(helper, rowIndex, columnIndex, isFirstTokenInSheet, format, false);
    }

    /// <summary>
    /// Serializes current Biff_Record to array of bytes.
    /// </summary>
    /// <returns>Array of bytes to be serialized and saved.</returns>
    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] returnValue = base.ToByteArray(version);
        System.BitConverter.GetBytes(numberValue).CopyTo(returnValue, 1);
        return returnValue;
    }

    /// <summary>
    /// Reads the constant value from the data provider.
    /// </summary>
    public override void InfillPTG(MellaRio.Core.Parser.Biff_Records.DataProvider data, ref int iPosition, ExcelVersion iVersion)
    {
        numberValue = data.ReadDouble(iPosition);
        iPosition += 8;
    }
    #endregion
}
