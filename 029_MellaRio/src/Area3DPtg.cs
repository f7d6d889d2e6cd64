/*
 * Area3DPtg is a formula token for a rectangular cell area on a sheet chosen by a stored sheet
 * reference index. It can be built by parsing the binary token stream (InfillPTG), by parsing text
 * such as a sheet-qualified range, or from explicit bounds. ToByteArray and InfillPTG share one
 * layout: the token byte, then the two-byte sheet index, then the base area fields. When rendered
 * or resolved, the index is looked up in the parent XlsWorkbook to get a sheet name, a local range
 * or an external range.
 */
using System;
using System.Drawing;
using System.Globalization;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using System.Text.RegularExpressions;

[FormulaTokenAttribute(FormulaToken.tArea3d1)]
[FormulaTokenAttribute(FormulaToken.tArea3d2)]
[FormulaTokenAttribute(FormulaToken.tArea3d3)]
[CLSCompliant(false)]
internal class Area3DPtg : AreaPtg, IFormulaRenderer, IRangeResolver
{
    /// <summary>
    /// Sheet reference index into the workbook's reference table, not a worksheet position; the
    /// workbook resolves it in ToString and GetRange.
    /// </summary>
    private ushort m_sheetIndex;

    #region Constructors
    public Area3DPtg()
    {
    }

    public Area3DPtg(DataProvider array, int position, ExcelVersion version)
        : base(array, position, version)
    {
    }

    public Area3DPtg(string arg, IWorkbook book)
    {
        // The whole string must match; a match on only part of it counts as failure.
        Match match = FormulaUtil.CellRange3DRegex.Match(arg);
        if (!match.Success || match.Value != arg)
        {
            // The second pattern is accepted only when capture groups 2 and 3 hold the same text.
            match = FormulaUtil.CellRange3DRegex2.Match(arg);
            if (!match.Success || match.Value != arg
                || match.Groups[2].Value != match.Groups[3].Value)
            {
                // Reached when neither pattern matches the whole argument.
                throw new ArgumentException("arg");
            }
        }
        Init(match, book);
    }

    public Area3DPtg(Area3DPtg token)
        : base(token)
    {
        this.m_sheetIndex = token.m_sheetIndex;
    }

    public Area3DPtg(int sheetIndex, int firstRow, int firstColumn, int lastRow, int lastColumn, byte firstFlags, byte lastFlags)
        : base(firstRow, firstColumn, lastRow, lastColumn, firstFlags, lastFlags)
    {
        this.m_sheetIndex = (ushort)sheetIndex;
    }

    public Area3DPtg(int row, int column, int sheetIndex, string column1, string row1, string column2, string row2,
                        bool absCol, IWorkbook book)
        : base(row, column, column1, row1, column2, row2, absCol, book)
    {
        this.m_sheetIndex = (ushort)sheetIndex;
    }
    #endregion

    [System.CLSCompliant(false)]
    public UInt16 Identifier
    {
        get
        {
            return m_sheetIndex;
        }
        set { m_sheetIndex = value; }
    }

    public UInt16 SheetIndex
    {
        set
        {
            m_sheetIndex = value;
        }
    }

    /// <summary>
    /// The extra two bytes hold the sheet index.
    /// </summary>
    public override int GetSize(ExcelVersion version)
    {
        return base.GetSize(version) + 2;
    }

    public override byte[] ToByteArray(ExcelVersion version)
    {
        // Byte 0 is the token code and stays in place.
        byte[] arrRet = base.ToByteArray(version);
        // Moves bytes 1 through Length-3 up by two to free bytes 1 and 2; the last two bytes of
        // the base array are overwritten by the move. For a 10-byte array, bytes 1..7 move to
        // 3..9.
        Buffer.BlockCopy(arrRet, 1, arrRet, 3, arrRet.Length - 3);
        // Fills the freed bytes with the sheet index, matching the order InfillPTG reads.
        BitConverter.GetBytes(this.m_sheetIndex).CopyTo(arrRet, 1);

        return arrRet;
    }

    public override string ToString(FormulaUtil util, int row, int column, bool isA1Style, NumberFormatInfo nfi, bool isMultiCellArgUsed)
    {
        string strBase = base.ToString(util, row, column, isA1Style, nfi, isMultiCellArgUsed);
        string strSheet;

        if (util == null)
        {
            strSheet = "Sheet" + this.m_sheetIndex + "!";
        }
        else
        {
            // A null name gives an empty prefix, so only the base area text is returned.
            strSheet = ((XlsWorkbook)util.ParentWorkbook).GetSheetNameByReference(this.m_sheetIndex, false);
            if (strSheet != null)
            {
                // Each '#' in the sheet name is doubled before the name is wrapped in single
                // quotes.
                if (strSheet.IndexOf("#") != -1)
                    strSheet = strSheet.Replace("#", "##");
                strSheet = "'" + strSheet + "'";
            }
            else
            {
                strSheet = string.Empty;
            }
        }
        return strSheet + strBase;
    }

    public override int GetAreaIndex()
    {
        return CodeFromToken(TokenCode);
    }

    /// <summary>
    /// Returns the AreaErr3dPtg token with the same 1..3 code as this token's own code.
    /// </summary>
    public override FormulaToken GetFormulaToken()
    {
        int code = GetAreaIndex();
        return AreaErr3dPtg.TokenFromCode(code);
    }

    public override Ptg Offset(int parentRow, int parentColumn, int dRow, int dColumn, Rectangle rectSharedSource,
                                  int newTokenRow, Rectangle rectSharedTarget, out bool isValueChanged,
                                  XlsWorkbook book)
    {
        isValueChanged = false;

        if (m_sheetIndex != (ushort)dColumn)
            return (Ptg)Clone();
        Area3DPtg arg = (Area3DPtg)base.Offset(newTokenRow, parentColumn, dRow, newTokenRow, rectSharedSource,
                                               newTokenRow, rectSharedTarget, out isValueChanged, book);
        if (isValueChanged)
            arg.m_sheetIndex = (ushort)newTokenRow;
        return arg;
    }

    public override Ptg ConvertToError()
    {
        // Replaces this area with an error token built from it.
        return new AreaErr3dPtg(this);
    }

    public string RenderFormula(FormulaUtil util, int row, int column, bool isA1Style)
    {
        // Gives the area text without any sheet prefix, unlike ToString.
        return base.ToString(util, row, column, isA1Style);
    }

    protected void Init(string tokenCode, IWorkbook book)
    {
        int length = tokenCode.Length;

        // Quotes are stripped only when the name both starts and ends with one.
        if (tokenCode[0] == '\'')
        {
            if (tokenCode[length - 1] == '\'')
            {
                tokenCode = tokenCode.Substring(1, length - 2);
            }
        }
        XlsWorkbook wb = (XlsWorkbook)book;

        try
        {
            // The workbook returns the reference index for the sheet name; its ArgumentException
            // is rethrown as FormulaArgumentException.
            this.m_sheetIndex = (ushort)wb.AddSheetReference(tokenCode);
        }
        catch (ArgumentException)
        {
            throw new FormulaArgumentException();
        }
    }

    protected void Init(Match match, IWorkbook book)
    {
        string sheet1 = match.Groups[2].Value;
        string column1 = match.Groups[4].Value;
        string row1 = match.Groups[5].Value;
        string column2 = match.Groups[6].Value;
        string row2 = match.Groups[7].Value;

        // Bounds are parsed before the sheet is registered, so bad addresses fail before a sheet
        // reference is added.
        ParseAddresses(0, 0, column1, row1, column2, row2, false, book);

        Init(sheet1, book);
    }

    public override void InfillPTG(DataProvider array, ref int iOffset, ExcelVersion version)
    {
        // The sheet index comes before the base fields in the stream, so it must be read first.
        this.m_sheetIndex = array.ReadUInt16(iOffset);
        iOffset += 2;
        base.InfillPTG(array, ref iOffset, version);
    }

    /// <summary>
    /// CodeFromToken and TokenFromCode are inverses over codes 1 to 3; any other value throws.
    /// </summary>
    public static int CodeFromToken(FormulaToken token)
    {
        switch (token)
        {
            case FormulaToken.tArea3d1:
                return 1;
            case FormulaToken.tArea3d2:
                return 2;
            case FormulaToken.tArea3d3:
                return 3;
            default:
                throw new ArgumentOutOfRangeException("token");
        }
    }

    public static FormulaToken TokenFromCode(int code)
    {
        switch (code)
        {
            case 1:
                return FormulaToken.tArea3d1;
            case 2:
                return FormulaToken.tArea3d2;
            case 3:
                return FormulaToken.tArea3d3;
        }
        throw new ArgumentOutOfRangeException("token", "value");
    }

    public IXLSRange GetRange(IWorkbook book, IWorksheet sheet)
    {
        if (book == null)
            throw new ArgumentNullException("book");

        XlsWorkbook wb = (XlsWorkbook)book;
        IXLSRange rangeRet = null;
        // An external reference gives an ExternalRange, and the sheet argument is not used for it.
        if (wb.IsExternalReference(this.m_sheetIndex))
        {
            XlsExternWorksheet wsExternal = wb.GetExternWorksheet(this.m_sheetIndex);
            // Bounds are stored zero-based, while ranges take one-based indexes, hence the +1 on
            // each.
            rangeRet = new ExternalRange(wsExternal, FirstRow + 1, FirstColumn + 1, LastRow + 1, LastColumn + 1);
        }
        else
        {
            sheet = wb.GetSheetByReference(this.m_sheetIndex, false);
            // An index that names no sheet gives a null result.
            if (sheet == null)
                return rangeRet;

            // Swapping writes back into the token, so reversed bounds stay normalized after this
            // call. For columns 5..2, the bounds become 2..5.
            if (FirstColumn > LastColumn)
            {
                int column = FirstColumn;
                FirstColumn = LastColumn;
                LastColumn = column;
            }

            if (FirstRow > LastRow)
            {
                int row = FirstRow;
                FirstRow = LastRow;
                LastRow = row;
            }

            rangeRet = sheet[FirstRow + 1, FirstColumn + 1, LastRow + 1, LastColumn + 1];
        }
        return rangeRet;
    }
}
