/*
 * Reads, builds, sizes, writes and prints a formula array constant held as a row-major grid of
 * values. A grid comes either from token bytes (InfillPTG with a DataProvider, or the byte[] Fill
 * overload) or from formula text such as {1,2;3,4} through the string constructor, which splits
 * rows and columns and calls ParseValue on each cell. Every path fills the same shared state:
 * MaxColIndex, MaxRowIndex and Data. Serialize, DataSize and ToString then walk Data in the same
 * row-then-column order the readers use, so bytes written can be read back cell for cell.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Represents an array constant in a formula.
/// </summary>
[FormulaTokenAttribute(FormulaToken.tArray3)]
[FormulaTokenAttribute(FormulaToken.tArray1)]
[FormulaTokenAttribute(FormulaToken.tArray2)]
class ArrayPtg : Ptg, AttributeToken, ICloneable
{

    #region Constants

    /// <summary>
    /// Type codes stored in the first byte of each array value; every type except text is followed
    /// by exactly 8 bytes.
    /// </summary>
    public const byte NumberType = 1;
    public const byte TextType = 2;
    public const byte BooleanType = 4;
    public const byte ErrorType = 16;
    public const byte EmptyType = 0;

    #endregion Constants

    /// <summary>
    /// Default separator between columns.
    /// </summary>
    public static readonly string OperandsSeparator = "\x2C";
    /// <summary>
    /// Default separator between rows.
    /// </summary>
    public static readonly string RowSeparator = "\x3B";

    /// <summary>
    /// Represent the value of MaxColIndex
    /// </summary>
    byte MaxColIndex;
    /// <summary>
    /// Represent the value of MaxRowIndex
    /// </summary>
    ushort MaxRowIndex;
    /// <summary>
    /// Represent the value of Data
    /// </summary>
    object[,] Data;

    public ArrayPtg()
    {
    }

    public ArrayPtg(DataProvider provider, int offset, MellaRio.ExcelVersion version)
        : base(provider, offset, version)
    {
    }

    public ArrayPtg(string formula, FormulaUtil util)
    {
        // Drops the first and last characters, the enclosing braces; with separators ";" and ",",
        // "{1,2;3,4}" becomes "1,2;3,4", then rows "1,2" and "3,4", then two cells per row.
        formula = formula.Substring(1, formula.Length - 2);
        List<string> Rows = util.SplitArray(formula, util.ArrayRowSeparator);
        List<string>[] RowsAndColums = new List<string>[Rows.Count];
        for (int i = 0; i < Rows.Count; i++)
        {
            string s = Rows[i];
            RowsAndColums[i] = util.SplitArray(s, util.OperandsSeparator);
            // Every row must have as many cells as the one before it, so a ragged constant like
            // "{1,2;3}" is refused before any cell is parsed.
            if (i > 0 && RowsAndColums[i].Count != RowsAndColums[i - 1].Count)
                throw new ArgumentException(string.Empty);
        }
        Fill(RowsAndColums, util);
        this.TokenCode = MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tArray2;
    }

    /// <summary>
    /// Gets the size of the array values in bytes.
    /// </summary>
    public int DataSize
    {
        get
        {
            // A null grid is reported as 0 bytes, not just the 3-byte header.
            int size = 0;
            if (Data == null)
                return size;
            // 3 header bytes: one for MaxColIndex and two for MaxRowIndex, matching what Serialize
            // writes first.
            size += 3;
            for (int i = Data.GetLowerBound(0); i <= Data.GetUpperBound(0); i++)
            {
                for (int j = Data.GetLowerBound(1); j <= Data.GetUpperBound(1); j++)
                {
                    object oData = Data[i, j];
                    if (oData is double || oData is bool || oData is byte || oData == null)
                    {
                        // Non-text cells take 1 type byte plus 8 value bytes; null counts here too
                        // because Serialize writes empty cells as 9 bytes.
                        size += 9;
                        continue;
                    }
                    if (!(oData is string))
                        throw new ArrayTypeMismatchException(string.Empty);
                    // Text takes 1 type byte, 2 length bytes, 1 flag byte and the UTF-16 bytes;
                    // for a 1x2 grid of 1.0 and "ab" the total is 3 + 9 + (4 + 4) = 20.
                    size += Encoding.Unicode.GetByteCount((string)oData) + 4;
                }
            }
            return size;
        }
    }

    /// <summary>
    /// Gets the size of ptg structure.
    /// </summary>
    /// <param name="version">The version of Microsoft Excel.</param>
    /// <returns>Size.</returns>
    public override int GetSize(MellaRio.ExcelVersion version)
    {
        // 8 bytes: the token byte plus 7 more; the values themselves are counted by DataSize, not
        // here.
        return 1 + 1 + 2 + 4;
    }
    /// <summary>
    /// Infill PTG
    /// </summary>
    /// <param name="provider">Current provider</param>
    /// <param name="offset">Current offset</param>
    /// <returns>Current offset</returns>
    public int InfillPTG(DataProvider provider, int offset)
    {
        // The header stores last indexes, so bytes 02 01 00 mean 3 columns and 2 rows, and Fill
        // then reads 6 values.
        MaxColIndex = provider.ReadByte(offset);
        MaxRowIndex = (ushort)provider.ReadInt16(offset + 1);
        // Values start right after the 3-byte header; the returned offset points past the last
        // value so the caller can go on reading.
        return Fill(provider, offset + 3, MaxColIndex + 1, MaxRowIndex + 1);
    }

    /// <summary>
    /// Fill array from specific provider offset
    /// </summary>
    /// <param name="provider">Current provider</param>
    /// <param name="offset">Current offset</param>
    /// <param name="colns">Number of columns</param>
    /// <param name="rows">Number of rows</param>
    /// <returns>Current offset</returns>
    int Fill(DataProvider provider, int offset, int colns, int rows)
    {
        // Reallocating replaces any earlier grid; cells are read row by row, left to right within
        // each row.
        Data = new object[rows, colns];
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < colns; j++)
            {
                // Post-increment moves offset past the type byte, so each case reads its value at
                // the new offset.
                byte type = provider.ReadByte(offset++);
                switch (type)
                {
                    case ErrorType:
                        // An error code is the first of its 8 value bytes; the other 7 are
                        // skipped.
                        Data[i, j] = provider.ReadByte(offset);
                        offset += 8;
                        break;
                    case EmptyType:
                        Data[i, j] = null;
                        offset += 8;
                        break;
                    case NumberType:
                        double dblValue = provider.ReadDouble(offset);
                        Data[i, j] = dblValue;
                        offset += 8;
                        break;
                    case TextType:
                        int length;
                        string strValue = provider.ReadString16Bit(offset, out length);
                        Data[i, j] = strValue;
                        // Text has no fixed width; the provider reports how many bytes the string
                        // took, and only that many are skipped.
                        offset += length;
                        break;
                    case BooleanType:
                        bool bValue = provider.ReadBoolean(offset);
                        Data[i, j] = bValue;
                        offset += 8;
                        break;
                    default:
                        // An unknown type code stops reading, since the width of its value cannot
                        // be known.
                        throw new ArgumentOutOfRangeException(Convert.ToString(string.Empty) + type);
                }
            }
        }
        return offset;
    }
    /// <summary>
    /// Fill array for specific offset
    /// </summary>
    /// <param name="provider">Current provider</param>
    /// <param name="offset">Current offset</param>
    /// <param name="colns">Number of columns</param>
    /// <param name="rows">Number of rows</param>
    /// <returns>Current offset</returns>
    int Fill(byte[] provider, int offset, int colns, int rows)
    {
        // Same layout as the DataProvider overload, read from a raw array; the number, boolean and
        // error cases check that 8 bytes remain before reading.
        Data = new object[rows, colns];
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < colns; j++)
            {
                // The type byte is read without a bounds check of its own.
                byte type = provider[offset++];
                switch (type)
                {
                    case ErrorType:
                        if (offset + 0x8 > provider.Length)
                        {
                            throw new ArgumentOutOfRangeException(string.Empty);
                        }
                        Data[i, j] = provider[offset];
                        offset += 8;
                        break;
                    case NumberType:
                        if (offset + 0x8 > provider.Length)
                        {
                            throw new ArgumentOutOfRangeException(string.Empty);
                        }
                        double dblValue = BitConverter.ToDouble(provider, offset);
                        Data[i, j] = dblValue;
                        offset += 8;
                        break;
                    case TextType:
                        int length;
                        // Text is decoded by wrapping the array in a ByteArrayDataProvider, and
                        // offset then moves by the reported byte length.
                        string strValue = Ptg.GetString16Bit(new ByteArrayDataProvider(provider), offset, out length);
                        Data[i, j] = strValue;
                        offset += length;
                        break;
                    case BooleanType:
                        if (offset + 0x8 > provider.Length)
                        {
                            throw new ArgumentOutOfRangeException(string.Empty);
                        }
                        // Only the first of the 8 bytes decides the boolean; any nonzero value
                        // reads as true.
                        bool bValue = BitConverter.ToBoolean(provider, offset);
                        Data[i, j] = bValue;
                        offset += 8;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(Convert.ToString(string.Empty) + type);
                }
            }
        }
        return offset;
    }
    /// <summary>
    /// Initialize array data from split formula text
    /// </summary>
    /// <param name="Rows">Columns with rows text</param>
    /// <param name="util">Formula util (use to convert text for number and bool)</param>
    void Fill(List<string>[] Rows, FormulaUtil util)
    {
        int RowsCount = Rows.Length;
        // Row 0 sets the column count that every other row is checked against.
        int ColumnCount = Rows[0].Count;

        // Stores last indexes, not counts: a 2x3 constant gives MaxColIndex 2 and MaxRowIndex 1.
        MaxColIndex = (byte)(ColumnCount - 1);
        MaxRowIndex = (ushort)(RowsCount - 1);

        Data = new object[RowsCount, ColumnCount];
        for (int i = 0; i < RowsCount; i++)
        {
            if (Rows[i].Count != ColumnCount)
            {
                // On a ragged row the half-filled grid is dropped before throwing, so no partly
                // built Data is left behind.
                Data = null;
                throw new ArgumentException(string.Empty);
            }
            for (int j = 0; j < ColumnCount; j++)
            {
                Data[i, j] = ParseValue(Rows[i][j], util);
            }
        }
    }
    /// <summary>
    /// Parse text as Ptg (number, bool or string("...")
    /// </summary>
    /// <param name="value">Text to parse</param>
    /// <param name="util">Formula util</param>
    /// <returns></returns>
    object ParseValue(string value, FormulaUtil util)
    {
        Ptg[] ptgs;
        ErrorValuePtg _PtgRef;
        double d_value;
        // An empty cell such as the middle of "1,,2" is refused instead of being stored as empty.
        if (value.Length == 0)
            throw new ArgumentException(string.Empty);

        // Quoted text becomes a string without its quotes: "\"ab\"" gives "ab"; inner doubled
        // quotes are kept as they are.
        if (value[0] == '"' && value[value.Length - 1] == '"')
            return value.Substring(1, value.Length - 2);

        // Numbers are tried before booleans and use util.NumberFormat, so decimal separators
        // follow the formula's culture.
        if (double.TryParse(value, NumberStyles.Any, util.NumberFormat, out d_value))
            return d_value;

        try
        {
            // Lowercasing lets TRUE, True and true all parse; a FormatException just means the
            // text is not a boolean and the next check runs.
            bool b_value = bool.Parse(value.ToLower());
            return b_value;
        }
        catch (FormatException)
        {
        }

        // Anything else is parsed as a formula; only a single error token such as an error literal
        // gives a cell value, its error code.
        ptgs = util.ParseFormulaString(value);
        if (ptgs != null && ptgs.Length == 1)
        {
            _PtgRef = ptgs[0] as ErrorValuePtg;
            if (_PtgRef != null)
            {
                return _PtgRef.GetErrorCode();
            }
        }
        // Text that fits none of the forms becomes null, which Serialize writes as an empty cell.
        return null;
    }

    /// <summary>
    /// Gets the ptg bytes.
    /// </summary>
    /// <returns>Bytes.</returns>
    public ByteBuffer Serialize()
    {
        ByteBuffer arrayData = new ByteBuffer(false);
        arrayData.WriteByte(MaxColIndex);
        // Header is 3 bytes: last column index, then last row index as two bytes in BitConverter's
        // byte order.
        arrayData.WriteBytes(BitConverter.GetBytes(MaxRowIndex));

        // Cells go out row by row in the same order the Fill readers expect, each as a type byte
        // followed by its value bytes.
        for (int i = Data.GetLowerBound(0); i <= Data.GetUpperBound(0); i++)
        {
            for (int j = Data.GetLowerBound(1); j <= Data.GetUpperBound(1); j++)
            {
                object oData = Data[i, j];
                if (oData is string)
                {
                    arrayData.WriteByte(TextType);
                    arrayData.WriteBytes(STRINGToRKNumString((string)oData));
                    continue;
                }
                if (oData is double)
                {
                    arrayData.WriteByte(NumberType);
                    arrayData.WriteBytes(RKToDoubleByte((double)oData));
                    continue;
                }
                if (oData is bool)
                {
                    arrayData.WriteByte(BooleanType);
                    arrayData.WriteBytes(BoolStringToBoolNumByte((bool)oData));
                    continue;
                }
                if (oData is byte)
                {
                    arrayData.WriteByte(ErrorType);
                    arrayData.WriteBytes(ByteToStringByte((byte)oData));
                    continue;
                }
                // A cell of any type other than string, double, bool or byte cannot be encoded and
                // stops serialization.
                if (oData != null)
                {
                    throw new ArrayTypeMismatchException(string.Empty);
                }
                arrayData.WriteByte(EmptyType);
                arrayData.WriteBytes(EmptyToByteArray());
            }
        }
        return arrayData;

    }

    /// <summary>
    /// Convert boolean to byte
    /// </summary>
    /// <param name="value">Boolean value</param>
    /// <returns></returns>
    byte[] BoolStringToBoolNumByte(bool value)
    {
        // Booleans fill the same 8-byte slot as numbers: first byte 1 for true, all zeros for
        // false.
        byte[] bInfo = new byte[8];
        if (value)
            bInfo[0] = 1;
        return bInfo;
    }
    /// <summary>
    /// Convert Byte to byte array
    /// </summary>
    /// <param name="value">Byte value</param>
    /// <returns></returns>
    byte[] ByteToStringByte(byte value)
    {
        byte[] bInfo = new byte[8];
        bInfo[0] = value;
        return bInfo;
    }
    /// <summary>
    /// Convert Empty value to byte array
    /// </summary>
    /// <returns></returns>
    byte[] EmptyToByteArray()
    {
        byte[] bInfo = new byte[8];

        return bInfo;
    }
    /// <summary>
    /// Convert double to byte array
    /// </summary>
    /// <param name="value">Double value</param>
    /// <returns></returns>
    byte[] RKToDoubleByte(double value)
    {
        return BitConverter.GetBytes(value);
    }
    /// <summary>
    /// Convert string to byte array
    /// </summary>
    /// <param name="sValue"></param>
    /// <returns></returns>
    byte[] STRINGToRKNumString(string sValue)
    {
        // Layout: 2-byte character count, a flag byte set to 1, then the UTF-16 bytes; "ab" gives
        // 2 + 1 + 4 = 7 bytes.
        byte[] by = Encoding.Unicode.GetBytes(sValue);
        byte[] bInfo = new byte[by.Length + 3];
        by.CopyTo(bInfo, 3);
        // The count is in characters, not bytes, and is cut to 16 bits by the ushort cast.
        BitConverter.GetBytes((ushort)sValue.Length).CopyTo(bInfo, 0);
        bInfo[2] = 1;
        return bInfo;
    }
    /// <summary>
    /// Change type of token
    /// </summary>
    /// <param name="type">Index of the array token (1 to 3)</param>
    void ChangeToken(int type)
    {
        // Picks one of the three array token codes; any value outside 1 to 3 is refused.
        switch (type)
        {
            case 1:
                TokenCode = MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tArray1;
                break;
            case 2:
                TokenCode = MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tArray2;
                break;
            case 3:
                TokenCode = MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tArray3;
                break;
            default:
                throw new ArgumentOutOfRangeException(string.Empty);
        }
    }
    /// <summary>
    /// Convert Ptg to formula String
    /// </summary>
    public override string ToString(FormulaUtil util, int currentRow, int firstRow, bool fullColumn, NumberFormatInfo numberFormat, bool fromWF)
    {
        string cons = string.Empty;
        cons += "{";
        string operandsSeparator;
        string arrayRowSeparator;
        if (util != null)
        {
            operandsSeparator = util.OperandsSeparator;
            arrayRowSeparator = util.ArrayRowSeparator;
        }
        else
        {
            // Without a FormulaUtil the fixed comma and semicolon separators are used.
            operandsSeparator = OperandsSeparator;
            arrayRowSeparator = RowSeparator;
        }
        int j;
        for (int i = 0; i <= MaxRowIndex; i++)
        {
            // Inner loop stops one column early so the separator goes only between cells; j ends
            // at MaxColIndex for the last cell.
            for (j = 0; j < MaxColIndex; j++)
            {
                // Strings are re-quoted; other values use their default text, so a 2x2 of 1, "a",
                // true, 2 prints as {1,"a";True,2} and null cells print nothing.
                cons = cons + ((Data[i, j] is string) ? '"' + Data[i, j].ToString() + '"' : Data[i, j]);
                cons += operandsSeparator;
            }
            cons = cons + ((Data[i, j] is string) ? '"' + Data[i, j].ToString() + '"' : Data[i, MaxColIndex]);
            if (i != MaxRowIndex)
            {
                cons += arrayRowSeparator;
            }
        }
        return cons + "}";
    }

    public override byte[] ToByteArray(MellaRio.ExcelVersion xlsMaxVersion)
    {
        byte[] ptg_data = base.ToByteArray(xlsMaxVersion);
        // Zeroes the byte right after the token code in the base class output.
        ptg_data[1] = 0;
        return ptg_data;
    }

    /// <summary>
    /// Maps 1, 2 or 3 to the matching array token code, as ChangeToken does, and throws for
    /// anything else.
    /// </summary>
    public static FormulaToken CalculateSeria(int token)
    {
        switch (token)
        {
            case 1:
                return FormulaToken.tArray1;
            case 2:
                return FormulaToken.tArray2;
            case 3:
                return FormulaToken.tArray3;
            default:
                throw new ArgumentOutOfRangeException(string.Empty);
        }
    }

    public object Clone()
    {
        // The copy comes from the base class; the loop below works on this instance's own Data
        // array.
        object clone = base.Clone();
        object[,] dataClone = Data;
        if (Data != null)
        {
            int rowConst = dataClone.GetLength(0);
            int colsConst = dataClone.GetLength(1);

            for (int i = 0; i < rowConst; i++)
                for (int j = 0; j < colsConst; j++)
                {
                    Data[i, j] = dataClone[i, j];
                }
        }
        return clone;
    }
    /// <summary>
    /// Skips the ptg structure
    /// </summary>
    /// <param name="provider">Current provider</param>
    /// <param name="offset">Current offset</param>
    /// <param name="version">The version of Microsoft Excel.</param>
    public override void InfillPTG(DataProvider provider, ref int offset, MellaRio.ExcelVersion version)
    {
        // Moves past the 7 bytes after the token byte; the -1 assumes offset already points past
        // the token byte.
        offset = offset + (GetSize(version) - 1);
    }
}
