/*
 * Formula token for the list (union) operator, built empty, from its first area's text, or from
 * record data at an offset; when turned back into text it yields only the separator.
 */
using System;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio;

[FormulaTokenAttribute(FormulaToken.tCellRangeList, ",")]
internal class CellRangeListToken : BinaryOperatorToken
{
    #region Construct

    public CellRangeListToken()
        : base()
    { }

    public CellRangeListToken(string strFirstArea)
        : base()
    {
        if (strFirstArea == null)
            throw new ArgumentNullException("strFirstArea");
        if (strFirstArea.Length == 0)
            throw new ArgumentException("strFirstArea");

        SetText(strFirstArea);
        TokenCode = FormulaToken.tCellRangeList;
    }

    public CellRangeListToken(DataProvider provider, int offset, ExcelVersion version)
        : base(provider, offset, version)
	{ }

	#endregion

   
	public override string ToString(FormulaUtil util, int iRow, int iColumn, bool bIsArrayFormula)
	{
        // Position and array arguments are ignored; the separator is taken from util each time.
        return GetListSeparator(util);
	}
}
