/*
 * Represents a single-cell operand in a formula token and converts it between reference text, a
 * packed binary form and formula text. The static helpers check reference text against two
 * compiled regexes and against row and column ranges. The Flags byte holds two bits: when 0x80 is
 * clear the row is written with the '$' marker, and when 0x40 is clear the column is.
 * SetFromObjects passes the text through ParseReference and ParseParts to SetRow and SetColumn,
 * which fill the indexes and flag bits. ToFormulaString reads those same fields back into text.
 */
using System;
using System.Text.RegularExpressions;
using Spire.DataExport.Common;

internal class CellReferenceToken : FormulaToken
{
    /// <summary>
    /// Flag bit that, when set, makes the column print without the '$' marker; the properties below
    /// use the same literal values.
    /// </summary>
    public const byte ValueClassBit = 0x40;
    public const byte RelativeBit = 0x80;

    private static RegexOptions Options;
    public static readonly Regex CellRegex;
    public static readonly Regex ReferenceRegex;
    public static readonly char AbsoluteMarker;
    /// <summary>
    /// Packed state read by ReadFromBytes and written by ToBytes2: a 16-bit row, a one-byte column
    /// and the two flag bits.
    /// </summary>
    protected ushort RowIndex;
    protected byte ColumnIndex;
    protected byte Flags;


    public ushort Row
    {
        get { return RowIndex; }
    }

    public byte Column
    {
        get { return ColumnIndex; }
    }

    public bool IsRelative
    {
        get { return CellAddressHelper.HasAnyFlag(Flags, 0x80); }
        set { Flags = CellAddressHelper.ApplyMaskedValue(Flags, 0x80, value); }
    }

    public bool IsValueClass
    {
        get { return CellAddressHelper.HasAnyFlag(Flags, 0x40); }
        set { Flags = CellAddressHelper.ApplyMaskedValue(Flags, 0x40, value); }
    }

    /// <summary>
    /// Lets derived tokens choose their own encoded size; the public constructor uses 5 bytes,
    /// which matches the layout ToBytes2 writes at positions 1 to 4.
    /// </summary>
    protected CellReferenceToken(Spire.DataExport.XLS.Formula.FormulaTokenCode code, int size)
        : base(code, size, Spire.DataExport.XLS.Formula.FormulaTokenType.Operand)
    {
    }
    public CellReferenceToken(Spire.DataExport.XLS.Formula.FormulaTokenCode code)
        : base(code, 5, Spire.DataExport.XLS.Formula.FormulaTokenType.Operand)
    {
    }
    /// <summary>
    /// The match must cover the whole string, so a valid reference followed by extra characters
    /// returns false before any range check runs.
    /// </summary>
    public static bool IsReferenceText(string text)
    {
        bool result = false;
        Match match = ReferenceRegex.Match(text);
        if (match.Success && match.Value == text)
        {
            result = IsValidMatch(match);
        }
        return result;
    }
    /// <summary>
    /// Strips one leading '$' from each captured part, then range-checks the column index first and
    /// the row index second.
    /// </summary>
    private static bool IsValidMatch(Match match)
    {
        string rowText = match.Groups[FormatsExport.b("ǲǶ", 1)].Value;
        if (rowText[0] == AbsoluteMarker)
        {
            rowText = rowText.Remove(0, 1);
        }
        string columnText = match.Groups[FormatsExport.b("", 1)].Value;
        if (columnText[0] == AbsoluteMarker)
        {
            columnText = columnText.Remove(0, 1);
        }
        if (!IsValidColumn(CellAddressHelper.ColumnNameToIndex(columnText)))
        {
            return false;
        }
        return IsValidRow(CellAddressHelper.ParseIndex(rowText));
    }
    public static bool IsValidCell(string text)
    {
        bool result = false;
        Match match = NameToken.acc.Match(text);
        if (match.Success)
        {
            result = MatchesCellPattern(match.Groups[FormatsExport.b("Ľą", 19)].Value);
            if (result)
            {
                result = MatchesCellPattern(match.Groups[FormatsExport.b("Ľą", 19)].Value);
            }
        }
        return result;
    }
    public static bool IsValidRowText(string text)
    {
        return IsValidRow(NumberParser.ParseInt(text));
    }
    /// <summary>
    /// Accepts 0 through 65536 inclusive, so -1 fails and 65536 passes.
    /// </summary>
    public static bool IsValidRow(int row)
    {
        if (row >= 0)
        {
            return row <= 0x10000;
        }
        return false;
    }
    /// <summary>
    /// Accepts 0 through 255, the values a byte column can hold.
    /// </summary>
    public static bool IsValidColumn(int column)
    {
        if (column >= 0)
        {
            return column <= 0xff;
        }
        return false;
    }
    /// <summary>
    /// Only asks whether the regex matches somewhere in the text; unlike IsReferenceText, it does
    /// not require the match to span the whole string.
    /// </summary>
    public static bool MatchesCellPattern(string text)
    {
        return CellRegex.Match(text).Success;
    }
    /// <summary>
    /// The result is cast to byte, so an index of 256 becomes 0.
    /// </summary>
    public static byte ParseColumn(string text)
    {
        return (byte)CellAddressHelper.ColumnNameToIndex(ReferenceRegex.Match(text).Groups[FormatsExport.b("", 17)].Value);
    }
    public static ushort ParseRow(string text)
    {
        return (ushort)CellAddressHelper.ParseIndex(ReferenceRegex.Match(text).Groups[FormatsExport.b("", 11)].Value);
    }
    /// <summary>
    /// Only the first element is used; a value that is not a string reaches ParseReference as null.
    /// </summary>
    public override void SetFromObjects(object[] values)
    {
        ParseReference(values[0] as string);
    }
    /// <summary>
    /// Reads 4 bytes starting at offset: the row through BitConverter (platform byte order), the
    /// column at offset+2 and the flags at offset+3.
    /// </summary>
    public override void ReadFromBytes(byte[] data, int offset)
    {
        RowIndex = System.BitConverter.ToUInt16(data, offset);
        ColumnIndex = data[offset + 2];
        Flags = data[offset + 3];
    }
    /// <summary>
    /// Writes over positions 1 to 4 of the array from base.ToBytes, in the same field order that
    /// ReadFromBytes reads them.
    /// </summary>
    public override byte[] ToBytes2()
    {
        byte[] result = base.ToBytes();
        System.BitConverter.GetBytes(RowIndex).CopyTo(result, 1);
        result[3] = ColumnIndex;
        result[4] = Flags;
        return result;
    }
    /// <summary>
    /// The column part comes first and the row part second; each gets a '$' prefix only when its
    /// flag bit is clear.
    /// </summary>
    public override string ToFormulaString()
    {
        string row;
        if (this.IsRelative)
        {
            row = CellAddressHelper.FormatRowNumber(RowIndex);
        }
        else
        {
            row = AbsoluteMarker + CellAddressHelper.FormatRowNumber(RowIndex);
        }
        string column;
        if (this.IsValueClass)
        {
            column = CellAddressHelper.ToColumnLabel(ColumnIndex);
        }
        else
        {
            column = AbsoluteMarker + CellAddressHelper.ToColumnLabel(ColumnIndex);
        }
        return column + row;
    }
    private void ParseReference(string text)
    {
        Match match = ReferenceRegex.Match(text);
        string row = match.Groups[FormatsExport.b("", 14)].Value;
        string column = match.Groups[FormatsExport.b("", 14)].Value;
        this.ParseParts(row, column);
    }
    /// <summary>
    /// A leading '$' clears bit 0x80 and is dropped before parsing; without it the bit is set. The
    /// parsed index is cast to ushort.
    /// </summary>
    private void SetRow(string text)
    {
        if (text[0] == AbsoluteMarker)
        {
            this.IsRelative = false;
            text = text.Substring(1);
        }
        else
        {
            this.IsRelative = true;
        }
        RowIndex = (ushort)CellAddressHelper.ParseIndex(text);
    }
    /// <summary>
    /// Works like SetRow, but sets or clears bit 0x40 and casts the index to byte.
    /// </summary>
    private void SetColumn(string text)
    {
        if (text[0] == AbsoluteMarker)
        {
            this.IsValueClass = false;
            text = text.Substring(1);
        }
        else
        {
            this.IsValueClass = true;
        }
        ColumnIndex = (byte)CellAddressHelper.ColumnNameToIndex(text);
    }
    protected void ParseParts(string row, string column)
    {
        this.SetRow(row);
        this.SetColumn(column);
    }
    /// <summary>
    /// Both regexes are built with RegexOptions.Compiled, and '$' is used as the absolute marker.
    /// </summary>
    static CellReferenceToken()
    {
        Options = RegexOptions.Compiled;
        CellRegex = new Regex(FormatsExport.b("", 9), Options);
        ReferenceRegex = new Regex(FormatsExport.b("", 9), Options);
        AbsoluteMarker = '$';
    }
}
