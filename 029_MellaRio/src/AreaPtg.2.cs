/*
 * Holds a rectangular cell-area formula token as zero-based first and last row and column indexes
 * plus two flag bytes, where bit 0x80 marks the row as relative and bit 0x40 the column. InfillPTG
 * reads the token and ToByteArray writes it, using a 9-byte layout for the 97–2003 format and a
 * 19-byte layout for 2007–2013. ToString renders the area as A1 or R1C1 text, and an area spanning
 * every column or every row of the workbook is printed as a whole-row or whole-column reference.
 * Offset shifts the relative parts for a copy, while MoveCells sorts a cut-and-paste into
 * whole-area, row-only, column-only or single-corner moves. Those moves either edit this token in
 * place or return a new 3D token or a replacement token from GetFormulaToken. The workbook's
 * MaxRowCount and MaxColumnCount set the bounds used by every bounds check.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Registered for the three area token codes tArea1, tArea2 and tArea3; AreaIndexOf and
/// TokenFromAreaIndex map these to the indexes 1, 2 and 3 and back.
/// </summary>
[FormulaTokenAttribute(FormulaToken.tArea1)]
[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tArea3)]
[FormulaTokenAttribute(FormulaToken.tArea2)]
internal class AreaPtg : Ptg, FormulaHolder, IFormulaCopyable
{
    #region Fields

    /// <summary>
    /// Zero-based row of the top edge; GetRange and ToString add 1 when building 1-based addresses.
    /// </summary>
    private int firstRow;
    private int lastRow;
    private int firstColumn;
    /// <summary>
    /// Flag byte for the first corner: bit 0x80 is the row-relative flag and bit 0x40 the
    /// column-relative flag, read through FirstRowRelative and FirstColumnRelative.
    /// </summary>
    protected byte firstFlags;
    private int lastColumn;
    /// <summary>
    /// Flag byte for the last corner, using the same bit layout as firstFlags.
    /// </summary>
    protected byte lastFlags;

    #endregion

    #region ctor

    public AreaPtg()
    {
    }

    /// <summary>
    /// Parses text that matches FormulaUtil.CellRangeRegex and reads its named groups; when the
    /// match fails it throws ArgumentException. Parsing runs in A1 mode with base row and column 0.
    /// </summary>
    public AreaPtg(string cellRange, IWorkbook workbook)
    {
        var match = FormulaUtil.CellRangeRegex.Match(cellRange);
        string firstCellName = match.Groups["cell1"].Value;
        string firstSheetName = match.Groups["worksheet1"].Value;
        string lastCellName = match.Groups["cell2"].Value;
        string lastSheetName = match.Groups["worksheet2"].Value;
        if (match.Success == false)
        {
            throw new ArgumentException();
        }
        ParseAddresses(0, 0, firstSheetName, firstCellName, lastSheetName, lastCellName, false, workbook);
    }

    /// <summary>
    /// Leaves reading to the base constructor, which is given the stream, the start index and the
    /// file version.
    /// </summary>
    public AreaPtg(DataProvider sheetStream, int currentIndex, ExcelVersion version)
        : base(sheetStream, currentIndex,version)
    {
    }

    /// <summary>
    /// Copies all six fields, so the new token covers the same area and keeps the same relative
    /// flags.
    /// </summary>
    public AreaPtg(AreaPtg ptg)
    {
        firstRow = ptg.firstRow;
        lastRow = ptg.lastRow;
        firstColumn = ptg.firstColumn;
        firstFlags = ptg.firstFlags;
        lastColumn = ptg.lastColumn;
        lastFlags = ptg.lastFlags;
    }

    /// <summary>
    /// Takes the flag bytes as they are, so the caller sets the 0x80 and 0x40 relative bits
    /// directly.
    /// </summary>
    public AreaPtg(int firstRow, int firstColumn, int lastRow, int lastColumn, byte firstFlags, byte lastFlags)
    {
        this.firstRow = firstRow;
        this.lastRow = lastRow;
        this.firstColumn = firstColumn;
        this.lastColumn = lastColumn;
        this.firstFlags = firstFlags;
        this.lastFlags = lastFlags;
    }

    /// <summary>
    /// The row and column arguments are the formula cell's position, which ParseAddresses uses as
    /// the base for resolving relative R1C1 parts.
    /// </summary>
    public AreaPtg(int row, int column, string firstRowText, string firstColumnText,
                   string lastRowText, string lastColumnText, bool isR1C1, IWorkbook workbook)
    {
        ParseAddresses(row, column, firstRowText, firstColumnText, lastRowText, lastColumnText, isR1C1, workbook);
    }

    #endregion

    #region Properties

    public int FirstRow
    {
        get { return firstRow; }
        set { firstRow = value; }
    }

    public bool FirstRowRelative
    {
        get { return RelativeRefPtg.GetBit(firstFlags, 0x80); }
        set { firstFlags = RelativeRefPtg.SetBit(firstFlags, 0x80, value); }
    }

    public bool FirstColumnRelative
    {
        get { return RelativeRefPtg.GetBit(firstFlags, 0x40); }
        set { firstFlags = RelativeRefPtg.SetBit(firstFlags, 0x40, value); }
    }

    public int FirstColumn
    {
        get { return firstColumn; }
        set { firstColumn = value; }
    }

    public int LastRow
    {
        get { return lastRow; }
        set { lastRow = value; }
    }

    public bool LastRowRelative
    {
        get { return RelativeRefPtg.GetBit(lastFlags, 0x80); }
        set { lastFlags = RelativeRefPtg.SetBit(lastFlags, 0x80, value); }
    }

    public bool LastColumnRelative
    {
        get { return RelativeRefPtg.GetBit(lastFlags, 0x40); }
        set { lastFlags = RelativeRefPtg.SetBit(lastFlags, 0x40, value); }
    }

    public int LastColumn
    {
        get { return lastColumn; }
        set { lastColumn = value; }
    }

    protected byte FirstFlags
    {
        get { return firstFlags; }
        set { firstFlags = value; }
    }

    protected byte LastFlags
    {
        get { return lastFlags; }
        set { lastFlags = value; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Resolves each part against the base row or column and records whether that part is relative.
    /// Columns go through ParseRowOrColumn and rows through ReadBaseValue. The flags are set one
    /// part at a time, because the single isRelative variable is overwritten by each call.
    /// </summary>
    protected void ParseAddresses(int row, int column,
                                  string firstRowText, string firstColumnText,
                                  string lastRowText, string lastColumnText,
                                  bool isR1C1, IWorkbook workbook)
    {
        bool isRelative;

        int firstColumnIndex = RelativeRefPtg.ParseRowOrColumn(column, firstColumnText, isR1C1, out isRelative);
        FirstColumnRelative = isRelative;
        int firstRowIndex = RelativeRefPtg.ReadBaseValue(row, firstRowText, isR1C1, out isRelative);
        FirstRowRelative = isRelative;
        int lastColumnIndex = RelativeRefPtg.ParseRowOrColumn(column, lastColumnText, isR1C1, out isRelative);
        LastColumnRelative = isRelative;
        int lastRowIndex = RelativeRefPtg.ReadBaseValue(row, lastRowText, isR1C1, out isRelative);
        LastRowRelative = isRelative;

        // When both row indexes are -1, the area becomes every row from 0 to MaxRowCount - 1; for
        // example, a MaxRowCount of 65536 gives rows 0..65535. Because of the else, at most one of
        // the two fills runs.
        if (firstRowIndex == -1 && lastRowIndex == -1)
        {
            firstRowIndex = 0;
            lastRowIndex = workbook.MaxRowCount - 1;
        }
        else if (firstColumnIndex == -1 && lastColumnIndex == -1)
        {
            firstColumnIndex = 0;
            lastColumnIndex = workbook.MaxColumnCount - 1;
        }

        firstRow = firstRowIndex;
        lastRow = lastRowIndex;
        firstColumn = firstColumnIndex;
        lastColumn = lastColumnIndex;
    }

    /// <summary>
    /// Maps this token's code to 1, 2 or 3, and throws through AreaIndexOf for any code that is not
    /// tArea1–3.
    /// </summary>
    public virtual int GetAreaIndex()
    {
        return AreaIndexOf(TokenCode);
    }

    /// <summary>
    /// Turns the area index into a token code through AreaErrPtg.GetTokenCode; callers use that
    /// code to build a replacement when a move or offset leaves the sheet.
    /// </summary>
    public virtual FormulaToken GetFormulaToken()
    {
        int index = GetAreaIndex();
        return AreaErrPtg.GetTokenCode(index);
    }

    /// <summary>
    /// True only when the area is a single row and SpansAllColumns also holds.
    /// </summary>
    protected bool IsSingleRowFullWidth(IWorkbook workbook)
    {
        if (FirstRow == LastRow)
        {
            return SpansAllColumns(workbook);
        }
        return false;
    }

    /// <summary>
    /// True when the area runs from column 0 to MaxColumnCount - 1 and both row parts have the same
    /// relative setting; a null workbook always gives false. For example, with 256 columns the area
    /// must cover columns 0..255.
    /// </summary>
    protected bool SpansAllColumns(IWorkbook workbook)
    {
        if (workbook == null)
        {
            return false;
        }
        if (FirstRowRelative != LastRowRelative)
        {
            return false;
        }
        if (FirstColumn != 0)
        {
            return false;
        }
        return LastColumn == workbook.MaxColumnCount - 1;
    }

    /// <summary>
    /// Works like SpansAllColumns with rows and columns swapped: it needs rows 0 to MaxRowCount - 1
    /// and matching column relative flags.
    /// </summary>
    protected bool SpansAllRows(IWorkbook workbook)
    {
        if (workbook == null)
        {
            return false;
        }
        if (FirstColumnRelative != LastColumnRelative)
        {
            return false;
        }
        if (FirstRow != 0)
        {
            return false;
        }
        return LastRow == workbook.MaxRowCount - 1;
    }

    protected bool IsSingleColumnFullHeight(IWorkbook workbook)
    {
        if (FirstColumn == LastColumn)
        {
            return SpansAllRows(workbook);
        }
        return false;
    }

    /// <summary>
    /// Returns a new AreaErrPtg built from this instance; ClampToSheet uses it when the area does
    /// not fit the 97–2003 limits.
    /// </summary>
    public virtual AreaPtg CreateCopy()
    {
        return new AreaErrPtg(this);
    }

    /// <summary>
    /// Reads the fields at offset and advances offset past them. The 97–2003 layout uses 16-bit
    /// rows and 8-bit columns and flags, for 8 bytes. The 2007–2013 layout uses 32-bit rows and
    /// columns with 8-bit flags, for 18 bytes. Any other version throws NotImplementedException.
    /// </summary>
    public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
    {
        if (version == ExcelVersion.Version97to2003)
        {
            firstRow = provider.ReadUInt16(offset);
            offset += 2;
            lastRow = provider.ReadUInt16(offset);
            offset += 2;
            firstColumn = provider.ReadByte(offset++);
            firstFlags = provider.ReadByte(offset++);
            lastColumn = provider.ReadByte(offset++);
            lastFlags = provider.ReadByte(offset++);
            return;
        }
        if (version == ExcelVersion.Version2007
            || version == ExcelVersion.Version2010
            || version == ExcelVersion.Version2013)
        {
            firstRow = provider.ReadInt32(offset);
            offset += 4;
            lastRow = provider.ReadInt32(offset);
            offset += 4;
            firstColumn = provider.ReadInt32(offset);
            offset += 4;
            firstFlags = provider.ReadByte(offset++);
            lastColumn = provider.ReadInt32(offset);
            offset += 4;
            lastFlags = provider.ReadByte(offset++);
            return;
        }
        throw new NotImplementedException();
    }

    /// <summary>
    /// The inverse of AreaIndexOf: 1, 2 and 3 map to tArea1, tArea2 and tArea3, and any other index
    /// throws ArgumentOutOfRangeException.
    /// </summary>
    public static FormulaToken TokenFromAreaIndex(int index)
    {
        switch (index)
        {
            case 1:
                return FormulaToken.tArea1;
            case 2:
                return FormulaToken.tArea2;
            case 3:
                return FormulaToken.tArea3;
        }
        throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("", 8));
    }

    public static int AreaIndexOf(FormulaToken token)
    {
        if (token == FormulaToken.tArea1)
        {
            return 1;
        }
        if (token == FormulaToken.tArea2)
        {
            return 2;
        }
        if (token == FormulaToken.tArea3)
        {
            return 3;
        }
        throw new ArgumentOutOfRangeException(RecordTableEnumerator.GetString("", 15));
    }

    /// <summary>
    /// The size counts the token byte plus the field layout used by InfillPTG: 1 + 2 + 2 + 1 + 1 +
    /// 1 + 1 = 9 for 97–2003, and 1 + 4 + 4 + 4 + 1 + 4 + 1 = 19 for 2007–2013.
    /// </summary>
    public override int GetSize(ExcelVersion version)
    {
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                return 9;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
                return 19;
        }
        throw new ArgumentOutOfRangeException("version");
    }

    /// <summary>
    /// A null formulaUtil gives a null workbook, so both span checks are false and the general
    /// corner-to-corner form is used. The whole-row and whole-column checks are made before the
    /// R1C1 check, so a full-width area prints only its row numbers.
    /// </summary>
    public override string ToString(FormulaUtil formulaUtil, int row, int column, bool isR1C1, System.Globalization.NumberFormatInfo numberFormatInfo, bool isForSerialization)
    {
        XlsWorkbook workbook = formulaUtil != null ? (XlsWorkbook)formulaUtil.ParentWorkbook : null;
        bool isWholeRows = SpansAllColumns(workbook);
        bool isWholeColumns = SpansAllRows(workbook);

        if (isWholeRows && isR1C1)
        {
            return RelativeRefPtg.ConvertToR1C1(row, RecordTableEnumerator.GetString("", 14), FirstRow, FirstRowRelative)
                   + RecordTableEnumerator.GetString("", 14)
                   + RelativeRefPtg.ConvertToR1C1(row, RecordTableEnumerator.GetString("", 14), LastRow, FirstRowRelative);
        }
        if (isWholeColumns && isR1C1)
        {
            return RelativeRefPtg.ConvertToR1C1(column, RecordTableEnumerator.GetString("", 14), FirstColumn, FirstColumnRelative)
                   + RecordTableEnumerator.GetString("", 14)
                   + RelativeRefPtg.ConvertToR1C1(column, RecordTableEnumerator.GetString("", 14), LastColumn, FirstColumnRelative);
        }
        // In A1 mode, a whole-row area prints 1-based row numbers; for example, rows 4..6 print as
        // 5 and 7 joined by the table strings.
        if (isWholeRows)
        {
            return RecordTableEnumerator.GetString("", 14) + (FirstRow + 1).ToString()
                   + RecordTableEnumerator.GetString("", 14) + (LastRow + 1).ToString();
        }
        // A whole-column area prints its column names through ColumnLetterConverter, with the
        // zero-based index shifted by one.
        if (isWholeColumns)
        {
            return RecordTableEnumerator.GetString("", 14) + ColumnLetterConverter.GetColumnName(FirstColumn + 1)
                   + RecordTableEnumerator.GetString("", 14) + ColumnLetterConverter.GetColumnName(LastColumn + 1);
        }
        // The general case renders each corner separately, using its own relative flags and the
        // formula cell position.
        return RelativeRefPtg.ToString(row, column, FirstRow, FirstColumn, FirstRowRelative, FirstColumnRelative, isR1C1)
               + RecordTableEnumerator.GetString("", 14)
               + RelativeRefPtg.ToString(row, column, LastRow, LastColumn, LastRowRelative, LastColumnRelative, isR1C1);
    }

    /// <summary>
    /// Fills the buffer from base.ToByteArray starting after the token byte at index 0. In the
    /// 97–2003 branch, an area beyond row 65535 or column 255 has its token byte replaced by
    /// GetFormulaToken's code, and the values are still cast into 16-bit and 8-bit fields. The last
    /// flag byte is written after the switch at index 8 or index 18, matching the sizes from
    /// GetSize.
    /// </summary>
    public override byte[] ToByteArray(ExcelVersion version)
    {
        var arr = base.ToByteArray(version);
        var startIndex = 1;
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                if (firstRow > 65535 || lastRow > 65535 || firstColumn > 255 || lastColumn > 255)
                {
                    arr[0] = (byte)GetFormulaToken();
                }
                BitConverter.GetBytes((ushort)firstRow).CopyTo(arr, startIndex);
                startIndex += 2;
                BitConverter.GetBytes((ushort)lastRow).CopyTo(arr, startIndex);
                startIndex += 2;
                arr[startIndex++] = (byte)firstColumn;
                arr[startIndex++] = firstFlags;
                arr[startIndex++] = (byte)lastColumn;
                break;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
                BitConverter.GetBytes(firstRow).CopyTo(arr, startIndex);
                startIndex += 4;
                BitConverter.GetBytes(lastRow).CopyTo(arr, startIndex);
                startIndex += 4;
                BitConverter.GetBytes(firstColumn).CopyTo(arr, startIndex);
                startIndex += 4;
                arr[startIndex++] = firstFlags;
                BitConverter.GetBytes(lastColumn).CopyTo(arr, startIndex);
                startIndex += 4;
                break;
        }
        arr[startIndex] = lastFlags;
        return arr;
    }

    /// <summary>
    /// Moves only the relative parts of each corner by the deltas and leaves absolute parts fixed.
    /// For example, a relative first row of 2 with deltaRow -5 becomes -3, which fails the bounds
    /// check.
    /// </summary>
    public override Ptg Offset(int deltaRow, int deltaCol, XlsWorkbook workbook)
    {
        var ptg = (AreaPtg)base.Offset(deltaRow, deltaCol, workbook);

        int row1Index = FirstRowRelative ? FirstRow + deltaRow : FirstRow;
        int column1Index = FirstColumnRelative ? FirstColumn + deltaCol : FirstColumn;
        int row2Index = LastRowRelative ? LastRow + deltaRow : LastRow;
        int column2Index = LastColumnRelative ? LastColumn + deltaCol : LastColumn;

        // If any shifted corner falls outside 0..MaxRowCount - 1 or 0..MaxColumnCount - 1, a
        // replacement token built from GetFormulaToken and this instance is returned instead of
        // the offset copy.
        if (row1Index < 0 || row1Index > workbook.MaxRowCount - 1
            || column1Index < 0 || column1Index > workbook.MaxColumnCount - 1
            || row2Index < 0 || row2Index > workbook.MaxRowCount - 1
            || column2Index < 0 || column2Index > workbook.MaxColumnCount - 1)
        {
            return FormulaUtil.CreatePtg(GetFormulaToken(), new object[] { this });
        }

        ptg.FirstRow = row1Index;
        ptg.FirstColumn = column1Index;
        ptg.LastRow = row2Index;
        ptg.LastColumn = column2Index;
        return ptg;
    }

    /// <summary>
    /// Handles a range move from sourceRect on sourceSheet to destRect on destSheet. A formula on
    /// the source sheet goes through MoveCells. A formula on a different destination sheet, whose
    /// own cell lies inside destRect, gets a 3D token shifted by the move distance. Every other
    /// case returns the token from base.Offset.
    /// </summary>
    public override Ptg Offset(int currentSheet, int row, int column, int sourceSheet, Rectangle sourceRect,
                               int destSheet, Rectangle destRect, out bool isChange, XlsWorkbook wb)
    {
        var ptg = (AreaPtg)base.Offset(currentSheet, row, column, sourceSheet, sourceRect, destSheet, destRect, out isChange, wb);
        if (currentSheet == sourceSheet)
        {
            return MoveCells(sourceSheet, sourceRect, destSheet, destRect, ref isChange, wb);
        }
        if (currentSheet != destSheet || sourceSheet == destSheet || !RectangleContains(destRect, row, column))
        {
            return ptg;
        }
        int rowOffset = destRect.Top - sourceRect.Top;
        int columnOffset = destRect.Left - sourceRect.Left;
        isChange = true;
        return ptg.ConvertTo3d(ptg, sourceSheet, sourceRect, destSheet, rowOffset, columnOffset);
    }

    /// <summary>
    /// Builds the relative-area counterpart: each relative part is stored as its distance from the
    /// formula cell, and absolute parts are kept as they are. For example, a relative FirstRow of
    /// 10 with rowIndex 4 is stored as 6. Rows of whole-column areas and columns of whole-row areas
    /// are never converted. Both flag bytes are copied unchanged.
    /// </summary>
    public override Ptg ConvertPtgToNPtg(IWorkbook workbook, int rowIndex, int columnIndex)
    {
        FormulaToken token = RelativeAreaPtg.GetAreaToken(GetAreaIndex());
        var ptg = (RelativeAreaPtg)FormulaUtil.CreatePtg(token);
        bool isWholeRows = SpansAllColumns(workbook);
        bool isWholeColumns = SpansAllRows(workbook);

        int row1 = FirstRowRelative && !isWholeColumns ? FirstRow - rowIndex : FirstRow;
        short firstColumnIndex = FirstColumnRelative && !isWholeRows
            ? (short)(FirstColumn - columnIndex)
            : (short)FirstColumn;
        int row2 = LastRowRelative && !isWholeColumns ? LastRow - rowIndex : LastRow;
        short lastColumnIndex = LastColumnRelative && !isWholeRows
            ? (short)(LastColumn - columnIndex)
            : (short)LastColumn;

        AreaPtg area = ptg;
        area.FirstRow = row1;
        ptg.FirstRow(firstColumnIndex);
        area.LastRow = row2;
        ptg.LastRow(lastColumnIndex);
        ptg.FirstFlags = FirstFlags;
        ptg.LastFlags = LastFlags;
        return ptg;
    }

    /// <summary>
    /// Converts full-width or full-height areas between the 2007 and 97–2003 sheet limits, editing
    /// this instance in place. Toward 97–2003, an area spanning the 2007 width or height is
    /// shortened to the 97 limit. Any other area larger than the 97 limits is replaced by
    /// CreateCopy.
    /// </summary>
    public AreaPtg ClampToSheet(bool toExcel97)
    {
        int maxRows2007;
        int maxColumns2007;
        int maxRows97;
        int maxColumns97;
        UtilityMethods.GetMaxRowColumnCount(out maxRows2007, out maxColumns2007, ExcelVersion.Version2007);
        UtilityMethods.GetMaxRowColumnCount(out maxRows97, out maxColumns97, ExcelVersion.Version97to2003);

        if (toExcel97)
        {
            if (FirstColumn == 0 && LastColumn == maxColumns2007 - 1)
            {
                LastColumn = maxColumns97 - 1;
                return this;
            }
            if (FirstRow == 0 && LastRow == maxRows2007 - 1)
            {
                LastRow = maxRows97 - 1;
                return this;
            }
            if (FirstColumn > maxColumns97 || LastColumn > maxColumns97
                || FirstRow > maxRows97 || LastRow > maxRows97)
            {
                return CreateCopy();
            }
            return this;
        }

        // Toward 2007 the reverse happens: an area spanning the full 97 width or height is
        // stretched to the 2007 limit. Only the first matching case applies.
        if (FirstColumn == 0 && LastColumn == maxColumns97 - 1)
        {
            LastColumn = maxColumns2007 - 1;
        }
        else if (FirstRow == 0 && LastRow == maxRows97 - 1)
        {
            LastRow = maxRows2007 - 1;
        }
        return this;
    }

    /// <summary>
    /// Throws ArgumentNullException for a null sheet. Reversed columns are swapped in place, so the
    /// token itself changes; rows are not swapped. The 1-based sheet indexer receives each
    /// zero-based index plus one.
    /// </summary>
    public IXLSRange GetRange(IWorkbook workbook, IWorksheet sheet)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 0));
        }
        if (FirstColumn > LastColumn)
        {
            int temp = LastColumn;
            LastColumn = FirstColumn;
            FirstColumn = temp;
        }
        return sheet[FirstRow + 1, FirstColumn + 1, LastRow + 1, LastColumn + 1];
    }

    /// <summary>
    /// These explicit interface members expose the area as a Rectangle, rebuild it from new bounds,
    /// or replace it through ConvertToError.
    /// </summary>
    Rectangle IBoundsProvider.GetBounds() => ToRectangle();
    Ptg FormulaHolder.CreatePtg(Rectangle bounds) => WithRectangle(bounds);
    Ptg FormulaHolder.CreatePtg() => ConvertToError();

    /// <summary>
    /// FromLTRB puts the last column and row in Right and Bottom, so the ends are inclusive cell
    /// indexes. For example, A1:C3 gives Left 0, Top 0, Right 2, Bottom 2, and a Width of 2.
    /// </summary>
    public Rectangle ToRectangle()
    {
        return Rectangle.FromLTRB(FirstColumn, FirstRow, LastColumn, LastRow);
    }

    /// <summary>
    /// The reverse of ToRectangle on a clone: Right and Bottom become the inclusive last column and
    /// row, and the original token is left unchanged.
    /// </summary>
    public Ptg WithRectangle(Rectangle rectangle)
    {
        var ptg = (AreaPtg)Clone();
        ptg.FirstColumn = rectangle.Left;
        ptg.LastColumn = rectangle.Right;
        ptg.FirstRow = rectangle.Top;
        ptg.LastRow = rectangle.Bottom;
        return ptg;
    }

    /// <summary>
    /// Builds a replacement token from GetFormulaToken and this instance. The same construction is
    /// used by Offset when an area leaves the sheet.
    /// </summary>
    public virtual Ptg ConvertToError()
    {
        FormulaToken token = GetFormulaToken();
        return FormulaUtil.CreatePtg(token, new object[] { this });
    }

    /// <summary>
    /// Keeps the token code when it is already one of tArea3d1–3; otherwise it maps the area index
    /// through Area3DPtg.TokenFromCode. Any other code makes AreaIndexOf throw.
    /// </summary>
    public Ptg ConvertTo3D(int sheetIndex)
    {
        Ptg ptg = new Area3DPtg(sheetIndex, FirstRow, FirstColumn, LastRow, LastColumn, FirstFlags, LastFlags);
        if (TokenCode == FormulaToken.tArea3d1
            || TokenCode == FormulaToken.tArea3d2
            || TokenCode == FormulaToken.tArea3d3)
        {
            ptg.TokenCode = TokenCode;
        }
        else
        {
            int index = AreaIndexOf(TokenCode);
            ptg.TokenCode = Area3DPtg.TokenFromCode(index);
        }
        return ptg;
    }

    #endregion

    #region Moving Range Methods

    /// <summary>
    /// Only an area lying fully inside sourceRect follows the move to destSheet with the given
    /// offsets; any other area keeps its coordinates and stays on sheetIndex. Either way a 3D token
    /// is created with both flag bytes carried over.
    /// </summary>
    private Ptg ConvertTo3d(AreaPtg area, int sheetIndex, Rectangle sourceRect, int destSheet, int rowOffset, int columnOffset)
    {
        int resultSheet = sheetIndex;
        bool isInside = RangeContains(sourceRect);
        int row1Index = area.FirstRow;
        int column1Index = area.FirstColumn;
        int row2Index = area.LastRow;
        int column2Index = area.LastColumn;
        if (isInside)
        {
            resultSheet = destSheet;
            row1Index += rowOffset;
            column1Index += columnOffset;
            row2Index += rowOffset;
            column2Index += columnOffset;
        }
        FormulaToken token = Area3DPtg.TokenFromCode(GetAreaIndex());
        return FormulaUtil.CreatePtg(token, new object[]
        {
            resultSheet, row1Index, column1Index, row2Index, column2Index, firstFlags, lastFlags
        });
    }

    /// <summary>
    /// True when both the first corner and the last corner lie in cellRange, as judged by
    /// RectangleContains.
    /// </summary>
    private bool RangeContains(Rectangle cellRange)
    {
        if (RectangleContains(cellRange, FirstRow, FirstColumn))
        {
            return RectangleContains(cellRange, LastRow, LastColumn);
        }
        return false;
    }

    /// <summary>
    /// Shifts the whole area by both offsets. When the shifted area fails this bounds test, a
    /// replacement token is built from GetFormulaToken and the area's text. A move to another sheet
    /// returns a new 3D token, while a same-sheet move edits this instance. isChange is set only on
    /// the two success paths.
    /// </summary>
    private Ptg MoveArea(int sourceSheet, int destSheet, int rowOffset, int columnOffset, ref bool isChange, XlsWorkbook wb)
    {
        if (lastRow + rowOffset < 0
            || firstColumn + columnOffset < 0
            || lastRow + rowOffset > wb.MaxRowCount - 1
            || lastColumn + columnOffset > wb.MaxColumnCount - 1)
        {
            return FormulaUtil.CreatePtg(GetFormulaToken(), ToString(wb.FormulaUtil), wb);
        }
        if (sourceSheet != destSheet)
        {
            isChange = true;
            FormulaToken token = Area3DPtg.TokenFromCode(GetAreaIndex());
            return FormulaUtil.CreatePtg(token, new object[]
            {
                destSheet,
                firstRow + rowOffset,
                firstColumn + columnOffset,
                lastRow + rowOffset,
                lastColumn + columnOffset,
                firstFlags,
                lastFlags
            });
        }
        firstRow += rowOffset;
        lastRow += rowOffset;
        firstColumn += columnOffset;
        lastColumn += columnOffset;
        isChange = true;
        return this;
    }

    /// <summary>
    /// Moves only the top-left corner. A corner pushed off the sheet gives a replacement token
    /// built from GetFormulaToken and ToString(). A corner that would pass the last row or column
    /// leaves the token unchanged and isChange untouched.
    /// </summary>
    private Ptg MoveFirstCorner(int sourceSheet, int destSheet, int rowOffset, int columnOffset, ref bool isChange, IWorkbook workbook)
    {
        int row1Index = firstRow + rowOffset;
        int column1Index = firstColumn + columnOffset;
        if (row1Index < 0 || column1Index < 0
            || row1Index > workbook.MaxRowCount - 1
            || column1Index > workbook.MaxColumnCount - 1)
        {
            return FormulaUtil.CreatePtg(GetFormulaToken(), ToString());
        }
        if (row1Index > lastRow || column1Index > lastColumn)
        {
            return this;
        }
        if (sourceSheet != destSheet)
        {
            isChange = true;
            FormulaToken token = Area3DPtg.TokenFromCode(GetAreaIndex());
            return FormulaUtil.CreatePtg(token, new object[]
            {
                destSheet, row1Index, column1Index, lastRow, lastColumn, firstFlags, lastFlags
            });
        }
        firstRow = row1Index;
        firstColumn = column1Index;
        isChange = true;
        return this;
    }

    /// <summary>
    /// The mirror of MoveFirstCorner for the bottom-right corner: it refuses to move above the
    /// first row or left of the first column.
    /// </summary>
    private Ptg MoveLastCorner(int sourceSheet, int destSheet, int rowOffset, int columnOffset, ref bool isChange, IWorkbook workbook)
    {
        int row2Index = lastRow + rowOffset;
        int column2Index = lastColumn + columnOffset;
        if (row2Index < 0 || column2Index < 0
            || row2Index > workbook.MaxRowCount - 1
            || column2Index > workbook.MaxColumnCount - 1)
        {
            return FormulaUtil.CreatePtg(GetFormulaToken(), ToString());
        }
        if (row2Index < firstRow || column2Index < firstColumn)
        {
            return this;
        }
        if (sourceSheet != destSheet)
        {
            isChange = true;
            FormulaToken token = Area3DPtg.TokenFromCode(GetAreaIndex());
            return FormulaUtil.CreatePtg(token, new object[]
            {
                destSheet, firstRow, firstColumn, row2Index, column2Index, firstFlags, lastFlags
            });
        }
        lastRow = row2Index;
        lastColumn = column2Index;
        isChange = true;
        return this;
    }

    /// <summary>
    /// Checks both ends of the area's top row against range.
    /// </summary>
    private bool ColumnContains(Rectangle range)
    {
        if (RectangleContains(range, FirstRow, FirstColumn))
        {
            return RectangleContains(range, FirstRow, LastColumn);
        }
        return false;
    }

    /// <summary>
    /// Checks both ends of the area's bottom row against range.
    /// </summary>
    private bool RowContains(Rectangle range)
    {
        if (RectangleContains(range, LastRow, FirstColumn))
        {
            return RectangleContains(range, LastRow, LastColumn);
        }
        return false;
    }

    /// <summary>
    /// Checks the top and bottom of the area's left column against range.
    /// </summary>
    private bool LeftEdgeContains(Rectangle range)
    {
        if (RectangleContains(range, FirstRow, FirstColumn))
        {
            return RectangleContains(range, LastRow, FirstColumn);
        }
        return false;
    }

    /// <summary>
    /// Checks the top and bottom of the area's right column against range.
    /// </summary>
    private bool RightEdgeContains(Rectangle range)
    {
        if (RectangleContains(range, FirstRow, LastColumn))
        {
            return RectangleContains(range, LastRow, LastColumn);
        }
        return false;
    }

    /// <summary>
    /// Offsets are measured between the top-left corners of the two rectangles. For example, moving
    /// source rows 5–7 to rows 2–4 gives a rowOffset of -3 and a columnOffset of 0. A zero move on
    /// the same sheet returns this instance unchanged.
    /// </summary>
    private Ptg MoveCells(int sourceSheet, Rectangle sourceRect, int destSheet, Rectangle destRect, ref bool isChange, XlsWorkbook wb)
    {
        int rowOffset = destRect.Top - sourceRect.Top;
        int columnOffset = destRect.Left - sourceRect.Left;
        if (rowOffset == 0 && columnOffset == 0 && sourceSheet == destSheet)
        {
            return this;
        }

        // The direction picks the rectangle each corner is tested against: on an upward move the
        // first corner is checked in the source and the last in the destination, and otherwise the
        // other way round.
        bool firstInside = rowOffset < 0
            ? RectangleContains(sourceRect, FirstRow, FirstColumn)
            : RectangleContains(destRect, FirstRow, FirstColumn);
        bool lastInside = rowOffset < 0
            ? RectangleContains(destRect, LastRow, LastColumn)
            : RectangleContains(sourceRect, LastRow, LastColumn);

        // When neither corner is affected, a full-height area stays as it is. Otherwise the
        // destination's top and bottom rows must both fall inside the area, or the token is left
        // unchanged.
        if (!firstInside && !lastInside)
        {
            if (wb.MaxRowCount - 1 == LastRow && FirstRow == 0)
            {
                return this;
            }
            Rectangle area = Rectangle.FromLTRB(FirstColumn, FirstRow, LastColumn, LastRow);
            bool topInside = RectangleContains(area, destRect.Top, area.Left);
            bool bottomInside = RectangleContains(area, destRect.Bottom, area.Right);
            if (!topInside || !bottomInside)
            {
                return this;
            }
        }

        // A same-sheet move along a single axis is handled by MoveRows or MoveColumns. Every other
        // move, including any move between sheets, shifts the whole area.
        if (columnOffset == 0 && sourceSheet == destSheet)
        {
            return MoveRows(sourceSheet, sourceRect, rowOffset, destRect, ref isChange, wb);
        }
        if (rowOffset == 0 && sourceSheet == destSheet)
        {
            return MoveColumns(sourceSheet, sourceRect, columnOffset, destRect, ref isChange, wb);
        }
        return MoveArea(sourceSheet, destSheet, rowOffset, columnOffset, ref isChange, wb);
    }

    /// <summary>
    /// Sorts the area by which of its edges fall in the moved rows. When both edges qualify, the
    /// whole area shifts. When only the top or only the bottom qualifies, that edge moves on its
    /// own. When neither qualifies, the area is trimmed where it overlaps the destination.
    /// </summary>
    private Ptg MoveRows(int sheetIndex, Rectangle sourceRect, int rowOffset, Rectangle destRect, ref bool isChange, XlsWorkbook wb)
    {
        bool firstInside = firstRow >= sourceRect.Y;
        bool lastInside = rowOffset < 0 ? RowContains(destRect) : RowContains(sourceRect);
        Rectangle area = Rectangle.FromLTRB(FirstColumn, FirstRow, LastColumn, LastRow);

        if (firstInside && lastInside)
        {
            return MoveArea(sheetIndex, sheetIndex, rowOffset, 0, ref isChange, wb);
        }
        if (firstInside)
        {
            return MoveFirstRow(sheetIndex, rowOffset, sourceRect, destRect, ref isChange, wb);
        }
        if (lastInside)
        {
            return MoveLastRow(sheetIndex, rowOffset, sourceRect, destRect, ref isChange, wb);
        }

        // Rectangle.Bottom is Y + Height, and here it is compared with LastRow. When the area does
        // not overlap the destination, or shares its top or bottom edge, nothing changes.
        // Otherwise the overlapping part is cut off: a downward move starts the area below
        // destRect.Bottom, and an upward move ends it above destRect.Top.
        Rectangle intersection = Rectangle.Intersect(area, destRect);
        if (intersection.IsEmpty || LastRow == destRect.Bottom || FirstRow == destRect.Top)
        {
            return this;
        }
        if (rowOffset >= 0)
        {
            FirstRow = (ushort)(destRect.Bottom + 1);
        }
        else
        {
            LastRow = (ushort)(destRect.Top - 1);
        }
        return this;
    }

    /// <summary>
    /// An upward move delegates to MoveFirstCorner with no column shift. A downward move that would
    /// put the first row past the last row leaves the token unchanged. These paths do not set
    /// isChange.
    /// </summary>
    private Ptg MoveFirstRow(int sheetIndex, int rowOffset, Rectangle sourceRect, Rectangle destRect, ref bool isChange, IWorkbook workbook)
    {
        if (rowOffset < 0)
        {
            return MoveFirstCorner(sheetIndex, sheetIndex, rowOffset, 0, ref isChange, workbook);
        }
        if (FirstRow + rowOffset > LastRow)
        {
            return this;
        }
        // When the destination starts below the source, the first row moves by the full offset;
        // otherwise it is placed at the source top plus the offset.
        if (destRect.Top > sourceRect.Bottom)
        {
            FirstRow = (ushort)(FirstRow + rowOffset);
        }
        else
        {
            FirstRow = (ushort)(sourceRect.Top + rowOffset);
        }
        return this;
    }

    /// <summary>
    /// A downward move delegates to MoveLastCorner. An upward move shrinks the last row by the
    /// offset, unless that would place it above the first row.
    /// </summary>
    private Ptg MoveLastRow(int sheetIndex, int rowOffset, Rectangle sourceRect, Rectangle destRect, ref bool isChange, IWorkbook workbook)
    {
        if (rowOffset > 0)
        {
            return MoveLastCorner(sheetIndex, sheetIndex, rowOffset, 0, ref isChange, workbook);
        }
        if (LastRow + rowOffset < FirstRow)
        {
            return this;
        }
        LastRow = (ushort)(LastRow + rowOffset);
        return this;
    }

    /// <summary>
    /// Compares the area's left and right columns with the source rectangle. When both lie inside,
    /// the area moves horizontally as a whole. When only one edge lies inside, that edge moves.
    /// When neither does, nothing changes.
    /// </summary>
    private Ptg MoveColumns(int sheetIndex, Rectangle sourceRect, int columnOffset, Rectangle destRect, ref bool isChange, XlsWorkbook wb)
    {
        bool leftInside = LeftEdgeContains(sourceRect);
        bool rightInside = RightEdgeContains(sourceRect);

        if (leftInside && rightInside)
        {
            return MoveArea(sheetIndex, sheetIndex, 0, columnOffset, ref isChange, wb);
        }
        if (leftInside)
        {
            return MoveFirstColumn(sheetIndex, columnOffset, sourceRect, destRect, ref isChange, wb);
        }
        if (rightInside)
        {
            return MoveLastColumn(sheetIndex, columnOffset, sourceRect, destRect, ref isChange, wb);
        }
        return this;
    }

    /// <summary>
    /// A leftward move delegates to MoveFirstCorner. A rightward move that would pass the last
    /// column leaves the token unchanged. Otherwise the first column moves by the offset, or, when
    /// the destination overlaps the source, goes just past the source's right edge. The byte cast
    /// keeps the low eight bits.
    /// </summary>
    private Ptg MoveFirstColumn(int sheetIndex, int columnOffset, Rectangle sourceRect, Rectangle destRect, ref bool isChange, IWorkbook workbook)
    {
        if (columnOffset < 0)
        {
            return MoveFirstCorner(sheetIndex, sheetIndex, 0, columnOffset, ref isChange, workbook);
        }
        if (FirstColumn + columnOffset > LastColumn)
        {
            return this;
        }
        if (destRect.Left > sourceRect.Right)
        {
            FirstColumn = (byte)(FirstColumn + columnOffset);
        }
        else
        {
            FirstColumn = (byte)(sourceRect.Right + 1);
        }
        return this;
    }

    /// <summary>
    /// A rightward move delegates to MoveLastCorner. A leftward move that keeps the last column at
    /// or after the first column moves it by the offset, or sets it to the source left plus one
    /// when the destination ends at or before the source left.
    /// </summary>
    private Ptg MoveLastColumn(int sheetIndex, int columnOffset, Rectangle sourceRect, Rectangle destRect, ref bool isChange, IWorkbook workbook)
    {
        if (columnOffset > 0)
        {
            return MoveLastCorner(sheetIndex, sheetIndex, 0, columnOffset, ref isChange, workbook);
        }
        if (LastColumn + columnOffset < FirstColumn)
        {
            return this;
        }
        if (destRect.Right > sourceRect.Left)
        {
            LastColumn = (byte)(LastColumn + columnOffset);
        }
        else
        {
            LastColumn = (byte)(sourceRect.Left + 1);
        }
        return this;
    }

    #endregion
}
