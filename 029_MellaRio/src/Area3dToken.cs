/*
 * Represents a formula token for a rectangular cell area on a named or external sheet, adding a
 * 16-bit sheet reference index to the area data kept by AreaToken. Tokens come from binary formula
 * data through InfillPTG, from A1-style text through the string constructor, or by copying.
 * ToByteArray writes them back with the index placed right after the first byte. The same index is
 * resolved through XlsWorkbook to produce sheet-prefixed text and live or external ranges.
 * ConvertToError and GetFormulaToken link this type to AreaErr3dToken.
 */
using System;
using System.Collections.Generic;
using System.Text;

[System.CLSCompliant(false)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tArea3d1)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tArea3d2)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tArea3d3)]
internal class Area3dToken : AreaToken, ExternSheetPtg, IRangeResolver
{
    /// <summary>
    /// Sheet reference index shared by every member: InfillPTG reads it before the base fields,
    /// ToByteArray stores it at bytes 1–2, and ToString and GetRange resolve it through the
    /// workbook.
    /// </summary>
    private ushort mvd;

    public Area3dToken()
    {
    }
    public Area3dToken(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int iOffset, MellaRio.ExcelVersion version)
        : base(provider, iOffset, version)
    {
    }

    public Area3dToken(string cellRef, MellaRio.Core.IWorkbook workbook)
    {
        // The match must cover the whole input (m.Value == cellRef), so text with extra leading or
        // trailing characters falls through to the second pattern.
        global::System.Text.RegularExpressions.Match m = MellaRio.Core.Spreadsheet.FormulaUtil.CellRange3DRegex.Match(cellRef);
        if (m.Success && m.Value == cellRef)
        {
            this.ParseCellRange(m, workbook);
        }
        else
        {
            // The fallback pattern is accepted only if it also matches the entire text and its two
            // named groups hold equal values; anything else ends in ArgumentException.
            m = MellaRio.Core.Spreadsheet.FormulaUtil.CellRange3DRegex2.Match(cellRef);
            if (m.Success && m.Value == cellRef && m.Groups[""].Value == m.Groups[""].Value)
            {
                this.ParseCellRange(m, workbook);
            }
            else
            {
                throw new global::System.ArgumentException("");
            }
        }
    }
    public Area3dToken(Area3dToken area3d)
        : base(area3d)
    {
        mvd = area3d.mvd;
    }

    public Area3dToken(int iExternSheetIndex, int iRowFirst, int iRowLast, int iColFirst, int iColLast, byte bFirstCol, byte bLastCol)
        : base(iRowFirst, iRowLast, iColFirst, iColLast, bFirstCol, bLastCol)
    {
        mvd = (ushort)iExternSheetIndex;
    }

    public Area3dToken(int iIndex, int iFirstRow, int iExternSheetIndex, string columnFirst, string columnLast, string rowFirst, string rowLast, bool bArea3D, MellaRio.Core.IWorkbook workbook)
        : base(iIndex, iFirstRow, columnFirst, columnLast, rowFirst, rowLast, bArea3D, workbook)
    {
        mvd = (ushort)iExternSheetIndex;
    }

    public ushort SheetIndex
    {
        get
        {
            unchecked
            {
                return mvd;
            }
        }
        set
        {
            unchecked
            {
                mvd = value;
            }
        }
    }
    public override int GetSize(MellaRio.ExcelVersion version)
    {
        unchecked
        {
            // The extra 2 bytes are the 16-bit sheet index that InfillPTG reads ahead of the base
            // area fields.
            return base.GetSize(version) + 0x2;
        }
    }
    public override byte[] ToByteArray(MellaRio.ExcelVersion version)
    {
        unchecked
        {
            byte[] arrRes = base.ToByteArray(version);
            // Moves every byte after the first one two places to the right, opening a two-byte gap
            // at offset 1 while byte 0 stays in place.
            System.Buffer.BlockCopy(arrRes, 1, arrRes, 3, arrRes.Length - 3);
            // The index is written in the machine's byte order (little-endian on common
            // platforms), so an index of 3 becomes bytes 03 00 at offsets 1 and 2.
            System.BitConverter.GetBytes(mvd).CopyTo(arrRes, 1);
            return arrRes;
        }
    }
    public override string ToString(MellaRio.Core.Spreadsheet.FormulaUtil util, int iRow, int iColumn, bool bAbsolute, global::System.Globalization.NumberFormatInfo numberFormatInfo, bool showSheetName)
    {
        string strSheet;
        string refString = base.ToString(util, iRow, iColumn, bAbsolute, numberFormatInfo, showSheetName);
        // With a workbook, the prefix is the sheet name wrapped in single quotes, or nothing if
        // the index does not resolve. Without a workbook, the raw index is shown, so index 3 gives
        // "#3#" in front of the area text.
        if (util != null)
        {
            strSheet = ((MellaRio.Core.Spreadsheet.XlsWorkbook)util.ParentWorkbook).GetSheetNameByReference(mvd, false);
            if (strSheet != null)
            {
                strSheet = strSheet.Replace("", "");
                strSheet = "'" + strSheet + "'";
            }
            else
            {
                strSheet = string.Empty;
            }
        }
        else
        {
            strSheet = "#" + mvd + "#";
        }
        return strSheet + refString;
    }
    public override int GetFunctionClass()
    {
        unchecked
        {
            return GetFunctionClass(TokenCode);
        }
    }
    public override MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken GetFormulaToken()
    {
        unchecked
        {
            // The class value is mapped by AreaErr3dToken.GetTokenCode, so the result is one of
            // the tAreaErr3d codes, and any value other than 1, 2 or 3 throws
            // ArgumentOutOfRangeException.
            int iClassChar = this.mvb();
            return AreaErr3dToken.GetTokenCode(iClassChar);

        }
    }
    public override MellaRio.Core.Parser.Biff_Records.Formula.Ptg Offset(int iRowOffset, int iColOffset, int iRgceRow, int iRgceCol, System.Drawing.Rectangle cellRange, int sheetIndex, System.Drawing.Rectangle formulaRange, out bool bChanged, MellaRio.Core.Spreadsheet.XlsWorkbook book)
    {
        bChanged = false;
        // Only a token whose sheet index equals iRgceCol goes through the base offset logic. Every
        // other token comes back as an unchanged clone with bChanged left false.
        if (mvd == (ushort)iRgceCol)
        {
            Area3dToken res = (Area3dToken)base.Offset(sheetIndex, iColOffset, iRgceRow, sheetIndex, cellRange, sheetIndex, formulaRange, out bChanged, book);
            if (bChanged)
            {
                // The sheet index of the copy is rewritten only when the base logic reports a
                // change. An unchanged result keeps the original index.
                res.mvd = (ushort)sheetIndex;
            }
            return res;
        }
        else
        {
            return (MellaRio.Core.Parser.Biff_Records.Formula.Ptg)this.Clone();
        }
    }
    public override AreaToken ConvertToError()
    {
        unchecked
        {
            // The new error token copies this one and adds 2 to its token code (see the
            // AreaErr3dToken copy constructor).
            return new AreaErr3dToken(this);
        }
    }
    public string GetAreaString(MellaRio.Core.Spreadsheet.FormulaUtil util, int iRow, int iColumn, bool bAbsolute)
    {
        unchecked
        {
            // Uses the base four-argument ToString, so the text has no sheet prefix.
            return base.ToString(util, iRow, iColumn, bAbsolute);
        }
    }
    protected void SetSheetReference(string strExternBookName, MellaRio.Core.IWorkbook workbook)
    {
        MellaRio.Core.Spreadsheet.XlsWorkbook book = (MellaRio.Core.Spreadsheet.XlsWorkbook)workbook;
        // Surrounding single quotes are stripped before lookup, so 'My Sheet' is registered as My
        // Sheet. A name quoted on only one side is passed as it is.
        if (strExternBookName[0] == '\'' && strExternBookName[strExternBookName.Length - 1] == '\'')
        {
            strExternBookName = strExternBookName.Substring(1, strExternBookName.Length - 2);
        }
        try
        {
            // AddSheetReference returns the index stored for the sheet, and the ushort cast
            // narrows it to 16 bits. An ArgumentException from the lookup surfaces to callers as
            // FormulaException2.
            mvd = (ushort)book.AddSheetReference(strExternBookName);
        }
        catch (global::System.ArgumentException)
        {
            throw new FormulaException2();
        }
    }
    protected void ParseCellRange(global::System.Text.RegularExpressions.Match match, MellaRio.Core.IWorkbook workbook)
    {
        string sExtBookName = match.Groups[""].Value,
                        first_col = match.Groups[""].Value,
                        first_row = match.Groups[""].Value,
                        last_col = match.Groups[""].Value,
                        last_row = match.Groups[""].Value;

        // The area coordinates are filled first and the sheet is registered afterward, so a
        // FormulaException2 from SetSheetReference is thrown after the coordinates have already
        // been set on this token.
        this.mvb(0, 0, first_row, first_col, last_row, last_col, false, workbook);
        this.SetSheetReference(sExtBookName, workbook);
    }
    public override void InfillPTG(MellaRio.Core.Parser.Biff_Records.DataProvider Provider, ref int iOffset, MellaRio.ExcelVersion version)
    {
        unchecked
        {
            // The sheet index comes first in the stream, matching the layout ToByteArray produces.
            // iOffset advances past it before the base reads the area fields.
            mvd = Provider.ReadUInt16(iOffset);
            iOffset += 2;
            base.InfillPTG(Provider, ref iOffset, version);
        }
    }
    public static MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken GetTokenCode(int iFunctionClass)
    {
        // Maps function class 1, 2 or 3 to the matching tArea3d code. GetFunctionClass below is
        // its exact inverse, and both throw for anything outside that set.
        switch (iFunctionClass)
        {
            case 0x1:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tArea3d1;
            case 0x2:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tArea3d2;
            case 0x3:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tArea3d3;
            default:
                throw new System.ArgumentOutOfRangeException(nameof(iFunctionClass), "");

        }
    }
    public static int GetFunctionClass(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken tokenCode)
    {
        switch (tokenCode)
        {
            case MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tArea3d1:
                return 0x1;
            case MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tArea3d2:
                return 0x2;
            case MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tArea3d3:
                return 0x3;
            default:
                throw new System.ArgumentOutOfRangeException(nameof(tokenCode));
        }
    }
    public MellaRio.Core.IXLSRange GetRange(MellaRio.Core.IWorkbook book, MellaRio.Core.IWorksheet sheet)
    {
        // The sheet argument is never read: it is replaced by the sheet found through the index,
        // and the result stays null when no sheet matches.
        if (null == book)
        {
            throw new global::System.ArgumentNullException("");
        }
        MellaRio.Core.Spreadsheet.XlsWorkbook impl = (MellaRio.Core.Spreadsheet.XlsWorkbook)book;
        MellaRio.Core.IXLSRange res = null;

        if (impl.IsExternalReference(mvd))
        {
            MellaRio.Core.Spreadsheet.XlsExternWorksheet externSheet = impl.GetExternWorksheet(mvd);
            // Each of the four stored coordinates is raised by one before use, so a stored 0 is
            // passed as 1 to both ExternalRange and the sheet indexer.
            res = new ExternalRange(externSheet, mup() + 1, mus() + 1, muu() + 1, muv() + 1);
        }
        else
        {
            sheet = impl.GetSheetByReference(mvd, false);
            if (sheet != null)
            {
                res = sheet[mup() + 1, mus() + 1, muu() + 1, muv() + 1];
            }
        }
        return res;

    }

}
