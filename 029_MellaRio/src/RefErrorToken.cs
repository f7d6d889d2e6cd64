/*
 * Formula token for a reference that no longer points anywhere, carried under the three tRefErr
 * codes. It holds no cell or range: Offset returns it unchanged and marks the shift as not
 * meaningful, and GetRange returns null. Its formula text is produced from fixed arguments,
 * independent of parser, row and column. GetErrorToken maps an index of 1, 2 or 3 to the matching
 * code and is used both when copying another token and in ConvertPtgToNPtg.
 */
using System;
using MellaRio;
using MellaRio.Base;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.OLE;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Charts.SerieParsers;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts.Formatting;
using MellaRio.Core.Spreadsheet.Vml;
using MellaRio.Core.Spreadsheet.Charts.Layout;
using MellaRio.Core.Spreadsheet.Charts.Elements;
using MellaRio.Core.Constants;
using MellaRio.Core.Converter.Spreadsheet;
using System.Drawing;
using System.Globalization;

/// <summary>
/// Represents a reference to a cell or range of cells that is no longer valid (#REF!).
/// </summary>
[FormulaTokenAttribute(FormulaToken.tRefErr1)]
[FormulaTokenAttribute(FormulaToken.tRefErr2)]
[FormulaTokenAttribute(FormulaToken.tRefErr3)]
[ErrorTextAttribute("#REF!", 23)]
internal partial class RefErrorToken : FormulaPtg, IRangeResolver
{
    public const string ErrorText = "#REF!";

    #region Constructors

    public RefErrorToken()
    {

    }

    public RefErrorToken(DataProvider DataProvider, int iPos, ExcelVersion iVer)
        : base(DataProvider, iPos, iVer)
    {

    }

    /// <summary>
    /// The workbook argument is not used; construction goes through the string constructor.
    /// </summary>
    public RefErrorToken(String strText, IWorkbook book)
        : this(strText)
    {

    }

    public RefErrorToken(FormulaPtg refErr)
        : base(refErr)
    {
        // The index is derived from the source token's code and must come out as 1, 2 or 3, or
        // GetErrorToken throws ArgumentOutOfRangeException.
        int iIndex = FormulaPtg.__n4e07408562bedb8b60ce05c1(refErr.TokenCode);
        TokenCode = GetErrorToken(iIndex);
    }

    #endregion
    #region Methods

    public override string ToString()
    {
        int iTemp = 1;
        return ExcelStyle.CellsColor.b("", iTemp) + base.ToString() + ExcelStyle.CellsColor.b("", iTemp);
    }

    public override string ToString(FormulaUtil parser, int iRow, int iColumn, bool isFirstRow, NumberFormatInfo numFormatInfo, bool isProcessSubtraction)
    {
        int iTemp = 14;
        return ExcelStyle.CellsColor.b("", iTemp);
    }

    public override Ptg Offset(int iOldFirstRow, int iNewFirstRow,
        int iOldFirstColumn, int iNewFirstColumn, Rectangle foldArea,
        int iColumnDelta, Rectangle shiftedRange,
        out bool isMeaningful, XlsWorkbook book)
    {
        isMeaningful = false;
        // There is nothing to move, so the same instance is returned and callers are told the
        // shift changed nothing.
        return this;
    }

    public static FormulaToken GetErrorToken(int iIndex)
    {
        switch (iIndex)
        {
            case 1:
                return FormulaToken.tRefErr1;
            case 2:
                return FormulaToken.tRefErr2;
            case 3:
                return FormulaToken.tRefErr3;
            default:
                throw new ArgumentOutOfRangeException(ExcelStyle.CellsColor.b("", 2));
        }
    }

    public override Ptg ConvertPtgToNPtg(IWorkbook book, int iFirstRow, int iFirstColumn)
    {
        // Each coordinate has the first column or row subtracted when its test method returns true
        // and is kept as is otherwise: a column of 7 with iFirstColumn 2 becomes 5.
        int col = __n7902699be42c8a8e46fbbb45()
            ? __n2c624232cdd221771294dfbb() - iFirstColumn
            : __n2c624232cdd221771294dfbb();
        int row = __nef2d127de37b942baad06145()
            ? __n19581e27de7ced00ff1ce50b() - iFirstRow
            : __n19581e27de7ced00ff1ce50b();
        FormulaToken curToken = GetErrorToken(__ne7f6c011776e8db7cd330b54());
        // The new token is built from the error code and cast to RefErrorToken, so the factory
        // must return this type for these codes.
        RefErrorToken nPtg = (RefErrorToken)MellaRio.Core.Spreadsheet.FormulaUtil.ckb(curToken);

        if (book.Version == ExcelVersion.Version97to2003)
        {
            nPtg.__nef2d127de37b942baad06145(row);
            nPtg.__ne7f6c011776e8db7cd330b54(col);
        }
        else
        {
            FormulaPtg basePtg = nPtg;
            basePtg.__nef2d127de37b942baad06145(row);
            basePtg.__ne7f6c011776e8db7cd330b54(col);
        }
        nPtg.__n4e07408562bedb8b60ce05c1(kqj());
        return nPtg;
    }

    public IXLSRange GetRange(IWorkbook book, IWorksheet sheet)
    {
        // Callers must be ready for null, since this token names no range.
        return null;
    }
    #endregion
}
