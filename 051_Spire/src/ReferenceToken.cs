/*
 * Formula operand token for a two-corner reference: row and column hold the first and second row
 * numbers, level and depth the first and second column numbers, and firstFlags and secondFlags
 * mark each corner's row (0x80) and column (0x40) as relative. Text enters through
 * SetFromArguments, which matches CellReferencePattern and strips any AbsoluteMarker while setting
 * the flags; bytes enter through ReadFromBytes. Serialize2 and ToFormulaString build the binary
 * and text forms from the same six fields.
 */
using System;
using Spire.DataExport.XLS.Formula;
using System.Text.RegularExpressions;
using Spire.DataExport.CollectionEditors;

internal class ReferenceToken : FormulaTokenBase
{
    private static RegexOptions regexOptions;
    public static readonly Regex CellReferencePattern;
    protected ushort row;
    protected ushort column;
    /// <summary>
    /// Both column numbers are bytes, so an index above 255 is truncated when parsed.
    /// </summary>
    protected byte level;
    protected byte depth;
    /// <summary>
    /// Bit 0x80 marks the first row relative and bit 0x40 the first column; secondFlags uses the
    /// same bits for the second corner.
    /// </summary>
    protected byte firstFlags;
    protected byte secondFlags;
    public ushort Row() {return row;}
    public bool IsRowRelative() {return CellAddress.HasAnyFlag((ushort)firstFlags, (ushort)0x80);}
    public void IsRowRelative(bool A_0) {firstFlags = CellAddress.SetOrClearFlags(firstFlags, (byte)0x80, A_0);}
    public ushort Column() {return column;}
    public bool IsSecondRowRelative() {return CellAddress.HasAnyFlag((ushort)secondFlags, (ushort)0x80);}
    public void IsSecondRowRelative(bool A_0) {secondFlags = CellAddress.SetOrClearFlags(secondFlags, (byte)0x80, A_0);}
    public byte Level() {return level;}
    public bool IsColumnRelative() {return CellAddress.HasAnyFlag((ushort)firstFlags, (ushort)0x40);}
    public void IsColumnRelative(bool A_0) {firstFlags = CellAddress.SetOrClearFlags(firstFlags, (byte)0x40, A_0);}
    public byte Depth() {return depth;}
    public bool IsSecondColumnRelative() {return CellAddress.HasAnyFlag((ushort)secondFlags, (ushort)0x40);}
    public void IsSecondColumnRelative(bool A_0) {secondFlags = CellAddress.SetOrClearFlags(secondFlags, (byte)0x40, A_0);}
    protected ReferenceToken(FormulaTokenCode A_0, int A_1) : base(A_0, A_1, FormulaTokenType.Operand){}
    /// <summary>
    /// Size 9 is one leading byte plus the eight data bytes Serialize2 writes at offsets 1 to 8.
    /// </summary>
    public ReferenceToken(FormulaTokenCode A_0) : base(A_0, 9, FormulaTokenType.Operand){}
    public static void ParseCellAddress(string A_0, out ushort A_1, out ushort A_2)
    {
        // Both outputs become zero-based row numbers from matched groups; when the text does not
        // match, every group value is an empty string.
        int w = 15; A_1 = 0; A_2 = 0;
        Match m = CellReferencePattern.Match(A_0);
        A_1 = (ushort) CellAddress.ToZeroBased(m.Groups[HyperlinksCollectionEditor.b("", w)].Value);
        A_2 = (ushort) CellAddress.ToZeroBased(m.Groups[HyperlinksCollectionEditor.b("", w)].Value);
    }
    public static void ParseRelativeFlags(string A_0, out byte A_1, out byte A_2)
    {
        // Both outputs are column indices from ColumnNameToIndex, cast to byte, not flag bits.
        int w = 8; A_1 = 0; A_2 = 0;
        Match m = CellReferencePattern.Match(A_0);
        A_1 = (byte) CellAddress.ColumnNameToIndex(m.Groups[HyperlinksCollectionEditor.b("", w)].Value);
        A_2 = (byte) CellAddress.ColumnNameToIndex(m.Groups[HyperlinksCollectionEditor.b("", w)].Value);
    }
    public static bool IsAreaToken(ushort A_0)
    {
        // Only the low byte is compared, so any high bits in the code are ignored.
        FormulaTokenCode t = (FormulaTokenCode)(byte)A_0;
        return t == FormulaTokenCode.Area1 || t == FormulaTokenCode.Area2 || t == FormulaTokenCode.Area3;
    }
    public override void SetFromArguments(object[] A_0)
    {
        // A non-string first argument becomes null, and Regex.Match then throws
        // ArgumentNullException.
        ParseReference(A_0[0] as string);
    }
    public override void ReadFromBytes(byte[] A_0, int A_1)
    {
        // Reads eight bytes from the given offset: first row, second row, first column, first
        // flags, second column, second flags, each row little-endian on common platforms.
        row = BitConverter.ToUInt16(A_0, A_1);
        column = BitConverter.ToUInt16(A_0, A_1 + 2);
        level = A_0[A_1 + 4];
        firstFlags = A_0[A_1 + 5];
        depth = A_0[A_1 + 6];
        secondFlags = A_0[A_1 + 7];
    }
    public override byte[] Serialize2()
    {
        // Data fills offsets 1 through 8 in the order ReadFromBytes reads, leaving offset 0 as the
        // base produced it.
        byte[] r = base.Serialize();
        BitConverter.GetBytes(Row()).CopyTo(r, 1);
        BitConverter.GetBytes(column).CopyTo(r, 3);
        r[5] = Level();
        r[6] = firstFlags; r[7] = depth; r[8] = secondFlags;
        return r;
    }
    public override string ToFormulaString()
    {
        int w = 10; string a, b, c, d;

        // Each part gets AbsoluteMarker in front when its relative flag is clear.
        switch (IsRowRelative())
        {
            case true: a = CellAddress.FormatOneBased(Row()); break;
            default: a = CellReferenceToken.AbsoluteMarker + CellAddress.FormatOneBased(Row()); break;
        }
        switch (IsSecondRowRelative())
        {
            case true: b = CellAddress.FormatOneBased(Column()); break;
            default: b = CellReferenceToken.AbsoluteMarker + CellAddress.FormatOneBased(Column()); break;
        }
        switch (IsColumnRelative())
        {
            case true: c = CellAddress.ColumnName(Level()); break;
            default: c = CellReferenceToken.AbsoluteMarker + CellAddress.ColumnName(Level()); break;
        }
        switch (IsSecondColumnRelative())
        {
            case true: d = CellAddress.ColumnName(Depth()); break;
            default: d = CellReferenceToken.AbsoluteMarker + CellAddress.ColumnName(Depth()); break;
        }

        // Text order is first column, first row, separator, second column, second row.
        return c + a + HyperlinksCollectionEditor.b("", w) + d + b;
    }
    protected void Assign(string A_0, string A_1, string A_2, string A_3)
    {
        // Each setter takes its relative flag from its own string, so all four strings must be
        // non-empty.
        SetRow(A_0); SetColumn(A_1); SetLevel(A_2); SetDepth(A_3);
    }
    private void ParseReference(string A_0)
    {
        // The four group values are handed to Assign, which stores them as row, column, level and
        // depth.
        int w = 19; Match mtch = CellReferencePattern.Match(A_0);
        string c1 = mtch.Groups[HyperlinksCollectionEditor.b("", w)].Value, c2 = mtch.Groups[HyperlinksCollectionEditor.b("", w)].Value,
                r1 = mtch.Groups[HyperlinksCollectionEditor.b("", w)].Value, r2 = mtch.Groups[HyperlinksCollectionEditor.b("", w)].Value;
        Assign(c1, r1, c2, r2);
    }
    private void SetRow(string A_0)
    {
        // A leading AbsoluteMarker clears the flag and is stripped before conversion; an empty
        // string throws IndexOutOfRangeException.
        switch (A_0[0] == CellReferenceToken.AbsoluteMarker) {case true: IsRowRelative(false); A_0 = A_0.Substring(1); break; default: IsRowRelative(true); break;}
        row = (ushort) CellAddress.ToZeroBased(A_0);
    }
    private void SetColumn(string A_0)
    {
        // Same marker rule as SetRow, applied to the second row and bit 0x80 of secondFlags.
        switch (A_0[0] == CellReferenceToken.AbsoluteMarker) {case true: IsSecondRowRelative(false); A_0 = A_0.Substring(1); break; default: IsSecondRowRelative(true); break;}
        column = (ushort) CellAddress.ToZeroBased(A_0);
    }
    private void SetLevel(string A_0)
    {
        // Same marker rule, applied to the first column and bit 0x40 of firstFlags.
        switch (A_0[0] == CellReferenceToken.AbsoluteMarker) {case true: IsColumnRelative(false); A_0 = A_0.Substring(1); break; default: IsColumnRelative(true); break;}
        level = (byte) CellAddress.ColumnNameToIndex(A_0);
    }
    private void SetDepth(string A_0)
    {
        // Same marker rule, applied to the second column and bit 0x40 of secondFlags.
        switch (A_0[0] == CellReferenceToken.AbsoluteMarker) {case true: IsSecondColumnRelative(false); A_0 = A_0.Substring(1); break; default: IsSecondColumnRelative(true); break;}
        depth = (byte) CellAddress.ColumnNameToIndex(A_0);
    }
    static ReferenceToken()
    {
        int w = 13;
        // Built once here and shared by every parsing method of the class.
        regexOptions = RegexOptions.Compiled;
        CellReferencePattern = new Regex(HyperlinksCollectionEditor.b("", w), regexOptions);
    }
}
