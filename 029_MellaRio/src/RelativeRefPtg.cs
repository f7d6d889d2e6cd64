/*
 * Represents a formula token that refers to a single cell by zero-based row and column, plus a
 * flag byte that marks each coordinate as relative or absolute. It reads and writes the token in
 * two binary layouts: 16-bit row and 8-bit column for the 97–2003 format, and 32-bit row and
 * column for the newer formats. It parses and prints A1 and R1C1 text forms, with "$" marking
 * absolute coordinates in A1. It also rebuilds itself when formulas are offset, cells are moved,
 * or the reference becomes 3D or an error. When it converts, it maps its tRef1/tRef2/tRef3 subtype
 * (1 to 3) onto the matching token of the target family.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;
using System.Text.RegularExpressions;
using System.Globalization;
using MellaRio.Core;
using MellaRio.Core.Parser;


[FormulaTokenAttribute(FormulaToken.tRef3)]
[FormulaTokenAttribute(FormulaToken.tRef2)]
[FormulaTokenAttribute(FormulaToken.tRef1)]
class RelativeRefPtg : Ptg, FormulaHolder, IFormulaCopyable
{

    /// <summary>
    /// Bit in the flag byte that is set when the row is relative; SetBit and GetBit read and change
    /// it through IsRowRelative.
    /// </summary>
    public const byte RelativeRowFlag = 128;
    /// <summary>
    /// Bit in the flag byte that is set when the column is relative; it can be combined with
    /// RelativeRowFlag, so 192 means both coordinates are relative.
    /// </summary>
    public const byte RelativeColumnFlag = 64;

    const char mb_RelativeStart = '[';

    const char mb_RelativeEnd = ']';

    /// <summary>
    /// R1C1 prefixes used by ConvertToR1C1; the R1C1 parser skips the first character of each part
    /// and does not check which letter it is.
    /// </summary>
    public const string RowPrefix = "R";
    public const string ColumnPrefix = "C";


    public const char OpenBracket = '[';
    public const char CloseBracket = ']';
    #region Fields

    /// <summary>
    /// Zero-based row index: GetRange and ConvertToA1 add 1, and the parsers subtract 1 from
    /// one-based text.
    /// </summary>
    private int _Row;

    /// <summary>
    /// Zero-based column index, handled the same way as _Row.
    /// </summary>
    private int _Column;

    /// <summary>
    /// Flag byte holding RelativeRowFlag and RelativeColumnFlag. It is written and read as the last
    /// byte of the binary token.
    /// </summary>
    private byte _btRelative;
    #endregion

    #region .ctor

    public RelativeRefPtg()
    {
    }

    public RelativeRefPtg(string address)
    {
        // The regex match result is not checked, so an address that does not match yields empty
        // groups, and the Set overload throws ArgumentException on them.
        Match m = FormulaUtil.CellRegex.Match(address);
        string sRow = m.Groups["Row"].Value;
        string sColumn = m.Groups["Column"].Value;
        this.Set(sRow, sColumn);
        this.TokenCode = FormulaToken.tRef2;
    }
    public RelativeRefPtg(DataProvider provider, int curPos, ExcelVersion version)
        : base(provider, curPos, version)
    {

    }

    /// <summary>
    /// Takes already-decoded coordinates and a raw flag byte, storing them without any range check.
    /// </summary>
    public RelativeRefPtg(int row, int column, byte btRelative)
    {
        _Row = row;
        _Column = column;
        _btRelative = btRelative;
    }

    /// <summary>
    /// Dispatches to the R1C1 or A1 parser, depending on r1c1; row and column are used only as the
    /// base for bracketed R1C1 offsets.
    /// </summary>
    public RelativeRefPtg(int row, int column, string refName, string colName, bool r1c1)
    {
        this.Set(row, column, refName, colName, r1c1);
    }

    /// <summary>
    /// Copies row, column and the flag byte.
    /// </summary>
    public RelativeRefPtg(RelativeRefPtg copy)
    {
        _Row = copy.Row;
        _Column = copy._Column;
        _btRelative = copy._btRelative;
    }
    #endregion

    #region



    public virtual int Row
    {
        get { return _Row; }
        set { _Row = value; }
    }


    public virtual bool IsRowRelative
    {
        get { return GetBit(_btRelative, RelativeRowFlag); }
        set { _btRelative = SetBit(_btRelative, RelativeRowFlag, value); }
    }



    public virtual bool ColumnRelative
    {
        get { return GetBit(_btRelative, RelativeColumnFlag); }
        set { _btRelative = SetBit(_btRelative, RelativeColumnFlag, value); }
    }



    public virtual int Column
    {
        get { return _Column; }
        set { _Column = value; }
    }
    #endregion

    #region Abstract Methods

    /// <summary>
    /// Exposes the raw flag byte to subclasses and to the conversion methods, which copy it
    /// unchanged into new tokens.
    /// </summary>
    protected byte Flags2
    {
        get { return _btRelative; }
        set { _btRelative = value; }
    }

    /// <summary>
    /// Size includes the token code byte: 1+2+1+1 = 5 for the 97–2003 layout and 1+4+4+1 = 10 for
    /// the newer layout. It must match what ToByteArray writes and InfillPTG reads.
    /// </summary>
    public override int GetSize(ExcelVersion version)
    {
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                return (5);
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                return (10);
        }
        throw new ArgumentOutOfRangeException("version");
    }

    public override string ToString()
    {
        // Prints in A1 form with a zero base, so the flag byte decides where the "$" marks go.
        return ToString(0, 0, _Row, _Column, this.IsRowRelative, this.ColumnRelative, false);
    }

    public override string ToString(FormulaUtil formulaUtil, int iRowBase, int iColBase, bool r1c1, NumberFormatInfo numberFormat, bool isrpn)
    {
        // The base row and column only matter for R1C1 output, where relative coordinates are
        // printed as offsets from them.
        return ToString(iRowBase, iColBase, this.Row, this.Column, this.IsRowRelative, this.ColumnRelative, r1c1);
    }

    public override byte[] ToByteArray(ExcelVersion version)
    {
        // The base presumably fills index 0 with the token code, so field writing starts at index
        // 1.
        byte[] res = base.ToByteArray(version);
        int pos = 1; //including token code


        switch (version)
        {

            case ExcelVersion.Version97to2003:
                {
                    // Coordinates beyond the 65535-row or 255-column limit of the old format make
                    // the token byte the matching error token. The values are still narrowed and
                    // written below.
                    if (_Row > 65535 || _Column > 255)
                    {
                        FormulaToken errorToken = GetToken();
                        res[0] = (byte)errorToken;
                    }

                    UInt16 word = (ushort)_Row;
                    BitConverter.GetBytes(word).CopyTo(res, pos);
                    pos += 2;
                    res[pos] = (byte)_Column;
                    pos++;
                    break;
                }
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                {
                    BitConverter.GetBytes(_Row).CopyTo(res, pos);
                    pos += 4;

                    BitConverter.GetBytes(_Column).CopyTo(res, pos);
                    pos += 4;
                    break;
                }
            default:
                throw new ArgumentOutOfRangeException("version");
        }

        // The flag byte ends up at index 4 in the old layout and at index 9 in the new one.
        res[pos] = _btRelative;

        return res;
    }
    #endregion

    /// <summary>
    /// In R1C1 mode both parts are read relative to the given base row and column. In A1 mode the
    /// base is ignored.
    /// </summary>
    protected void Set(int row, int column, string refName, string colName, bool r1c1)
    {
        if (r1c1)
        {
            Set(row, column, colName, refName);
            return;
        }
        Set(colName, refName);
    }
    /// <summary>
    /// Parses A1 parts: the column goes through letter conversion and the row through integer
    /// parsing. Each part may start with "$" to make it absolute, and null or empty parts throw.
    /// </summary>
    protected void Set(string colName, string refName)
    {
        if (refName == null)
            throw new ArgumentNullException("row");
        if (refName.Length == 0)
            throw new ArgumentException("row");

        if (colName == null)
            throw new ArgumentNullException("col");
        if (colName.Length == 0)
            throw new ArgumentException("col");

        bool isRelative;
        _Column = ParseRowOrColumn(0, colName, false, out isRelative);
        this.ColumnRelative = isRelative;

        // With isRelative false, ReadBaseValue strips a leading "$" and subtracts 1, so "$7" gives
        // row 6 marked absolute.
        _Row = ReadBaseValue(0, refName, false, out isRelative);
        this.IsRowRelative = isRelative;
    }
    /// <summary>
    /// Parses R1C1 parts against the base, for example base row 5 with "R[2]" gives 7 relative, and
    /// "R3" gives 2 absolute.
    /// </summary>
    protected void Set(int row, int column, string colName, string refName)
    {
        bool isRelative;
        _Column = ReadRelativeBaseValue(column, colName, out isRelative);
        this.ColumnRelative = isRelative;

        _Row = ReadRelativeBaseValue(row, refName, out isRelative);
        this.IsRowRelative = isRelative;
    }
    /// <summary>
    /// Turns one-based A1 row text into a zero-based index, for example "12" gives 11 relative and
    /// "$12" gives 11 absolute. Text that is not numeric makes int.Parse throw.
    /// </summary>
    public static int ReadBaseValue(string readValue, out bool isRelative)
    {
        if (readValue == null)
            throw new ArgumentNullException("readValue");
        if (readValue.Length == 0)
            throw new ArgumentException("readValue");

        isRelative = readValue[0] != '$';

        if (!isRelative)
            readValue = readValue.Substring(1);

        return int.Parse(readValue) - 1;
    }
    /// <summary>
    /// Chooses A1-style parsing when isRelative is false and R1C1-style parsing otherwise. The
    /// parsed relativity is returned in isRelative1.
    /// </summary>
    public static int ReadBaseValue(int baseRowCol, string readValue, bool isRelative,out bool isRelative1)
    {         
        if (!isRelative)
        {
            return ReadBaseValue(readValue,out isRelative1);
        }
        return ReadRelativeBaseValue(baseRowCol, readValue, out isRelative1);
    }

    /// <summary>
    /// Same as ReadBaseValue but converts column letters through ColumnLetterConverter, whose
    /// one-based result is reduced by 1.
    /// </summary>
    public static int ParseIndex(string readValue, out bool isRelative)
    {
        if (readValue == null)
            throw new ArgumentNullException("readValue");
        if (readValue.Length == 0)
            throw new ArgumentException("readValue");

        isRelative = readValue[0] != '$';

        if (!isRelative)
            readValue = readValue.Substring(1);

        return ColumnLetterConverter.GetColumn(readValue) - 1;
    }

    /// <summary>
    /// Chooses between letter-based A1 column parsing and R1C1 parsing, in the same way as the
    /// ReadBaseValue overload.
    /// </summary>
    public static int ParseRowOrColumn(int baseRowCol, string readValue, bool isRelative, out bool isRelative1)
    {
        if (!isRelative)
        {
            return ParseIndex(readValue, out isRelative1);
        }
        return ReadRelativeBaseValue(baseRowCol, readValue, out isRelative1);
    }

    /// <summary>
    /// Parses an R1C1 part such as "C", "C[-3]" or "C4". Null returns -1 marked absolute, and a
    /// lone prefix means the base itself marked relative.
    /// </summary>
    public static int ReadRelativeBaseValue(int baseRowCol,
                                            string readValue, out bool isRelative)
    {
        isRelative = false;


        if (readValue == null)
            return -1;

        int length = readValue.Length;

        if (length < 2)
        {
            isRelative = true;
            return baseRowCol;
        }

        // Drops the prefix letter without checking it, so "X[1]" parses like "R[1]".
        readValue = readValue.Substring(1);
        length--;

        // Only a fully bracketed number is relative. For base 10, "[-3]" gives 7, while an
        // unbracketed "4" is absolute and one-based, so it gives 3.
        if (readValue[0] == '[' && readValue[length - 1] == ']')
        {
            length -= 2;
            readValue = readValue.Substring(1, length);
            isRelative = true;
        }

        int value = int.Parse(readValue);

        if (isRelative)
            return baseRowCol + value;

        return value - 1;
    }
    /// <summary>
    /// Maps subtype 1–3 to the plain reference token. Any other value throws.
    /// </summary>
    public static FormulaToken GetPtgType(int ptgType)
    {
        int subType = ptgType;

        switch (subType)
        {
            case 1:
                {
                    return FormulaToken.tRef1;
                }
            case 2:
                {
                    return FormulaToken.tRef2;
                }
            case 3:
                {
                    return FormulaToken.tRef3;
                }
            default:
                {
                    throw new ArgumentOutOfRangeException("ptgType");
                }
        }
    }

    /// <summary>
    /// Both the plain and the error variant of each subtype map to the same number, so error tokens
    /// can be converted back into the same family.
    /// </summary>
    public static int GetPtgType(FormulaToken ptg)
    {
        switch (ptg)
        {
            case FormulaToken.tRef1:
            case FormulaToken.tRefErr1:
                {
                    return 1;
                }
            case FormulaToken.tRef2:
            case FormulaToken.tRefErr2:
                {
                    return 2;
                }
            case FormulaToken.tRef3:
            case FormulaToken.tRefErr3:
                {
                    return 3;
                }
            default:
                {
                    throw new ArgumentOutOfRangeException("ptg");
                }
        }
    }




    /// <summary>
    /// Builds the row part, then the column part, so row 7 and column 2 relative to base (5, 2)
    /// gives "R[2]C".
    /// </summary>
    public static string ConvertToR1C1(int rowBase, int columnBase, int row, int column, bool rowRelative, bool columnRelative)
    {
        return ConvertToR1C1(rowBase, RowPrefix, row, rowRelative) +
            ConvertToR1C1(columnBase, ColumnPrefix, column, columnRelative);
    }
    /// <summary>
    /// A relative zero offset prints the bare prefix. Other relative values print as a signed
    /// bracketed offset, for example "R[-1]". Absolute values print one-based, for example
    /// zero-based 2 gives "R3".
    /// </summary>
    public static string ConvertToR1C1(int baseIndex, string name, int cel, bool relative)
    {
        if (name == null)
            throw new ArgumentNullException("name");

        if (relative == true)
        {
            cel -= baseIndex;

            if (cel == 0)
                return name;
        }

        string value = name;

        if (relative == true)
        {
            value = string.Concat(value, OpenBracket);
        }
        else
        {
            cel++;
        }

        value += cel.ToString();

        if (relative == true)
        {
            value = string.Concat(value, CloseBracket);
        }

        return value;
    }

    /// <summary>
    /// Treats both arguments as offsets and prints the row first, even though column is the first
    /// parameter, so (0, 3) gives "R[3]C".
    /// </summary>
    public static string ConvertToR1C1(int column, int row)
    {
        return RowPrefix + (row == 0 ? string.Empty : string.Concat(OpenBracket, row, CloseBracket)) +
            ColumnPrefix + (column == 0 ? string.Empty : string.Concat(OpenBracket, column, CloseBracket));
    }


    public IXLSRange GetRange(IWorkbook workbook, IWorksheet sheet)
    {
        if (sheet == null)
            throw new ArgumentNullException("sheet");
        // Worksheet ranges here are addressed one-based, hence the +1 on both zero-based
        // coordinates.
        return sheet.Range[_Row + 1, _Column + 1];
    }



    public Rectangle GetBounds()
    {
        // Returns a degenerate rectangle whose left and right are the column and whose top and
        // bottom are the row.
        return Rectangle.FromLTRB(this.Column, this.Row, this.Column, this.Row);
    }


    Ptg FormulaHolder.CreatePtg(Rectangle bounds) => CreateRefV(bounds);
    Ptg FormulaHolder.CreatePtg() => ConvertToError();

    public Ptg CreateRefV(Rectangle range)
    {
        // Keeps the token code and flags of a clone and moves it to the rectangle's top-left cell.
        RelativeRefPtg res = (RelativeRefPtg)this.Clone();
        res.Column = range.Left;
        res.Row = range.Top;

        return res;
    }

    /// <summary>
    /// Builds a 3D reference to the given sheet with the same row, column and flag byte. It keeps
    /// the subtype, so a tRef2 becomes the 3D token of subtype 2.
    /// </summary>
    public Ptg ConvertTo3D(int sheetIndex)
    {
        int ptgType = GetPtgType(TokenCode);


        FormulaToken ptg = Reference3dToken.GetPtgType(ptgType);

        Ptg res = new Reference3dToken(sheetIndex, this.Row, this.Column, Flags2);
        res.TokenCode = ptg;
        return res;
    }

    /// <summary>
    /// Builds the error token of the same subtype, passing this token as the constructor argument.
    /// </summary>
    public virtual Ptg ConvertToError()
    {
        FormulaToken errorToken = GetToken();
        return FormulaUtil.CreatePtg(errorToken, new object[] { this });
    }

    public virtual int GetTokenCode()
    {
        return GetPtgType(TokenCode);
    }

    /// <summary>
    /// Converts the subtype number into the matching RefErrorPtg token code.
    /// </summary>
    public virtual FormulaToken GetToken()
    {
        int code = GetTokenCode();
        return RefErrorPtg.GetPtgType(code);
    }

    /// <summary>
    /// Produces a RelativeReferenceToken in which relative coordinates become offsets from (iRow,
    /// iColumn), for example relative row 10 at iRow 7 gives 3. Absolute coordinates are kept.
    /// </summary>
    public override Ptg ConvertPtgToNPtg(IWorkbook book, int iRow, int iColumn)
    {
        int column = ColumnRelative ? Column - iColumn : Column;
        int row = IsRowRelative ? Row - iRow : Row;

        FormulaToken token = RelativeReferenceToken.GetPtgType(GetTokenCode());
        RelativeReferenceToken res = (RelativeReferenceToken)FormulaUtil.CreatePtg(token);

        if (book.Version == ExcelVersion.Version97to2003)
        {
            res.Row = row;
            res.Column = column;
        }
        else
        {
            RelativeRefPtg reference = res;
            reference.Row = row;
            reference.Column = column;
        }

        // Copies the relativity flags so the new token still knows which coordinates are offsets.
        res.Flags2 = Flags2;
        return res;
    }

    #region Offset

    /// <summary>
    /// Shifts only relative coordinates, for example a relative row 2 with offset -5 gives -3. A
    /// coordinate outside 0..Max-1 returns an error token built from this token's text.
    /// </summary>
    public override Ptg Offset(int iRowOffset, int iColumnOffset, XlsWorkbook book)
    {
        RelativeRefPtg res = (RelativeRefPtg)base.Offset(iRowOffset, iColumnOffset, book);

        int row = IsRowRelative ? Row + iRowOffset : Row;
        int column = ColumnRelative ? Column + iColumnOffset : Column;

        if (row < 0 || row > book.MaxRowCount - 1 || column < 0 || column > book.MaxColumnCount - 1)
        {
            FormulaToken errorToken = GetToken();
            return FormulaUtil.CreatePtg(errorToken, ToString(book.FormulaUtil), book);
        }

        res.Row = row;
        res.Column = column;
        return res;
    }

    /// <summary>
    /// Adjusts the reference when rectSource is moved to rectDest, with the offset taken from the
    /// top-left corners. bChanged is set by the base call and then by MoveReference or the
    /// cross-sheet branch.
    /// </summary>
    public override Ptg Offset(int iCurSheetIndex, int iTokenRow, int iTokenColumn, int iSourceSheetIndex,
        Rectangle rectSource, int iDestSheetIndex, Rectangle rectDest, out bool bChanged, XlsWorkbook book)
    {
        bChanged = false;
        RelativeRefPtg res = (RelativeRefPtg)base.Offset(iCurSheetIndex, iTokenRow, iTokenColumn, iSourceSheetIndex,
            rectSource, iDestSheetIndex, rectDest, out bChanged, book);

        int rowOffset = rectDest.Top - rectSource.Top;
        int columnOffset = rectDest.Left - rectSource.Left;
        int row = Row;
        int column = Column;

        if (iCurSheetIndex == iSourceSheetIndex)
        {
            // When the cell is inside the moved block, it follows the block, for example row 4
            // with source top 2 and dest top 10 becomes row 12.
            if (RectangleContains(rectSource, row, column))
            {
                row += rowOffset;
                column += columnOffset;
                return res.MoveReference(iCurSheetIndex, iDestSheetIndex, row, column, ref bChanged, book);
            }

            // When the cell is not moved but lies where the block lands, it is overwritten, so the
            // reference becomes an error.
            if (RectangleContains(rectDest, row, column))
                return ConvertToError();

            return res;
        }

        // The remaining case needs the formula to sit on the destination sheet of a move between
        // different sheets.
        if (iCurSheetIndex != iDestSheetIndex || iSourceSheetIndex == iDestSheetIndex)
            return res;

        // Uses the token's own cell position, not the referenced cell, to decide whether the
        // formula itself was moved onto the destination sheet.
        if (RectangleContains(rectDest, iTokenRow, iTokenColumn))
        {
            bChanged = true;
            return this.MoveToSheet(res, iSourceSheetIndex, rectSource, iDestSheetIndex, rowOffset, columnOffset, book);
        }

        return res;
    }

    /// <summary>
    /// Rewrites a moved formula as a 3D reference. It points back to the source sheet unless its
    /// target was also inside the moved block, in which case it points to the destination sheet
    /// with shifted coordinates.
    /// </summary>
    protected virtual Ptg MoveToSheet(RelativeRefPtg ptg, int iSourceSheetIndex, Rectangle rectSource,
        int iDestSheetIndex, int rowOffset, int columnOffset, XlsWorkbook book)
    {
        int sheetIndex = iSourceSheetIndex;
        bool isInside = this.IsInRectangle(rectSource);
        int row = ptg.Row;
        int column = ptg.Column;

        if (isInside)
        {
            sheetIndex = iDestSheetIndex;
            row += rowOffset;
            column += columnOffset;
        }

        FormulaToken token = Reference3dToken.GetPtgType(GetTokenCode());
        object[] args = new object[] { sheetIndex, row, column, _btRelative };
        // The 3D reference is created from the subtype of this token and the same flag byte.
        return (RelativeRefPtg)FormulaUtil.CreatePtg(token, args);
    }

    private bool IsInRectangle(Rectangle rect)
    {
        int row = Row;
        int column = Column;
        return RectangleContains(rect, row, column);
    }

    /// <summary>
    /// Validates the shifted cell. Moving between sheets produces a new 3D token, while a move on
    /// the same sheet updates and returns this instance, which is the clone made by the Offset
    /// caller.
    /// </summary>
    private Ptg MoveReference(int iCurSheetIndex, int iDestSheetIndex, int row, int column, ref bool bChanged, XlsWorkbook book)
    {
        if (row < 0 || row > book.MaxRowCount - 1 || column < 0 || column > book.MaxColumnCount - 1)
        {
            FormulaToken errorToken = GetToken();
            // The error text comes from the zero-base A1 form of the coordinates before the move.
            return FormulaUtil.CreatePtg(errorToken, ToString());
        }

        if (iCurSheetIndex != iDestSheetIndex)
        {
            bChanged = true;
            FormulaToken token = Reference3dToken.GetPtgType(GetTokenCode());
            object[] args = new object[] { iDestSheetIndex, row, column, _btRelative };
            return FormulaUtil.CreatePtg(token, args);
        }

        Row = row;
        Column = column;
        bChanged = true;
        return this;
    }
    #endregion

    #region Static Methods


    public static bool GetBit(byte num, byte bit)
    {
        return ((num & bit) != 0);
    }

    /// <summary>
    /// Clears the bit and then adds it back only when value is true, for example 192 with bit 64
    /// and false gives 128.
    /// </summary>
    public static byte SetBit(byte num, byte bit, bool value)
    {
        num = (byte)(num & (~bit));
        if (value)
            num += bit;
        return num;
    }

    [CLSCompliant(false)]
    public static string ToString(int rowBase, int columnBase, int row, int column, bool rowRelative, bool columnRelative, bool r1c1)
    {
        if (!r1c1)
        {
            return ConvertToA1(column, row, columnRelative, rowRelative);
        }
        return ConvertToR1C1(rowBase, columnBase, row, column, rowRelative, columnRelative);
    }

    private static string ConvertToA1(int column, int row,
        bool columnRelative, bool rowRelative)
    {
        // The zero-based coordinates become one-based text, for example row 4 gives "5", and the
        // column goes through the one-based letter converter.
        string colName = ColumnLetterConverter.GetColumnName(column + 1);
        int value = row + 1;
        string refName = value.ToString();

        if (!rowRelative)
            refName = "$" + refName;

        if (!columnRelative)
            colName = "$" + colName;

        return colName + refName;
    }
    #endregion


    #region 

    /// <summary>
    /// Reads the fields in the same order and widths that ToByteArray writes, and advances offset
    /// by 4 bytes for the old layout or 9 for the newer one.
    /// </summary>
    public override void InfillPTG(DataProvider reader, ref int offset,
                                   ExcelVersion version)
    {
        switch (version)
        {

            case ExcelVersion.Version97to2003:
                {
                    _Row = reader.ReadUInt16(offset);
                    offset += 2;

                    // The old format stores the column in a single byte, so columns read here
                    // range from 0 to 255.
                    _Column = reader.ReadByte(offset++);


                    break;
                }
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
            case ExcelVersion.Version2016:
                {
                    _Row = reader.ReadInt32(offset);
                    offset += 4;

                    _Column = reader.ReadInt32(offset);
                    offset += 4;


                    break;
                }
            default:
                throw new ArgumentOutOfRangeException("version");
        }

        _btRelative = reader.ReadByte(offset++);
    }
    #endregion
}
