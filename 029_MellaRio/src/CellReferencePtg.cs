using System;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Represents a reference to a cell.
/// </summary>
[FormulaTokenAttribute(FormulaToken.tRef1)]
[FormulaTokenAttribute(FormulaToken.tRef2)]
[FormulaTokenAttribute(FormulaToken.tRef3)]
internal class CellReferencePtg : Ptg, FormulaHolder, ArrayValuePtg
{
    #region Consts

    /// <summary>
    /// Mask for extracting relative flag for row from the flags byte.
    /// </summary>
    public const byte RowRelativeFlag = 0x80;

    /// <summary>
    /// Mask for extracting relative flag for column from the flags byte.
    /// </summary>
    public const byte ColumnRelativeFlag = 0x40;

    private const char OpenBracketChar = '[';

    private const char CloseBracketChar = ']';

    public const string RowPrefix = "R";

    public const string ColumnPrefix = "C";

    public const char OpenBracket = '[';

    public const char CloseBracket = ']';

    #endregion

    #region Fields

    /// <summary>
    /// Row.
    /// </summary>
    private int cellRow;

    /// <summary>
    /// Column.
    /// </summary>
    private int cellColumn;

    /// <summary>
    /// Row segment byte (stores relative flags).
    /// </summary>
    private byte relativeFlags;

    #endregion

    #region Constructors

    /// <summary>Constructor.</summary>
    public CellReferencePtg()
    {
    }

    /// <summary>Constructor.</summary>
    /// <param name="s">Single location</param>
    public CellReferencePtg(string s)
    {
        Match match = FormulaUtil.CellRegex.Match(s);
        string columnName = match.Groups[RecordTableEnumerator.b("", 5)].Value;
        string rowName = match.Groups[RecordTableEnumerator.b("", 5)].Value;
        this.SetA1Reference(columnName, rowName);
        TokenCode = FormulaToken.tRef2;
    }

    /// <summary>Constructor.</summary>
    public CellReferencePtg(DataProvider data, int offset, ExcelVersion version)
        : base(data, offset, version)
    {
    }

    /// <summary>Constructor.</summary>
    public CellReferencePtg(int row, int col, byte rowsegment)
    {
        cellRow = row;
        cellColumn = col;
        relativeFlags = rowsegment;
    }

    /// <summary>Constructor.</summary>
    public CellReferencePtg(int row, int col, string rowName, string columnName, bool isR1C1)
    {
        this.SetReference(row, col, rowName, columnName, isR1C1);
    }

    /// <summary>Constructor.</summary>
    public CellReferencePtg(CellReferencePtg source)
    {
        cellRow = source.GetRow();
        cellColumn = source.cellColumn;
        relativeFlags = source.relativeFlags;
    }

    #endregion

    #region Accessors

    /// <summary>
    /// Gets row.
    /// </summary>
    public virtual int GetRow()
    {
        return cellRow;
    }

    /// <summary>
    /// Sets row.
    /// </summary>
    public virtual void SetRow(int value)
    {
        cellRow = value;
    }

    /// <summary>
    /// Gets flag indicating whether specified row is relative.
    /// </summary>
    public virtual bool GetRowRelative()
    {
        return HasFlag(relativeFlags, RowRelativeFlag);
    }

    /// <summary>
    /// Sets flag indicating whether specified row is relative.
    /// </summary>
    public virtual void SetRowRelative(bool value)
    {
        relativeFlags = SetFlag(relativeFlags, RowRelativeFlag, value);
    }

    /// <summary>
    /// Gets flag indicating whether specified column is relative.
    /// </summary>
    public virtual bool GetColumnRelative()
    {
        return HasFlag(relativeFlags, ColumnRelativeFlag);
    }

    /// <summary>
    /// Sets flag indicating whether specified column is relative.
    /// </summary>
    public virtual void SetColumnRelative(bool value)
    {
        relativeFlags = SetFlag(relativeFlags, ColumnRelativeFlag, value);
    }

    /// <summary>
    /// Gets column.
    /// </summary>
    public virtual int GetColumn()
    {
        return cellColumn;
    }

    /// <summary>
    /// Sets column.
    /// </summary>
    public virtual void SetColumn(int value)
    {
        cellColumn = value;
    }

    /// <summary>
    /// Gets row segment byte.
    /// </summary>
    protected byte GetFlags()
    {
        return relativeFlags;
    }

    /// <summary>
    /// Sets row segment byte.
    /// </summary>
    protected void SetFlags(byte value)
    {
        relativeFlags = value;
    }

    #endregion

    #region Overrides Methods

    /// <summary>
    /// Gets PTG size.
    /// </summary>
    public override int GetSize(ExcelVersion provider)
    {
        switch (provider)
        {
            case ExcelVersion.Version97to2003:
                return 5;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
                return 10;
            default:
                throw new ArgumentOutOfRangeException("version");
        }
    }

    /// <summary>
    /// Returns string representation for current class.
    /// </summary>
    public override string ToString()
    {
        return GetReferenceString(0, 0, cellRow, cellColumn, GetRowRelative(), GetColumnRelative(), false);
    }

    /// <summary>
    /// Converts <b>CODE</b> into readable string format.
    /// </summary>
    /// <param name="util"><see cref="FormulaUtil"/> object.</param>
    /// <param name="rowIndex">Parent row index.</param>
    /// <param name="columnIndex">Parent column index.</param>
    /// <param name="isR1C1Mode">R1 C1 mode.</param>
    /// <param name="formatInfo">Number format info object.</param>
    /// <param name="isRelative">Indicates whether these reference is relative.</param>
    /// <returns>String in appropriate format.</returns>
    public override string ToString(FormulaUtil util, int rowIndex, int columnIndex, bool isR1C1Mode, NumberFormatInfo formatInfo, bool isRelative)
    {
        return GetReferenceString(rowIndex, columnIndex, GetRow(), GetColumn(), GetRowRelative(), GetColumnRelative(), isR1C1Mode);
    }

    /// <summary>
    /// Converts current <b>PTG</b> to array of <see cref="System.Byte"/>.
    /// </summary>
    /// <returns>Sequence of bytes.</returns>
    public override byte[] ToByteArray(ExcelVersion version)
    {
        byte[] arrayData = base.ToByteArray(version);
        int num = 1;
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                if (cellRow > 65535 || cellColumn > 255)
                {
                    FormulaToken token = GetErrorTokenCode();
                    arrayData[0] = (byte)token;
                }
                BitConverter.GetBytes((ushort)cellRow).CopyTo(arrayData, num);
                num += 2;
                arrayData[num] = (byte)cellColumn;
                num++;
                break;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
                BitConverter.GetBytes(cellRow).CopyTo(arrayData, num);
                num += 4;
                BitConverter.GetBytes(cellColumn).CopyTo(arrayData, num);
                num += 4;
                break;
            default:
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 1));
        }
        arrayData[num] = relativeFlags;
        return arrayData;
    }

    /// <summary>
    /// Reads the reference from the data provider.
    /// </summary>
    public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
    {
        if (version == ExcelVersion.Version97to2003)
        {
            cellRow = provider.ReadUInt16(offset);
            offset += 2;
            cellColumn = provider.ReadByte(offset++);
            relativeFlags = provider.ReadByte(offset++);
            return;
        }
        if (version == ExcelVersion.Version2007 || version == ExcelVersion.Version2010 || version == ExcelVersion.Version2013)
        {
            cellRow = provider.ReadInt32(offset);
            offset += 4;
            cellColumn = provider.ReadInt32(offset);
            offset += 4;
            relativeFlags = provider.ReadByte(offset++);
            return;
        }
        throw new ArgumentOutOfRangeException("version");
    }

    /// <summary>
    /// Offsets the reference by the specified number of rows and columns.
    /// </summary>
    public override Ptg Offset(int rowOffset, int columnOffset, XlsWorkbook book)
    {
        CellReferencePtg result = (CellReferencePtg)base.Offset(rowOffset, columnOffset, book);
        int row = GetRowRelative() ? GetRow() + rowOffset : GetRow();
        int column = GetColumnRelative() ? GetColumn() + columnOffset : GetColumn();
        if (row < 0 || row > book.MaxRowCount - 1 || column < 0 || column > book.MaxColumnCount - 1)
        {
            FormulaToken errorToken = GetErrorTokenCode();
            return FormulaUtil.baxs(errorToken, ToString(book.FormulaUtil), (MellaRio.Core.IWorkbook)book);
        }
        result.SetRow(row);
        result.SetColumn(column);
        return result;
    }

    /// <summary>
    /// Offsets the reference when a block of cells is moved.
    /// </summary>
    public override Ptg Offset(int currentSheetIndex, int tokenRow, int tokenColumn, int sourceSheetIndex, Rectangle sourceRect, int destSheetIndex, Rectangle destRect, out bool changed, XlsWorkbook book)
    {
        changed = false;
        CellReferencePtg result = (CellReferencePtg)base.Offset(currentSheetIndex, tokenRow, tokenColumn, sourceSheetIndex, sourceRect, destSheetIndex, destRect, out changed, book);
        int rowOffset = destRect.Top - sourceRect.Top;
        int columnOffset = destRect.Left - sourceRect.Left;
        int row = GetRow();
        int column = GetColumn();
        if (currentSheetIndex == sourceSheetIndex)
        {
            if (RectangleContains(sourceRect, row, column))
            {
                row += rowOffset;
                column += columnOffset;
                return result.OffsetTo(currentSheetIndex, destSheetIndex, row, column, ref changed, book);
            }
            if (RectangleContains(destRect, row, column))
            {
                return ConvertToError();
            }
            return result;
        }
        if (currentSheetIndex != destSheetIndex || sourceSheetIndex == destSheetIndex || !RectangleContains(destRect, tokenRow, tokenColumn))
        {
            return result;
        }
        changed = true;
        return this.MoveToSheet(result, sourceSheetIndex, sourceRect, destSheetIndex, rowOffset, columnOffset, book);
    }

    /// <summary>
    /// Creates a relative version of the Ptg for being used
    /// during constant array parsing.
    /// </summary>
    /// <param name="book">Workbook</param>
    /// <param name="rwAdjustment">Row Adjustment required</param>
    /// <param name="cAdjustment">column Adjustment required</param>
    /// <returns>A new Ptg of the current type, but relative</returns>
    public override Ptg ConvertPtgToNPtg(MellaRio.Core.IWorkbook book, int rwAdjustment, int cAdjustment)
    {
        int column = GetColumnRelative() ? GetColumn() - cAdjustment : GetColumn();
        int row = GetRowRelative() ? GetRow() - rwAdjustment : GetRow();
        FormulaToken token = NPtgReference.__n4e07408562bedb8b60ce05c1(GetRefKind());
        NPtgReference refn = (NPtgReference)FormulaUtil.baxr(token);
        if (book.Version != ExcelVersion.Version97to2003)
        {
            CellReferencePtg self = refn;
            self.SetRow(row);
            self.SetColumn(column);
        }
        else
        {
            refn.SetRow(row);
            refn.SetColumn(column);
        }
        ((CellReferencePtg)refn).SetFlags(GetFlags());
        return refn;
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// Sets the reference from its text parts.
    /// </summary>
    protected void SetReference(int row, int column, string rowName, string columnName, bool isR1C1)
    {
        if (isR1C1)
        {
            this.SetR1C1Reference(row, column, columnName, rowName);
            return;
        }
        this.SetA1Reference(columnName, rowName);
    }

    /// <summary>
    /// Sets the reference from A1 column and row names.
    /// </summary>
    protected void SetA1Reference(string columnName, string rowName)
    {
        if (rowName == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 19));
        }
        if (rowName.Length == 0)
        {
            throw new ArgumentException("value");
        }
        if (columnName == null)
        {
            throw new ArgumentNullException("value");
        }
        if (columnName.Length == 0)
        {
            throw new ArgumentException("value");
        }
        bool isRelative;
        cellColumn = ParseRefIndex(0, columnName, false, out isRelative);
        this.SetColumnRelative(isRelative);
        cellRow = ParseRowIndex(0, rowName, false, out isRelative);
        this.SetRowRelative(isRelative);
    }

    /// <summary>
    /// Sets the reference from R1C1 column and row parts.
    /// </summary>
    protected void SetR1C1Reference(int row, int column, string columnName, string rowName)
    {
        bool isRelative;
        cellColumn = ParseR1C1Index(column, columnName, out isRelative);
        this.SetColumnRelative(isRelative);
        cellRow = ParseR1C1Index(row, rowName, out isRelative);
        this.SetRowRelative(isRelative);
    }

    /// <summary>
    /// Creates a 3D reference for a reference moved to another sheet.
    /// </summary>
    protected virtual Ptg MoveToSheet(CellReferencePtg reference, int sourceSheetIndex, Rectangle sourceRect, int destSheetIndex, int rowOffset, int columnOffset, XlsWorkbook book)
    {
        int sheetIndex = sourceSheetIndex;
        bool isInSource = this.IsInRectangle(sourceRect);
        int row = reference.GetRow();
        int column = reference.GetColumn();
        if (isInSource)
        {
            sheetIndex = destSheetIndex;
            row += rowOffset;
            column += columnOffset;
        }
        FormulaToken token = Ref3dPtg.__n4e07408562bedb8b60ce05c1(GetRefKind());
        object[] args = new object[] { sheetIndex, row, column, relativeFlags };
        return (CellReferencePtg)FormulaUtil.baxs(token, args);
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Gets the token class of the current token.
    /// </summary>
    public virtual int GetRefKind()
    {
        return GetTokenClass(TokenCode);
    }

    /// <summary>
    /// Gets the error token code matching the current token class.
    /// </summary>
    public virtual FormulaToken GetErrorTokenCode()
    {
        int tokenClass = GetRefKind();
        return CellRangePtg.__n4e07408562bedb8b60ce05c1(tokenClass);
    }

    /// <summary>
    /// Get ref flag.
    /// </summary>
    public static bool HasFlag(byte value, byte flag)
    {
        return (value & flag) != 0;
    }

    /// <summary>
    /// Sets ref flag.
    /// </summary>
    public static byte SetFlag(byte value, byte flag, bool isSet)
    {
        value &= (byte)~flag;
        if (isSet)
        {
            value += flag;
        }
        return value;
    }

    /// <summary>
    /// Convert number to string reference.
    /// </summary>
    [CLSCompliant(false)]
    public static string GetReferenceString(int baseRow, int baseColumn, int row, int column, bool rowRelative, bool columnRelative, bool isR1C1)
    {
        if (!isR1C1)
        {
            return GetA1Name(column, row, columnRelative, rowRelative);
        }
        return GetR1C1Name(baseRow, baseColumn, row, column, rowRelative, columnRelative);
    }

    /// <summary>
    /// Convert offsets to R1C1 string reference.
    /// </summary>
    public static string GetR1C1Offset(int column, int row)
    {
        return RecordTableEnumerator.b("", 12)
            + (row == 0 ? "" : string.Concat(RecordTableEnumerator.b("", 12), row, RecordTableEnumerator.b("", 12)))
            + RecordTableEnumerator.b("", 12)
            + (column == 0 ? "" : string.Concat(RecordTableEnumerator.b("", 12), column, RecordTableEnumerator.b("", 12)));
    }

    /// <summary>
    /// Convert char reference to number.
    /// </summary>
    public static int ParseRefIndex(int baseIndex, string reference, bool isR1C1, out bool isRelative)
    {
        if (!isR1C1)
        {
            return ParseRefIndexText(reference, out isRelative);
        }
        return ParseR1C1Index(baseIndex, reference, out isRelative);
    }

    /// <summary>
    /// Convert char reference to number.
    /// </summary>
    public static int ParseRefIndexText(string reference, out bool isRelative)
    {
        if (reference == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }
        if (reference.Length == 0)
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 11));
        }
        isRelative = reference[0] != '$';
        if (!isRelative)
        {
            reference = reference.Substring(1);
        }
        return ColumnLetterConverter.ix(reference) - 1;
    }

    /// <summary>
    /// Convert row reference to number.
    /// </summary>
    public static int ParseRowIndex(int baseIndex, string reference, bool isR1C1, out bool isRelative)
    {
        if (!isR1C1)
        {
            return ParseRowIndexText(reference, out isRelative);
        }
        return ParseR1C1Index(baseIndex, reference, out isRelative);
    }

    /// <summary>
    /// Convert row reference to number.
    /// </summary>
    public static int ParseRowIndexText(string reference, out bool isRelative)
    {
        if (reference == null)
        {
            throw new ArgumentNullException("reference");
        }
        if (reference.Length == 0)
        {
            throw new ArgumentException("Invalid reference");
        }
        isRelative = reference[0] != '$';
        if (!isRelative)
        {
            reference = reference.Substring(1);
        }
        return int.Parse(reference) - 1;
    }

    /// <summary>
    /// Convert R1C1 reference part to number.
    /// </summary>
    public static int ParseR1C1Index(int baseIndex, string reference, out bool isRelative)
    {
        isRelative = false;
        if (reference == null)
        {
            return -1;
        }
        int length = reference.Length;
        if (length < 2)
        {
            isRelative = true;
            return baseIndex;
        }
        reference = reference.Substring(1);
        length--;
        if (reference[0] == '[' && reference[length - 1] == ']')
        {
            length -= 2;
            reference = reference.Substring(1, length);
            isRelative = true;
        }
        int value = int.Parse(reference);
        if (isRelative)
        {
            return baseIndex + value;
        }
        return value - 1;
    }

    /// <summary>
    /// Gets the reference token for the specified token class (tRef1, tRef2, tRef3).
    /// </summary>
    public static FormulaToken GetRefToken(int tokenClass)
    {
        switch (tokenClass)
        {
            case 1:
                return FormulaToken.tRef1;
            case 2:
                return FormulaToken.tRef2;
            case 3:
                return FormulaToken.tRef3;
            default:
                throw new ArgumentOutOfRangeException("refTokenClass");
        }
    }

    /// <summary>
    /// Converts abstract token to its class.
    /// </summary>
    public static int GetTokenClass(FormulaToken token)
    {
        switch (token)
        {
            case FormulaToken.tRef1:
            case FormulaToken.tRefErr1:
                return 1;
            case FormulaToken.tRef2:
            case FormulaToken.tRefErr2:
                return 2;
            case FormulaToken.tRef3:
            case FormulaToken.tRefErr3:
                return 3;
            default:
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));
        }
    }

    /// <summary>
    /// Convert number to string reference.
    /// </summary>
    public static string GetR1C1Name(int baseRow, int baseColumn, int row, int column, bool rowRelative, bool columnRelative)
    {
        return GetR1C1Part(baseRow, RecordTableEnumerator.b("", 6), row, rowRelative) + GetR1C1Part(baseColumn, RecordTableEnumerator.b("", 6), column, columnRelative);
    }

    /// <summary>
    /// Convert number to string reference.
    /// </summary>
    public static string GetR1C1Part(int baseIndex, string prefix, int index, bool isRelative)
    {
        if (prefix == null)
        {
            throw new ArgumentNullException("refTokenToString");
        }
        if (isRelative)
        {
            index -= baseIndex;
            if (index == 0)
            {
                return prefix;
            }
        }
        string result = prefix;
        if (isRelative)
        {
            result += '[';
        }
        else
        {
            index++;
        }
        result += index.ToString();
        if (isRelative)
        {
            result += ']';
        }
        return result;
    }

    /// <summary>
    /// Gets the range of the referenced cell.
    /// </summary>
    public MellaRio.Core.IXLSRange GetRange(MellaRio.Core.IWorkbook book, MellaRio.Core.IWorksheet sheet)
    {
        if (sheet == null)
        {
            throw new ArgumentNullException("worksheet");
        }
        return sheet.Range[cellRow + 1, cellColumn + 1];
    }

    /// <summary>
    /// Gets bounding rectangle for current ref.
    /// </summary>
    public Rectangle GetCellRectangle()
    {
        return Rectangle.FromLTRB(GetColumn(), GetRow(), GetColumn(), GetRow());
    }

    /// <summary>
    /// Creates a copy of the reference placed at the top left corner of the bounds.
    /// </summary>
    public Ptg CloneAtPosition(Rectangle bounds)
    {
        CellReferencePtg result = (CellReferencePtg)Clone();
        result.SetColumn(bounds.Left);
        result.SetRow(bounds.Top);
        return result;
    }

    /// <summary>
    /// Creates a 3D reference to the same cell on the specified sheet.
    /// </summary>
    public Ptg CreateRefPtg(int position)
    {
        int tokenClass = GetTokenClass(TokenCode);
        FormulaToken formulaToken = Ref3dPtg.__n4e07408562bedb8b60ce05c1(tokenClass);
        Ptg result = new Ref3dPtg(position, GetRow(), GetColumn(), GetFlags());
        result.TokenCode = formulaToken;
        return result;
    }

    /// <summary>
    /// Converts the reference into an error reference.
    /// </summary>
    public virtual Ptg ConvertToError()
    {
        FormulaToken token = GetErrorTokenCode();
        object[] args = new object[1] { this };
        return FormulaUtil.baxs(token, args);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Convert number to string reference.
    /// </summary>
    private static string GetA1Name(int column, int row, bool columnRelative, bool rowRelative)
    {
        string columnName = ColumnLetterConverter.ix(column + 1);
        int rowNumber = row + 1;
        string rowName = rowNumber.ToString();
        if (!rowRelative)
        {
            rowName = RecordTableEnumerator.b("", 11) + rowName;
        }
        if (!columnRelative)
        {
            columnName = RecordTableEnumerator.b("", 11) + columnName;
        }
        return columnName + rowName;
    }

    /// <summary>
    /// Checks whether the referenced cell lies in the rectangle.
    /// </summary>
    private bool IsInRectangle(Rectangle rectangle)
    {
        int row = GetRow();
        int column = GetColumn();
        return RectangleContains(rectangle, row, column);
    }

    /// <summary>
    /// Moves the reference to the specified cell.
    /// </summary>
    private Ptg OffsetTo(int currentSheetIndex, int destSheetIndex, int row, int column, ref bool changed, XlsWorkbook book)
    {
        if (row < 0 || row > book.MaxRowCount - 1 || column < 0 || column > book.MaxColumnCount - 1)
        {
            FormulaToken errorToken = GetErrorTokenCode();
            return FormulaUtil.baxs(errorToken, ToString());
        }
        if (currentSheetIndex != destSheetIndex)
        {
            changed = true;
            FormulaToken token = Ref3dPtg.__n4e07408562bedb8b60ce05c1(GetRefKind());
            object[] args = new object[] { destSheetIndex, row, column, relativeFlags };
            return FormulaUtil.baxs(token, args);
        }
        SetRow(row);
        SetColumn(column);
        changed = true;
        return this;
    }

    #endregion
}
