/*
 * Models a reference to a cell area that has become invalid. Rendering always yields "#REF!", and
 * range resolution yields null, so no cells are ever read through it. Offsetting returns an
 * unchanged clone with renamed false, because moving a broken reference cannot repair it. The
 * three token codes map to data types 1 to 3 through GetValueToken and GetDataType, which are
 * inverses of each other.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.Formula;
using System;
using System.Drawing;
using System.Globalization;

[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tAreaErr1)]
[FormulaTokenAttribute(FormulaToken.tAreaErr2)]
[FormulaTokenAttribute(FormulaToken.tAreaErr3)]
internal class AreaErrToken : AreaPtg, IRangeResolver
{
    public AreaErrToken()
    {
    }
    public AreaErrToken(MellaRio.Core.Parser.Biff_Records.DataProvider data, int iOffset, ExcelVersion version) : base(data, iOffset, version)
    {
    }
    public AreaErrToken(AreaPtg baseArea) : base(baseArea)
    {
        // The offset of the source code from tArea1 is added to tAreaErr1, so a valid area of
        // variant N becomes the error area of the same variant.
        TokenCode = (FormulaToken)(baseArea.TokenCode - FormulaToken.tArea1 + FormulaToken.tAreaErr1);
    }
    public AreaErrToken(string trackerName, IWorkbook book) : base(trackerName, book)
    {
        // A token built from a name always starts as the first variant.
        TokenCode = FormulaToken.tAreaErr1;
    }
    public override string ToString(FormulaUtil util, int iRow, int iColumn, bool isR1C1, NumberFormatInfo numberFormat, bool useFunctionWithoutPrefix)
    {
        return "#REF!";
    }
    public override int GetDataType()
    {
        return GetDataType(TokenCode);
    }
    public override Ptg Offset(int baseRow, int curRow, int baseCol, int curCol, Rectangle baseRange, int curSheet, Rectangle curRange, out bool renamed, XlsWorkbook xlsBook)
    {
        renamed = false;
        return (Ptg)this.Clone();
    }
    /// <summary>
    /// Index 1, 2 or 3 selects the matching token code; any other index throws.
    /// </summary>
    public static FormulaToken GetValueToken(int index)
    {
        switch (index)
        {
            case 1:
                return FormulaToken.tAreaErr1;
            case 2:
                return FormulaToken.tAreaErr2;
            case 3:
                return FormulaToken.tAreaErr3;
            default:
                throw new ArgumentOutOfRangeException("index");
        }
    }
    /// <summary>
    /// Reverse of GetValueToken: it accepts only the three error-area codes and throws for any
    /// other token.
    /// </summary>
    public static int GetDataType(FormulaToken token)
    {
        switch (token)
        {
            case FormulaToken.tAreaErr1:
                return 1;
            case FormulaToken.tAreaErr2:
                return 2;
            case FormulaToken.tAreaErr3:
                return 3;
            default:
                throw new ArgumentOutOfRangeException("token");
        }
    }
    /// <summary>
    /// An invalid area covers no cells, so callers of the resolver get null.
    /// </summary>
    public IXLSRange GetRange(IWorkbook workbook, IWorksheet worksheet)
    {
        return null;
    }
}
