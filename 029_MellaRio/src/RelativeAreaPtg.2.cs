/// <summary>
/// Handles a three-variant area formula token whose edges can be held as offsets from a cell.
/// ConvertSharedToken turns it into an absolute AreaPtg for a given cell by adding that cell's row
/// and column to each relative edge. ToByteArray writes the 97–2003 layout with edges measured from
/// the base cell that the address-parsing constructor saves. The column accessors read the stored
/// columns as signed 16-bit offsets, and GetAreaNumber and GetAreaToken map between the variant and
/// its token code.
/// </summary>
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaN2)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaN3)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaN1)]
[System.CLSCompliant(false)]
internal class RelativeAreaPtg : AreaPtg
{
    /// <summary>
    /// Cell that ToByteArray measures edges from; only the parsing constructor sets it, so other
    /// constructors leave it at 0 and edges are written unchanged.
    /// </summary>
    private int baseRow;
    private int baseColumn;

    public RelativeAreaPtg()
    {
    }

    public RelativeAreaPtg(string address, MellaRio.Core.IWorkbook book)
        : base(address, book)
    {
    }

    public RelativeAreaPtg(int row, int column, string firstRow, string firstColumn, string lastRow, string lastColumn, bool isR1C1, MellaRio.Core.IWorkbook book)
    {
        this.ParseAddresses(row, column, firstRow, firstColumn, lastRow, lastColumn, isR1C1, book);
        baseRow = row;
        baseColumn = column;
    }

    public RelativeAreaPtg(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
        : base(provider, offset, version)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public short FirstRow2()
    {
        // Reads the stored FirstColumn as a signed 16-bit offset, so 65535 becomes -1.
        return (short)(ushort)FirstColumn;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void FirstRow(short value)
    {
        // Stores a signed offset into FirstColumn as its unsigned bit pattern, so -1 becomes
        // 65535.
        FirstColumn = (ushort)value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public short LastRow3()
    {
        return (short)(ushort)LastColumn;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void LastRow(short value)
    {
        LastColumn = (ushort)value;
    }

    public override MellaRio.Core.Parser.Biff_Records.Formula.Ptg ConvertSharedToken(MellaRio.Core.IWorkbook book, int row, int column)
    {
        // An edge is shifted only when it is marked relative and the area does not span every
        // column or row; full-width or full-height areas keep their stored values.
        bool allColumns = this.SpansAllColumns(book);
        bool allRows = SpansAllRows(book);
        // Example: a relative first column of -1 read at column 5 gives column 4.
        int firstColumn = FirstColumnRelative && !allColumns ? column + FirstRow2() : FirstRow2();
        int firstRow = FirstRowRelative && !allRows ? row + base.FirstRow : base.FirstRow;
        int lastColumn = LastColumnRelative && !allColumns ? column + LastRow3() : LastRow3();
        int lastRow = LastRowRelative && !allRows ? row + base.LastRow : base.LastRow;
        // In the 97–2003 format, columns wrap to 8 bits and rows to 16, so a computed column of -1
        // becomes 255 and a row of 65536 becomes 0.
        if (book.Version == MellaRio.ExcelVersion.Version97to2003)
        {
            firstColumn = (byte)firstColumn;
            lastColumn = (byte)lastColumn;
            firstRow = (ushort)firstRow;
            lastRow = (ushort)lastRow;
        }
        // The new token keeps both flag bytes and takes the plain area token of the same variant;
        // GetAreaNumber throws if TokenCode is not tAreaN1, tAreaN2 or tAreaN3.
        MellaRio.Core.Parser.Biff_Records.Formula.Ptg result = new AreaPtg(firstRow, firstColumn, lastRow, lastColumn, FirstFlags, LastFlags);
        int areaNumber = GetAreaNumber(TokenCode);
        result.TokenCode = AreaPtg.TokenFromAreaIndex(areaNumber);
        return result;
    }

    public static int GetAreaNumber(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken token)
    {
        switch (token)
        {
            case MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaN1:
                return 1;
            case MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaN2:
                return 2;
            case MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaN3:
                return 3;
        }
        throw new System.ArgumentOutOfRangeException("token");
    }

    public static MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken GetAreaToken(int areaNumber)
    {
        switch (areaNumber)
        {
            case 1:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaN1;
            case 2:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaN2;
            case 3:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaN3;
        }
        // This is the inverse of GetAreaNumber, and numbers other than 1, 2 and 3 throw.
        throw new System.ArgumentOutOfRangeException("tokenCode");
    }

    public override byte[] ToByteArray(MellaRio.ExcelVersion version)
    {
        // Other versions use the base layout without rebasing the edges against the base cell.
        if (version != MellaRio.ExcelVersion.Version97to2003)
            return base.ToByteArray(version);
        byte[] result = base.ToByteArray(version);
        int offset = 1;
        int firstRow = base.FirstRow - baseRow;
        int lastRow = base.LastRow - baseRow;
        int firstColumn = FirstRow2() - baseColumn;
        int lastColumn = LastRow3() - baseColumn;
        // Only upper bounds are tested, so negative offsets pass and wrap when cast: a row offset
        // of -2 is written as 65534. An offset past the 16-bit row or 8-bit column range replaces
        // the first byte with the code from GetFormulaToken().
        if (firstRow > 65535 || lastRow > 65535 || firstColumn > 255 || lastColumn > 255)
        {
            MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken token = GetFormulaToken();
            result[0] = (byte)token;
        }
        // Layout after the token byte: bytes 1–2 hold the first row, 3–4 the last row, 5 the first
        // column, 6 the first flags, 7 the last column and 8 the last flags. The base array must
        // hold at least 9 bytes or these writes throw.
        System.BitConverter.GetBytes((ushort)firstRow).CopyTo(result, offset);
        offset += 2;
        System.BitConverter.GetBytes((ushort)lastRow).CopyTo(result, offset);
        offset += 2;
        result[offset++] = (byte)firstColumn;
        result[offset++] = firstFlags;
        result[offset++] = (byte)lastColumn;
        result[offset] = lastFlags;
        return result;
    }
}
