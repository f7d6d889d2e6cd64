/*
 * Represents a 3-D area token whose reference has become invalid. It keeps the sheet index and
 * area data of Area3dToken but uses its own tAreaErr3d codes. Area3dToken.ConvertToError creates
 * one by copying a valid token, and the copy's token code is raised by 2. Once created, the token
 * prints as #REF!, is never moved by Offset, and resolves to no range through IRangeResolver.
 */
using System;

[System.CLSCompliant(false)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3d1)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3d2)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3d3)]
internal class AreaErr3dToken : Area3dToken, IRangeResolver
{
    public AreaErr3dToken()
    {
    }
    public AreaErr3dToken(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int iOffset, MellaRio.ExcelVersion version)
        : base(provider, iOffset, version)
    {
    }
    public AreaErr3dToken(Area3dToken area3d)
        : base(area3d)
    {
        // Moves the code from the tArea3d family into the error family by adding 2 (minus 0x3B
        // plus 0x3D), so a code of 0x3B becomes 0x3D.
        TokenCode = (MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken)area3d.TokenCode - 0x3b + 0x3d;
    }

    public AreaErr3dToken(string cellRef, MellaRio.Core.IWorkbook workbook)
        : base(cellRef, workbook)
    {
        // A token parsed from text always starts in function class 1, whatever class it is used in
        // later.
        TokenCode = MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3d1;
    }
    public override string ToString(MellaRio.Core.Spreadsheet.FormulaUtil util, int iRow, int iColumn, bool bAbsolute, global::System.Globalization.NumberFormatInfo numberFormatInfo, bool showSheetName)
    {
        MellaRio.Core.IWorkbook iBook = util != null ? util.ParentWorkbook : null;
        // The sheet name is looked up before the null check, so the lookup also runs when no
        // workbook is available.
        string sheetName = NameRefPtg.__n4e07408562bedb8b60ce05c1(iBook, this.SheetIndex);
        if (iBook == null)
        {
            return "#REF!";
        }
        // The area coordinates are never included, so sheet name Data produces "#REF!Data!".
        return string.Format("#REF!{0}!{1}", sheetName, "");
    }
    public override int GetFunctionClass()
    {
        unchecked
        {
            // Calls this class's own static mapping, which accepts the tAreaErr3d codes. The
            // static method on Area3dToken would throw ArgumentOutOfRangeException for them.
            return GetFunctionClass(TokenCode);
        }
    }

    public override MellaRio.Core.Parser.Biff_Records.Formula.Ptg Offset(int iRowOffset, int iColOffset, int iRgceRow, int iRgceCol, System.Drawing.Rectangle cellRange, int sheetIndex, System.Drawing.Rectangle formulaRange, out bool bChanged, MellaRio.Core.Spreadsheet.XlsWorkbook book)
    {
        unchecked
        {
            // Invalid references are never shifted: callers always get an unchanged clone and a
            // false change flag.
            bChanged = false;
            return (MellaRio.Core.Parser.Biff_Records.Formula.Ptg)this.Clone();
        }
    }
    /// <summary>
    /// Hides the static method of Area3dToken with the same 1, 2, 3 mapping to the error codes.
    /// Area3dToken.GetFormulaToken already calls this version.
    /// </summary>
    public static new MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken GetTokenCode(int iFunctionClass)
    {
        switch (iFunctionClass)
        {
            case 0x1:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3d1;
            case 0x2:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3d2;
            case 0x3:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3d3;
            default:
                throw new System.ArgumentOutOfRangeException(nameof(iFunctionClass), "");
        }
    }
    public static new int GetFunctionClass(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken tokenCode)
    {
        switch (tokenCode)
        {
            case MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3d1:
                return 0x1;
            case MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3d2:
                return 0x2;
            case MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3d3:
                return 0x3;
            default:
                throw new System.ArgumentOutOfRangeException(nameof(tokenCode));
        }
    }
    /// <summary>
    /// Because this class re-lists IRangeResolver, calls through that interface reach this method
    /// and get null. A call through a reference typed as Area3dToken still runs the base GetRange.
    /// </summary>
    public new MellaRio.Core.IXLSRange GetRange(MellaRio.Core.IWorkbook book, MellaRio.Core.IWorksheet sheet)
    {
        return null;
    }
}
