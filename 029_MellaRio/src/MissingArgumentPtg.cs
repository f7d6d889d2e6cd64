/*
 * Represents the formula token for an omitted function argument. The token is one byte long in
 * every version, and it renders as an empty string.
 */
using System;

[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tMissingArgument)]
/// <summary>
/// Missing argument
/// </summary>
internal class MissingArgumentPtg : MellaRio.Core.Parser.Biff_Records.Formula.Ptg
{
    #region Constructors
    public MissingArgumentPtg()
    {
        TokenCode = MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tMissingArgument;
    }

    /// <summary>
    /// Reading from the data provider is left to the base constructor; this class consumes no extra
    /// bytes of its own.
    /// </summary>
    public MissingArgumentPtg(MellaRio.Core.Parser.Biff_Records.DataProvider iData, int iOffset,MellaRio.ExcelVersion version) : base(iData, iOffset,version)
    { }

    /// <param name="sNull">Should be empty.</param>
    public MissingArgumentPtg(string sNull)
    {
        // Only the exact empty string is accepted; null also fails this comparison and throws.
        if (sNull != string.Empty)
            throw new ArgumentOutOfRangeException("sNull");

        TokenCode = MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tMissingArgument;
    }

    #endregion

    #region Methods

    public override int GetSize(MellaRio.ExcelVersion version)
    {
        // The size is the token code byte alone, because the token carries no payload.
        return 1;
    }

    /// <summary>
    /// There is no string representation for this token.
    /// Returns an empty string.
    /// </summary>
    /// <returns>Empty string.</returns>
    public override string ToString(MellaRio.Core.Spreadsheet.FormulaUtil util, int iRow, int iColumn, bool bR1C1, System.Globalization.NumberFormatInfo numberFormat, bool isMccs)
    {
        return "";
    }
    #endregion
}
