/*
 * Represents a rectangular cell-range formula token: two corner cells, plus one flag byte per
 * corner whose bits 128 and 64 mark that corner's row and column as relative. InfillPTG and
 * ToByteArray read and write it in a 9-byte layout for Version97to2003 and a 19-byte layout for
 * the newer versions, and ToString formats it as text, with shortcuts for areas that span every
 * row or every column. The two Offset overloads rewrite the area when a formula is copied or cells
 * are moved. The sheet-move overload goes through MoveArea, which picks MoveRows, MoveColumns or
 * MoveWholeArea, and these in turn may move only one corner. When a shifted corner would leave the
 * sheet, a new token is built from GetFormulaToken through FormulaUtil.CreatePtg in place of the
 * shifted area.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tArea1)]
[FormulaTokenAttribute(FormulaToken.tArea2)]
[FormulaTokenAttribute(FormulaToken.tArea3)]
internal class AreaPtg : Ptg, FormulaExpression, IFormulaCopyable
{
    /// <summary>
    /// Corner indices are zero-based. GetRange and ToString add 1 before indexing a sheet or
    /// printing a row number.
    /// </summary>
    private int firstRow = 0;
    private int lastRow = 0;

    private int firstColumn = 0;

    /// <summary>
    /// Flag byte of the first corner: bit 128 marks the first row as relative and bit 64 the first
    /// column.
    /// </summary>
    protected byte flags;

    private int lastColumn = 0;
    /// <summary>
    /// Flag byte of the last corner, with the same bit meanings as flags: 128 for the row, 64 for
    /// the column.
    /// </summary>
    protected byte lastFlags;

    public AreaPtg()
    {
    }

    /// <summary>
    /// Parses range text through FormulaUtil.CellRangeRegex, using a zero base cell and isR1C1
    /// false. A text the regex does not match throws ArgumentException.
    /// </summary>
    public AreaPtg(string str, MellaRio.Core.IWorkbook workbook)
    {
        System.Text.RegularExpressions.Match match = FormulaUtil.CellRangeRegex.Match(str);
        string c = match.Groups[RecordTableEnumerator.b("", 11)].Value, d = match.Groups[RecordTableEnumerator.b("", 11)].Value, e = match.Groups[RecordTableEnumerator.b("", 11)].Value, f = match.Groups[RecordTableEnumerator.b("", 11)].Value;
        // The group values above are read before this check. For a failed match, .NET returns
        // empty group values, so nothing throws until here.
        if (!(match.Success))
        {
            throw new System.ArgumentException();
        }
        this.SetBounds(0, 0, d, c, f, e, false, workbook);
    }

    public AreaPtg(DataProvider A_0, int A_1, MellaRio.ExcelVersion A_2) : base(A_0, A_1, A_2)
    {
    }

    /// <summary>
    /// Copies only the six range fields. Any state held by Ptg comes from the base's parameterless
    /// constructor, not from B.
    /// </summary>
    public AreaPtg(AreaPtg B)
    {
        firstRow = B.firstRow;
        lastRow = B.lastRow;
        firstColumn = B.firstColumn;
        flags = B.flags;
        lastColumn = B.lastColumn;
        lastFlags = B.lastFlags;
    }

    /// <summary>
    /// Despite their names, row_flags and last_row_flags fill the whole flag byte of each corner,
    /// so they carry both the row and the column relative bits.
    /// </summary>
    public AreaPtg(int first_row, int first_column, int last_row, int last_column, byte row_flags, byte last_row_flags)
    {
        firstRow = first_row;
        lastRow = last_row;
        firstColumn = first_column;
        lastColumn = last_column;
        flags = row_flags;
        lastFlags = last_row_flags;
    }

    /// <summary>
    /// row and column are the base cell that RelativeRefPtg uses when isR1C1 text holds offsets.
    /// </summary>
    public AreaPtg(int row, int column, string firstRowText, string firstColumnText, string lastRowText, string lastColumnText, bool isR1C1, MellaRio.Core.IWorkbook workbook)
    {
        this.SetBounds(row, column, firstRowText, firstColumnText, lastRowText, lastColumnText, isR1C1, workbook);
    }

    public int FirstRow
    {
        get
        {
            return this.firstRow;
        }

        set
        {
            this.firstRow = value;
        }
    }

    /// <summary>
    /// Reads bit 128 of flags. The setter clears that bit and then ors it back in if needed,
    /// leaving the other bits alone. For example, flags 0xC0 set to false becomes 0x40.
    /// </summary>
    public bool FirstRowRelative
    {
        get
        {
            return ((byte)(this.flags & 128)) > 0;
        }

        set
        {
            this.flags = (byte)((this.flags & ~(byte)128) | (value ? 128 : 0));
        }
    }

    /// <summary>
    /// Reads bit 64 of flags. The setter changes only that bit, in the same clear-then-set way as
    /// FirstRowRelative.
    /// </summary>
    public bool FirstColumnRelative
    {
        get
        {
            return ((byte)(this.flags & 64)) > 0;
        }

        set
        {
            this.flags = (byte)((this.flags & ~(byte)64) | (value ? 64 : 0));
        }
    }

    public int FirstColumn
    {
        get
        {
            return this.firstColumn;
        }

        set
        {
            this.firstColumn = value;
        }
    }

    public int LastRow
    {
        get
        {
            return this.lastRow;
        }

        set
        {
            this.lastRow = value;
        }
    }

    /// <summary>
    /// Bit 128 of lastFlags, for the last corner's row.
    /// </summary>
    public bool LastRowRelative
    {
        get
        {
            return ((byte)(this.lastFlags & 128)) > 0;
        }

        set
        {
            this.lastFlags = (byte)((this.lastFlags & ~(byte)128) | (value ? 128 : 0));
        }
    }

    /// <summary>
    /// Bit 64 of lastFlags, for the last corner's column.
    /// </summary>
    public bool LastColumnRelative
    {
        get
        {
            return ((byte)(this.lastFlags & 64)) > 0;
        }

        set
        {
            this.lastFlags = (byte)((this.lastFlags & ~(byte)64) | (value ? 64 : 0));
        }
    }

    public int LastColumn
    {
        get
        {
            return this.lastColumn;
        }

        set
        {
            this.lastColumn = value;
        }
    }

    /// <summary>
    /// Raw flag byte for serialization and for copying into derived tokens. Writing it replaces
    /// both relative bits of the first corner at once.
    /// </summary>
    protected byte Flags
    {
        get
        {
            return this.flags;
        }

        set
        {
            this.flags = value;
        }
    }

    protected byte LastFlags
    {
        get
        {
            return this.lastFlags;
        }

        set
        {
            this.lastFlags = value;
        }
    }

    /// <summary>
    /// Parses each of the four texts, using ParseRowOrColumn for columns and ParseRow for rows.
    /// Each parse also writes the matching relative flag through its out value, so the flags are
    /// set before the indices are stored.
    /// </summary>
    protected void SetBounds(int row, int column, string firstRowText, string firstColumnText, string lastRowText, string lastColumnText, bool isR1C1, MellaRio.Core.IWorkbook workbook)
    {
        bool relative;
        int firstColumnIndex = RelativeRefPtg.ParseRowOrColumn(column, firstColumnText, isR1C1, out relative);
        this.FirstColumnRelative = relative;
        int firstRowIndex = RelativeRefPtg.ParseRow(row, firstRowText, isR1C1, out relative);
        this.FirstRowRelative = relative;
        int lastColumnIndex = RelativeRefPtg.ParseRowOrColumn(column, lastColumnText, isR1C1, out relative);
        this.LastColumnRelative = relative;
        int lastRowIndex = RelativeRefPtg.ParseRow(row, lastRowText, isR1C1, out relative);
        this.LastRowRelative = relative;
        // A -1 from both row parses makes the area cover every row. For example, with MaxRowCount
        // 65536 the rows become 0 to 65535. The else means a text with both rows and both columns
        // at -1 gets full rows only, and its columns stay -1.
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
        // The fields are assigned directly. The relative bits already set above stay as they are.
        this.firstRow = firstRowIndex;
        this.lastRow = lastRowIndex;
        this.firstColumn = firstColumnIndex;
        this.lastColumn = lastColumnIndex;
    }

    /// <summary>
    /// Maps TokenCode to 1, 2 or 3 through ToAreaCode. Any token outside tArea1 to tArea3 throws
    /// ArgumentOutOfRangeException, including a derived token's own code, unless an override
    /// handles it.
    /// </summary>
    public virtual int GetPtgCode()
    {
        return ToAreaCode(TokenCode);
    }

    /// <summary>
    /// Looks up the AreaErrToken token with the same 1, 2 or 3 code. Offset, the Move methods and
    /// ToErrorPtg use it to build the replacement token.
    /// </summary>
    public virtual FormulaToken GetFormulaToken()
    {
        return AreaErrToken.TokenFromCode(this.GetPtgCode());
    }

    /// <summary>
    /// True only for a single row whose columns span the whole sheet, as tested by
    /// IsRightmostColumn.
    /// </summary>
    protected bool IsSingleRowRange(MellaRio.Core.IWorkbook workbook)
    {
        return this.FirstRow == this.LastRow ? this.IsRightmostColumn(workbook) : false;
    }

    /// <summary>
    /// True when the columns run from 0 to MaxColumnCount - 1 and both rows share the same
    /// relativity, which is how ToString and ConvertPtgToNPtg detect a whole-row area. A null
    /// workbook gives false.
    /// </summary>
    protected bool IsRightmostColumn(MellaRio.Core.IWorkbook workbook)
    {
        return workbook != null && this.FirstRowRelative == this.LastRowRelative && this.FirstColumn == 0 && this.LastColumn == workbook.MaxColumnCount - 1;
    }

    /// <summary>
    /// Counterpart for whole-column areas: rows run from 0 to MaxRowCount - 1 and both columns
    /// share the same relativity. A null workbook gives false.
    /// </summary>
    protected bool IsBottommostRow(MellaRio.Core.IWorkbook workbook)
    {
        return workbook != null && this.FirstColumnRelative == this.LastColumnRelative && this.FirstRow == 0 && this.LastRow == workbook.MaxRowCount - 1;
    }

    /// <summary>
    /// True only for a single column whose rows span the whole sheet, as tested by IsBottommostRow.
    /// </summary>
    protected bool IsSingleColumnRange(MellaRio.Core.IWorkbook workbook)
    {
        return this.FirstColumn == this.LastColumn ? this.IsBottommostRow(workbook) : false;
    }

    /// <summary>
    /// NormalizeRange returns this wrapper when the area does not fit the old row and column
    /// limits.
    /// </summary>
    public virtual AreaPtg CreateRefPtg()
    {
        return new AreaErrToken(this);
    }

    /// <summary>
    /// Reads fields in the order firstRow, lastRow, firstColumn, flags, lastColumn, lastFlags and
    /// moves offset past each one. The newer versions read 4+4+4+1+4+1 = 18 bytes, and the three
    /// newer branches are identical. Any version not listed throws NotImplementedException.
    /// </summary>
    public override void InfillPTG(DataProvider dataProvider, ref int offset, ExcelVersion version)
    {
        if (version == ExcelVersion.Version2016)
        {
            this.FirstRow = dataProvider.ReadInt32(offset);
            offset += 4;
            this.LastRow = dataProvider.ReadInt32(offset);
            offset += 4;
            this.FirstColumn = dataProvider.ReadInt32(offset);
            offset += 4;
            this.Flags = dataProvider.ReadByte(offset++);
            this.LastColumn = dataProvider.ReadInt32(offset);
            offset += 4;
            this.LastFlags = dataProvider.ReadByte(offset++);
        }
        else if (version == ExcelVersion.Version2010 || version == ExcelVersion.Version2013)
        {
            this.FirstRow = dataProvider.ReadInt32(offset);
            offset += 4;
            this.LastRow = dataProvider.ReadInt32(offset);
            offset += 4;
            this.FirstColumn = dataProvider.ReadInt32(offset);
            offset += 4;
            this.Flags = dataProvider.ReadByte(offset++);
            this.LastColumn = dataProvider.ReadInt32(offset);
            offset += 4;
            this.LastFlags = dataProvider.ReadByte(offset++);
        }
        else if (version == ExcelVersion.Version2007)
        {
            this.FirstRow = dataProvider.ReadInt32(offset);
            offset += 4;
            this.LastRow = dataProvider.ReadInt32(offset);
            offset += 4;
            this.FirstColumn = dataProvider.ReadInt32(offset);
            offset += 4;
            this.Flags = dataProvider.ReadByte(offset++);
            this.LastColumn = dataProvider.ReadInt32(offset);
            offset += 4;
            this.LastFlags = dataProvider.ReadByte(offset++);
        }
        else if (version == ExcelVersion.Version97to2003)
        {
            // The legacy layout stores rows as unsigned 16-bit values and columns as single bytes,
            // 2+2+1+1+1+1 = 8 bytes. This caps rows at 65535 and columns at 255.
            this.FirstRow = dataProvider.ReadUInt16(offset);
            offset += 2;
            this.LastRow = dataProvider.ReadUInt16(offset);
            offset += 2;
            this.FirstColumn = dataProvider.ReadByte(offset++);
            this.Flags = dataProvider.ReadByte(offset++);
            this.LastColumn = dataProvider.ReadByte(offset++);
            this.LastFlags = dataProvider.ReadByte(offset++);
        }
        else
        {
            throw new System.NotImplementedException();
        }
    }

    /// <summary>
    /// Inverse of ToAreaCode: 1, 2 and 3 map to tArea1, tArea2 and tArea3, and any other code
    /// throws.
    /// </summary>
    public static FormulaToken ToFormulaToken(int code)
    {
        switch (code)
        {
            case 1:
                return FormulaToken.tArea1;

            case 2:
                return FormulaToken.tArea2;

            case 3:
                return FormulaToken.tArea3;

            default:
                throw new System.ArgumentOutOfRangeException(RecordTableEnumerator.b("", 15));
        }
    }

    public static int ToAreaCode(FormulaToken token)
    {
        switch (token)
        {
            case FormulaToken.tArea1:
                return 1;

            case FormulaToken.tArea2:
                return 2;

            case FormulaToken.tArea3:
                return 3;

            default:
                throw new System.ArgumentOutOfRangeException(RecordTableEnumerator.b("", 11));
        }
    }

    /// <summary>
    /// Sizes include the leading token byte that ToByteArray leaves at index 0: 1 + 8 = 9 for the
    /// legacy layout, and 1 + 18 = 19 for the newer ones.
    /// </summary>
    public override int GetSize(ExcelVersion version)
    {
        if (version == ExcelVersion.Version97to2003)
        {
            return 9;
        }
        if (version == ExcelVersion.Version2007 || version == ExcelVersion.Version2010 || version == ExcelVersion.Version2013 || version == ExcelVersion.Version2016)
        {
            return 19;
        }
        else
        {
            throw new System.ArgumentOutOfRangeException(RecordTableEnumerator.b("", 15));
        }
    }

    /// <summary>
    /// Falls through several cases in order. First come whole-row and whole-column areas when
    /// referenceFormat is set, formatted relative to primaryRowIndex or secondaryColumnIndex. Next
    /// come the same areas without it, shown as 1-based row numbers or as column names. Last, any
    /// other area is two cell references joined by the same separator. A null util leaves book
    /// null, so both whole-span tests are false.
    /// </summary>
    public override string ToString(FormulaUtil util, int primaryRowIndex, int secondaryColumnIndex, bool referenceFormat, System.Globalization.NumberFormatInfo numberFormat, bool isForSerialization)
    {
        XlsWorkbook book = null;
        if (null != (object)util)
        {
            // The direct cast throws InvalidCastException if ParentWorkbook is not an XlsWorkbook.
            book = (XlsWorkbook)util.ParentWorkbook;
        }
        bool flag = this.IsRightmostColumn(book), flag2 = this.IsBottommostRow(book);
        if (flag && referenceFormat)
        {
            return RelativeRefPtg.FormatRowOrColumn(primaryRowIndex, RecordTableEnumerator.b("", 8), this.FirstRow, this.FirstRowRelative) + RecordTableEnumerator.b("", 8) + RelativeRefPtg.FormatRowOrColumn(primaryRowIndex, RecordTableEnumerator.b("", 8), this.LastRow, this.FirstRowRelative);
        }
        if (flag2 && referenceFormat)
        {
            return RelativeRefPtg.FormatRowOrColumn(secondaryColumnIndex, RecordTableEnumerator.b("", 8), this.FirstColumn, this.FirstColumnRelative) + RecordTableEnumerator.b("", 8) + RelativeRefPtg.FormatRowOrColumn(secondaryColumnIndex, RecordTableEnumerator.b("", 8), this.LastColumn, this.FirstColumnRelative);
        }
        if (flag)
        {
            return RecordTableEnumerator.b("", 8) + (this.FirstRow + 1).ToString() + RecordTableEnumerator.b("", 8) + (this.LastRow + 1).ToString();
        }
        if (flag2)
        {
            return RecordTableEnumerator.b("", 8) + CellReferenceHelper.GetColumnName(this.FirstColumn + 1) + RecordTableEnumerator.b("", 8) + CellReferenceHelper.GetColumnName(this.LastColumn + 1);
        }
        return RelativeRefPtg.FormatCellReference(primaryRowIndex, secondaryColumnIndex, this.FirstRow, this.FirstColumn, this.FirstRowRelative, this.FirstColumnRelative, referenceFormat) + RecordTableEnumerator.b("", 8) + RelativeRefPtg.FormatCellReference(primaryRowIndex, secondaryColumnIndex, this.LastRow, this.LastColumn, this.LastRowRelative, this.LastColumnRelative, referenceFormat);
    }

    public override byte[] ToByteArray(ExcelVersion version)
    {
        // Data is written from index 1 because index 0 of the base array holds the token byte.
        byte[] array = base.ToByteArray(version);
        int index = 1;
        if (version == ExcelVersion.Version97to2003)
        {
            // If a bound is larger than the legacy layout can hold, the token byte becomes the
            // GetFormulaToken token. The values are still cast and written: for example, row 70000
            // cast to ushort is stored as 4464.
            if (this.FirstRow > 65535 || this.LastRow > 65535 || this.FirstColumn > 255 || this.LastColumn > 255)
            {
                array[0] = (byte)this.GetFormulaToken();
            }
            BitConverter.GetBytes((ushort)this.FirstRow).CopyTo(array, index);
            index += 2;
            BitConverter.GetBytes((ushort)this.LastRow).CopyTo(array, index);
            index += 2;
            array[index++] = (byte)this.FirstColumn;
            array[index++] = this.Flags;
            array[index++] = (byte)this.LastColumn;
        }
        else if (version == ExcelVersion.Version2010 || version == ExcelVersion.Version2013 || version == ExcelVersion.Version2007 || version == ExcelVersion.Version2016)
        {
            BitConverter.GetBytes(this.FirstRow).CopyTo(array, index);
            index += 4;
            BitConverter.GetBytes(this.LastRow).CopyTo(array, index);
            index += 4;
            BitConverter.GetBytes(this.FirstColumn).CopyTo(array, index);
            index += 4;
            array[index++] = this.Flags;
            BitConverter.GetBytes(this.LastColumn).CopyTo(array, index);
            index += 4;
        }
        // lastFlags is the final byte of both layouts: index 8 for the legacy layout and 18 for
        // the newer ones.
        array[index] = this.LastFlags;
        return array;
    }

    /// <summary>
    /// Works on the AreaPtg returned by base.Offset. Only the parts flagged as relative shift. For
    /// example, rows 2..5 with only the first row relative and rowOffset 3 become rows 5..5.
    /// </summary>
    public override Ptg Offset(int rowOffset, int columnOffset, XlsWorkbook book)
    {
        AreaPtg areaPtg = (AreaPtg)base.Offset(rowOffset, columnOffset, book);
        int newFirstRow = this.FirstRow;
        if (this.FirstRowRelative)
        {
            newFirstRow += rowOffset;
        }
        int newFirstColumn = this.FirstColumn;
        if (this.FirstColumnRelative)
        {
            newFirstColumn += columnOffset;
        }
        int newLastRow = this.LastRow;
        if (this.LastRowRelative)
        {
            newLastRow += rowOffset;
        }
        int newLastColumn = this.LastColumn;
        if (this.LastColumnRelative)
        {
            newLastColumn += columnOffset;
        }
        // If any shifted corner falls outside the workbook's row or column limits, the shifted
        // copy is dropped and a token built from GetFormulaToken with this as its argument is
        // returned. For example, a relative FirstRow of 0 with rowOffset -1 gives -1.
        if (newFirstRow < 0 || newFirstRow > book.MaxRowCount - 1
            || newFirstColumn < 0 || newFirstColumn > book.MaxColumnCount - 1
            || newLastRow < 0 || newLastRow > book.MaxRowCount - 1
            || newLastColumn < 0 || newLastColumn > book.MaxColumnCount - 1)
        {
            FormulaToken token = this.GetFormulaToken();
            return FormulaUtil.CreatePtg(token, new object[] { this });
        }
        areaPtg.FirstRow = newFirstRow;
        areaPtg.FirstColumn = newFirstColumn;
        areaPtg.LastRow = newLastRow;
        areaPtg.LastColumn = newLastColumn;
        return areaPtg;
    }

    /// <summary>
    /// On the source sheet, the move is handled by MoveArea, which works on this rather than on the
    /// base result. On a different destination sheet, a token whose own cell lies in destRect
    /// becomes a 3D reference. Any other case returns the base result, with changed as the base set
    /// it.
    /// </summary>
    public override Ptg Offset(int currentSheetIndex, int tokenRow, int tokenColumn, int sourceSheetIndex, System.Drawing.Rectangle sourceRect, int destSheetIndex, System.Drawing.Rectangle destRect, out bool changed, XlsWorkbook book)
    {
        AreaPtg areaPtg = (AreaPtg)base.Offset(currentSheetIndex, tokenRow, tokenColumn, sourceSheetIndex, sourceRect, destSheetIndex, destRect, out changed, book);
        if (currentSheetIndex == sourceSheetIndex)
        {
            return this.MoveArea(sourceSheetIndex, sourceRect, destSheetIndex, destRect, ref changed, book);
        }
        if (currentSheetIndex == destSheetIndex && sourceSheetIndex != destSheetIndex && RectangleContains(destRect, tokenRow, tokenColumn))
        {
            // The shift is the destination's top-left minus the source's top-left. For example, a
            // source at row 2 and a destination at row 10 give rowShift 8.
            int rowShift = destRect.Top - sourceRect.Top;
            int columnShift = destRect.Left - sourceRect.Left;
            changed = true;
            return areaPtg.ConvertToArea3D(areaPtg, sourceSheetIndex, sourceRect, destSheetIndex, rowShift, columnShift);
        }
        return areaPtg;
    }

    /// <summary>
    /// Builds a RelativeAreaPtg with the same 1, 2 or 3 code. Each relative part is stored as an
    /// offset from (row, column) instead of an absolute index. For example, a relative FirstRow of
    /// 7 with row 5 becomes 2. Whole-row areas keep their columns absolute, and whole-column areas
    /// keep their rows absolute.
    /// </summary>
    public override Ptg ConvertPtgToNPtg(MellaRio.Core.IWorkbook book, int row, int column)
    {
        FormulaToken token = RelativeAreaPtg.TokenFromCode(this.GetPtgCode());
        RelativeAreaPtg result = (RelativeAreaPtg)FormulaUtil.CreatePtg(token);
        bool wholeRow = this.IsRightmostColumn(book);
        bool wholeColumn = this.IsBottommostRow(book);
        int newFirstRow = (this.FirstRowRelative && !wholeColumn) ? this.FirstRow - row : this.FirstRow;
        // Columns are narrowed to short before being stored.
        short newFirstColumn = (this.FirstColumnRelative && !wholeRow) ? (short)(this.FirstColumn - column) : (short)this.FirstColumn;
        int newLastRow = (this.LastRowRelative && !wholeColumn) ? this.LastRow - row : this.LastRow;
        short newLastColumn = (this.LastColumnRelative && !wholeRow) ? (short)(this.LastColumn - column) : (short)this.LastColumn;
        result.FirstRow = newFirstRow;
        result.FirstColumn = newFirstColumn;
        result.LastRow = newLastRow;
        result.LastColumn = newLastColumn;
        result.Flags = this.Flags;
        result.LastFlags = this.LastFlags;
        return result;
    }

    /// <summary>
    /// Moves a full-width or full-height span between the Version97to2003 limits and the
    /// Version2007 limits, changing this in place. Columns are checked before rows, so an area that
    /// spans every column has only its LastColumn changed.
    /// </summary>
    public AreaPtg NormalizeRange(bool toOldFormat)
    {
        int maxRows, maxColumns, oldMaxRows, oldMaxColumns;

        UtilityMethods.GetMaxRowAndColumn(out maxRows, out maxColumns, ExcelVersion.Version2007);
        UtilityMethods.GetMaxRowAndColumn(out oldMaxRows, out oldMaxColumns, ExcelVersion.Version97to2003);
        if (!toOldFormat)
        {
            if (this.FirstColumn == 0 && this.LastColumn == oldMaxColumns - 1)
            {
                this.LastColumn = maxColumns - 1;
                return this;
            }
            if (this.FirstRow == 0 && this.LastRow == oldMaxRows - 1)
            {
                this.LastRow = maxRows - 1;
            }
            return this;
        }
        if (this.FirstColumn == 0 && this.LastColumn == maxColumns - 1)
        {
            this.LastColumn = oldMaxColumns - 1;
            return this;
        }
        if (this.FirstRow == 0 && this.LastRow == maxRows - 1)
        {
            this.LastRow = oldMaxRows - 1;
            return this;
        }
        // When converting to the old format, an area with a bound greater than the old row or
        // column count is replaced by the CreateRefPtg wrapper, and this is left unchanged.
        if (this.FirstColumn > oldMaxColumns || this.LastColumn > oldMaxColumns || this.FirstRow > oldMaxRows || this.LastRow > oldMaxRows)
        {
            return this.CreateRefPtg();
        }
        return this;
    }

    /// <summary>
    /// Called with source equal to this. If the area lies fully inside sourceRect, the 3D token
    /// points at destSheetIndex with corners shifted by rowShift and columnShift. Otherwise it
    /// keeps pointing at sheetIndex with the original corners.
    /// </summary>
    private Ptg ConvertToArea3D(AreaPtg source, int sheetIndex, Rectangle sourceRect, int destSheetIndex, int rowShift, int columnShift)
    {
        int targetSheetIndex = sheetIndex;
        bool inside = this.IsFullyInside(sourceRect);
        int newFirstRow = source.FirstRow, newFirstColumn = source.FirstColumn, newLastRow = source.LastRow, newLastColumn = source.LastColumn;
        if (inside)
        {
            targetSheetIndex = destSheetIndex;
            newFirstRow += rowShift;
            newFirstColumn += columnShift;
            newLastRow += rowShift;
            newLastColumn += columnShift;
        }
        FormulaToken token = Area3DPtg.TokenFromCode(this.GetPtgCode());
        // The argument order is sheet, firstRow, firstColumn, lastRow, lastColumn, flags,
        // lastFlags, the same order the Area3DPtg constructor takes in ToArea3dPtg.
        return FormulaUtil.CreatePtg(token, new object[] { targetSheetIndex, newFirstRow, newFirstColumn, newLastRow, newLastColumn, this.flags, this.lastFlags });
    }

    /// <summary>
    /// Both corners inside the rectangle means the whole area is inside, since both shapes are
    /// rectangles.
    /// </summary>
    private bool IsFullyInside(Rectangle A_0)
    {
        return RectangleContains(A_0, this.FirstRow, this.FirstColumn) && RectangleContains(A_0, this.LastRow, this.LastColumn);
    }

    /// <summary>
    /// Same-sheet moves shift this in place. Moves to another sheet return a new 3D token with the
    /// shifted corners and leave this unchanged.
    /// </summary>
    private Ptg MoveWholeArea(int sheetIndex, int destSheetIndex, int rowShift, int columnShift, ref bool changed, XlsWorkbook book)
    {
        if (this.lastRow + rowShift < 0 || this.firstColumn + columnShift < 0 || this.lastRow + rowShift > book.MaxRowCount - 1 || this.lastColumn + columnShift > book.MaxColumnCount - 1)
        {
            FormulaToken token = this.GetFormulaToken();
            // When the bounds check fails, the replacement token is built from the area's text as
            // formatted through the workbook's FormulaUtil.
            return FormulaUtil.CreatePtg(token, ToString(book.FormulaUtil), book);
        }
        if (sheetIndex != destSheetIndex)
        {
            changed = true;
            FormulaToken token3d = Area3DPtg.TokenFromCode(this.GetPtgCode());
            return FormulaUtil.CreatePtg(token3d, new object[] { destSheetIndex, this.firstRow + rowShift, this.firstColumn + columnShift, this.lastRow + rowShift, this.lastColumn + columnShift, this.flags, this.lastFlags });
        }
        this.firstRow += rowShift;
        this.lastRow += rowShift;
        this.firstColumn += columnShift;
        this.lastColumn += columnShift;
        changed = true;
        return this;
    }

    /// <summary>
    /// Shifts only the top-left corner. Out of bounds, it returns a token built from
    /// GetFormulaToken and this area's text. If the corner would pass the last corner, this is
    /// returned unchanged and changed is not set: for example, rows 2..5 with rowShift 4 give 6
    /// &gt; 5.
    /// </summary>
    private Ptg MoveFirstCell(int sheetIndex, int destSheetIndex, int rowShift, int columnShift, ref bool changed, MellaRio.Core.IWorkbook workbook)
    {
        int newFirstRow = this.firstRow + rowShift, newFirstColumn = this.firstColumn + columnShift;
        if (newFirstRow < 0 || newFirstColumn < 0 || newFirstRow > workbook.MaxRowCount - 1 || newFirstColumn > workbook.MaxColumnCount - 1)
        {
            FormulaToken token = this.GetFormulaToken();
            return FormulaUtil.CreatePtg(token, ToString());
        }
        if (newFirstRow > this.lastRow || newFirstColumn > this.lastColumn)
        {
            return this;
        }
        if (sheetIndex != destSheetIndex)
        {
            changed = true;
            FormulaToken token3d = Area3DPtg.TokenFromCode(this.GetPtgCode());
            return FormulaUtil.CreatePtg(token3d, new object[] { destSheetIndex, newFirstRow, newFirstColumn, this.lastRow, this.lastColumn, this.flags, this.lastFlags });
        }
        this.firstRow = newFirstRow;
        this.firstColumn = newFirstColumn;
        changed = true;
        return this;
    }

    /// <summary>
    /// Mirror of MoveFirstCell for the bottom-right corner. For example, rows 2..5 with rowShift -4
    /// give 1 &lt; 2, so the area is returned unchanged and changed is not set.
    /// </summary>
    private Ptg MoveLastCell(int sheetIndex, int destSheetIndex, int rowShift, int columnShift, ref bool changed, MellaRio.Core.IWorkbook workbook)
    {
        int newLastRow = this.lastRow + rowShift, newLastColumn = this.lastColumn + columnShift;
        if (newLastRow < 0 || newLastColumn < 0 || newLastRow > workbook.MaxRowCount - 1 || newLastColumn > workbook.MaxColumnCount - 1)
        {
            FormulaToken token = this.GetFormulaToken();
            return FormulaUtil.CreatePtg(token, ToString());
        }
        if (newLastRow < this.firstRow || newLastColumn < this.firstColumn)
        {
            return this;
        }
        if (sheetIndex != destSheetIndex)
        {
            changed = true;
            FormulaToken token3d = Area3DPtg.TokenFromCode(this.GetPtgCode());
            return FormulaUtil.CreatePtg(token3d, new object[] { destSheetIndex, this.firstRow, this.firstColumn, newLastRow, newLastColumn, this.flags, this.lastFlags });
        }
        this.lastRow = newLastRow;
        this.lastColumn = newLastColumn;
        changed = true;
        return this;
    }

    /// <summary>
    /// Checks both ends of the area's bottom edge: (LastRow, FirstColumn) and (LastRow,
    /// LastColumn).
    /// </summary>
    private bool IsBottomEdgeInside(Rectangle A_0)
    {
        return RectangleContains(A_0, this.LastRow, this.FirstColumn) && RectangleContains(A_0, this.LastRow, this.LastColumn);
    }

    /// <summary>
    /// Checks both ends of the area's left edge: (FirstRow, FirstColumn) and (LastRow,
    /// FirstColumn).
    /// </summary>
    private bool IsLeftEdgeInside(Rectangle A_0)
    {
        return RectangleContains(A_0, this.FirstRow, this.FirstColumn) && RectangleContains(A_0, this.LastRow, this.FirstColumn);
    }

    /// <summary>
    /// Checks both ends of the area's right edge: (FirstRow, LastColumn) and (LastRow, LastColumn).
    /// </summary>
    private bool IsRightEdgeInside(Rectangle A_0)
    {
        return RectangleContains(A_0, this.FirstRow, this.LastColumn) && RectangleContains(A_0, this.LastRow, this.LastColumn);
    }

    /// <summary>
    /// Moves within a sheet, or to another sheet, with no shift return this unchanged.
    /// </summary>
    private Ptg MoveArea(int sheetIndex, Rectangle sourceRect, int destSheetIndex, Rectangle destRect, ref bool changed, XlsWorkbook book)
    {
        int rowShift = destRect.Top - sourceRect.Top, columnShift = destRect.Left - sourceRect.Left;
        if (rowShift == 0 && columnShift == 0 && sheetIndex == destSheetIndex)
        {
            return this;
        }
        // Which rectangle is tested depends on the direction. When moving up, the first corner is
        // tested against the source and the last against the destination. When moving down or not
        // moving rows, it is the reverse.
        bool firstInside = rowShift < 0 ? RectangleContains(sourceRect, this.FirstRow, this.FirstColumn) : RectangleContains(destRect, this.FirstRow, this.FirstColumn);
        bool lastInside = rowShift < 0 ? RectangleContains(destRect, this.LastRow, this.LastColumn) : RectangleContains(sourceRect, this.LastRow, this.LastColumn);
        // When neither corner is inside, an area spanning every row is left alone. Any other area
        // is also left alone unless destRect's top and bottom rows both fall within its bounds,
        // tested at its left and right columns.
        if (!firstInside && !lastInside)
        {
            if (book.MaxRowCount - 1 == this.LastRow && this.FirstRow == 0)
            {
                return this;
            }
            Rectangle bounds = Rectangle.FromLTRB(this.FirstColumn, this.FirstRow, this.LastColumn, this.LastRow);
            bool topInside = RectangleContains(bounds, destRect.Top, bounds.Left);
            bool bottomInside = RectangleContains(bounds, destRect.Bottom, bounds.Right);
            if (!topInside || !bottomInside)
            {
                return this;
            }
        }
        // A pure row move on one sheet goes to MoveRows and a pure column move to MoveColumns.
        // Moves with both shifts, or to another sheet, move the whole area only if a corner was
        // inside.
        if (columnShift == 0 && sheetIndex == destSheetIndex)
        {
            return this.MoveRows(sheetIndex, sourceRect, rowShift, destRect, ref changed, book);
        }
        if (rowShift == 0 && sheetIndex == destSheetIndex)
        {
            return this.MoveColumns(sheetIndex, sourceRect, columnShift, destRect, ref changed, book);
        }
        if (firstInside || lastInside)
        {
            return this.MoveWholeArea(sheetIndex, destSheetIndex, rowShift, columnShift, ref changed, book);
        }
        return this;
    }

    /// <summary>
    /// startsInSource compares only the first row with the top of sourceRect. The bottom edge is
    /// tested against destRect when moving up and against sourceRect otherwise.
    /// </summary>
    private Ptg MoveRows(int sheetIndex, Rectangle sourceRect, int rowShift, Rectangle destRect, ref bool changed, XlsWorkbook book)
    {
        bool startsInSource = this.firstRow >= sourceRect.Y;
        bool lastRowInside = rowShift < 0 ? this.IsBottomEdgeInside(destRect) : this.IsBottomEdgeInside(sourceRect);
        Rectangle bounds = Rectangle.FromLTRB(this.FirstColumn, this.FirstRow, this.LastColumn, this.LastRow);
        if (startsInSource && lastRowInside)
        {
            return this.MoveWholeArea(sheetIndex, sheetIndex, rowShift, 0, ref changed, book);
        }
        if (startsInSource)
        {
            return this.MoveFirstRow(sheetIndex, rowShift, sourceRect, destRect, ref changed, book);
        }
        if (lastRowInside)
        {
            return this.MoveLastRow(sheetIndex, rowShift, sourceRect, destRect, ref changed, book);
        }
        // When neither edge moves, an area that overlaps destRect without sharing its top or
        // bottom row is trimmed. For example, if destRect.Bottom is 8 and the move is downward,
        // FirstRow becomes 9. The trim does not set changed.
        Rectangle intersection = Rectangle.Intersect(bounds, destRect);
        if (intersection.IsEmpty || this.LastRow == destRect.Bottom || this.FirstRow == destRect.Top)
        {
            return this;
        }
        if (rowShift >= 0)
        {
            this.FirstRow = (ushort)(destRect.Bottom + 1);
        }
        else
        {
            this.LastRow = (ushort)(destRect.Top - 1);
        }
        return this;
    }

    /// <summary>
    /// Upward moves go to MoveFirstCell. A downward move that would push the first row past the
    /// last row leaves the area unchanged.
    /// </summary>
    private Ptg MoveFirstRow(int sheetIndex, int rowShift, Rectangle sourceRect, Rectangle destRect, ref bool changed, MellaRio.Core.IWorkbook workbook)
    {
        if (rowShift < 0)
        {
            return this.MoveFirstCell(sheetIndex, sheetIndex, rowShift, 0, ref changed, workbook);
        }
        if (this.FirstRow + rowShift > this.LastRow)
        {
            return this;
        }
        // If the destination lies entirely below the source, the first row shifts by rowShift.
        // Otherwise it is set relative to the source top: for example, sourceRect.Top 4 with
        // rowShift 2 gives 6. Neither path sets changed.
        if (destRect.Top > sourceRect.Bottom)
        {
            this.FirstRow = (ushort)(this.FirstRow + rowShift);
        }
        else
        {
            this.FirstRow = (ushort)(sourceRect.Top + rowShift);
        }
        return this;
    }

    /// <summary>
    /// Downward moves go to MoveLastCell. An upward move that keeps LastRow at or above FirstRow
    /// shifts it without setting changed.
    /// </summary>
    private Ptg MoveLastRow(int sheetIndex, int rowShift, Rectangle sourceRect, Rectangle destRect, ref bool changed, MellaRio.Core.IWorkbook workbook)
    {
        if (rowShift > 0)
        {
            return this.MoveLastCell(sheetIndex, sheetIndex, rowShift, 0, ref changed, workbook);
        }
        if (this.LastRow + rowShift < this.FirstRow)
        {
            return this;
        }
        this.LastRow = (ushort)(this.LastRow + rowShift);
        return this;
    }

    /// <summary>
    /// Unlike MoveRows, both edges are tested against sourceRect whatever the direction.
    /// </summary>
    private Ptg MoveColumns(int sheetIndex, Rectangle sourceRect, int columnShift, Rectangle destRect, ref bool changed, XlsWorkbook book)
    {
        bool leftInside = this.IsLeftEdgeInside(sourceRect);
        bool rightInside = this.IsRightEdgeInside(sourceRect);
        if (leftInside && rightInside)
        {
            return this.MoveWholeArea(sheetIndex, sheetIndex, 0, columnShift, ref changed, book);
        }
        if (leftInside)
        {
            return this.MoveFirstColumn(sheetIndex, columnShift, sourceRect, destRect, ref changed, book);
        }
        if (rightInside)
        {
            return this.MoveLastColumn(sheetIndex, columnShift, sourceRect, destRect, ref changed, book);
        }
        return this;
    }

    /// <summary>
    /// Leftward moves go to MoveFirstCell. A rightward move that would pass the last column leaves
    /// the area unchanged.
    /// </summary>
    private Ptg MoveFirstColumn(int sheetIndex, int columnShift, Rectangle sourceRect, Rectangle destRect, ref bool changed, MellaRio.Core.IWorkbook workbook)
    {
        if (columnShift < 0)
        {
            return this.MoveFirstCell(sheetIndex, sheetIndex, 0, columnShift, ref changed, workbook);
        }
        if (this.FirstColumn + columnShift > this.LastColumn)
        {
            return this;
        }
        // If the destination lies entirely right of the source, the first column shifts by
        // columnShift. Otherwise it becomes the column after sourceRect.Right. Neither path sets
        // changed.
        if (destRect.Left > sourceRect.Right)
        {
            this.FirstColumn = (byte)(this.FirstColumn + columnShift);
        }
        else
        {
            this.FirstColumn = (byte)(sourceRect.Right + 1);
        }
        return this;
    }

    /// <summary>
    /// Rightward moves go to MoveLastCell. For leftward moves, the choice between a plain shift and
    /// sourceRect.Left + 1 depends on destRect.Right compared with sourceRect.Left.
    /// </summary>
    private Ptg MoveLastColumn(int sheetIndex, int columnShift, Rectangle sourceRect, Rectangle destRect, ref bool changed, MellaRio.Core.IWorkbook workbook)
    {
        if (columnShift > 0)
        {
            return this.MoveLastCell(sheetIndex, sheetIndex, 0, columnShift, ref changed, workbook);
        }
        if (this.LastColumn + columnShift < this.FirstColumn)
        {
            return this;
        }
        if (destRect.Right > sourceRect.Left)
        {
            this.LastColumn = (byte)(this.LastColumn + columnShift);
        }
        else
        {
            this.LastColumn = (byte)(sourceRect.Left + 1);
        }
        return this;
    }

    /// <summary>
    /// A null sheet throws ArgumentNullException. Reversed columns are swapped in this instance
    /// itself before indexing, while rows are not swapped.
    /// </summary>
    public IXLSRange GetRange(MellaRio.Core.IWorkbook workbook, IWorksheet sheet)
    {
        if (sheet == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (this.FirstColumn > this.LastColumn)
        {
            int column = this.LastColumn;
            this.LastColumn = this.FirstColumn;
            this.FirstColumn = column;
        }
        // The sheet indexer is 1-based. For example, rows 0..2 and columns 1..3 map to sheet[1, 2,
        // 3, 4].
        return sheet[this.FirstRow + 1, this.FirstColumn + 1, this.LastRow + 1, this.LastColumn + 1];
    }

    /// <summary>
    /// X and Left are FirstColumn, and Y and Top are FirstRow. Right equals LastColumn, so a
    /// single-column area has width 0.
    /// </summary>
    public Rectangle GetBounds()
    {
        return Rectangle.FromLTRB(this.FirstColumn, this.FirstRow, this.LastColumn, this.LastRow);
    }

    /// <summary>
    /// Inverse of GetBounds: Left, Right, Top and Bottom are written back into the clone's corners,
    /// so the bounds from GetBounds round-trip unchanged.
    /// </summary>
    public Ptg CloneWithBounds(Rectangle bounds)
    {
        AreaPtg areaPtg = (AreaPtg)Clone();
        areaPtg.FirstColumn = bounds.Left;
        areaPtg.LastColumn = bounds.Right;
        areaPtg.FirstRow = bounds.Top;
        areaPtg.LastRow = bounds.Bottom;
        return areaPtg;
    }

    /// <summary>
    /// Builds the same replacement token that Offset returns when a shift leaves the sheet.
    /// </summary>
    public virtual Ptg ToErrorPtg()
    {
        FormulaToken token = this.GetFormulaToken();
        return FormulaUtil.CreatePtg(token, new object[] { this });
    }

    /// <summary>
    /// Keeps bounds and flag bytes and puts them on sheetIndex. A token code that is already a 3D
    /// variant is kept. Any other code goes through ToAreaCode, which throws for codes other than
    /// tArea1 to tArea3.
    /// </summary>
    public Ptg ToArea3dPtg(int sheetIndex)
    {
        Ptg result = new Area3DPtg(sheetIndex, this.FirstRow, this.FirstColumn, this.LastRow, this.LastColumn, this.Flags, this.LastFlags);
        if (TokenCode == FormulaToken.tArea3d1 || TokenCode == FormulaToken.tArea3d2 || TokenCode == FormulaToken.tArea3d3)
        {
            result.TokenCode = TokenCode;
        }
        else
        {
            result.TokenCode = Area3DPtg.TokenFromCode(ToAreaCode(TokenCode));
        }
        return result;
    }
}
