/// <summary>
/// Handles a 3-D area formula token in one of three variants (1, 2 or 3) and converts between the
/// variant number and its token code. The token can be built from raw record data, from another
/// Area3dPtg, or from an address string. None of its operations move or resolve the area. Text
/// output fills a string-table template with the sheet name, offsetting returns a clone reported as
/// unchanged, and GetRange yields no range.
/// </summary>
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3d2)]
[System.CLSCompliant(false)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3d3)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3d1)]
internal class AreaErr3dPtg : Area3dPtg, IRangeProvider
{
    public AreaErr3dPtg()
    {
    }

    public AreaErr3dPtg(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
        : base(provider, offset, version)
    {
    }

    public AreaErr3dPtg(Area3dPtg area)
        : base(area)
    {
        // The code is derived by arithmetic on the source token: subtract 59, then add 61, a net
        // +2, so a source code of 59 becomes 61.
        TokenCode = (MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken)((int)area.TokenCode - 59 + 61);
    }

    public AreaErr3dPtg(string address, MellaRio.Core.IWorkbook book)
        : base(address, book)
    {
        // Whatever the address parses to, the token is always set to variant 1.
        TokenCode = MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3d1;
    }

    public override string ToString(MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil, int row, int column, bool isR1C1, System.Globalization.NumberFormatInfo numberFormat, bool isForSerialization)
    {
        int key = 4;
        MellaRio.Core.IWorkbook book = formulaUtil != null ? formulaUtil.ParentWorkbook : null;
        // The sheet name is looked up from RefIndex() before book is checked for null, so this
        // lookup also runs when there is no workbook.
        string sheetName = Ref3dPtg.GetSheetName(book, (int)this.RefIndex());
        if (book == null)
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", key);
        return string.Format(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", key), (object)sheetName, (object)MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", key));
    }

    public override int GetErrorCode()
    {
        // Returns 1, 2 or 3 from the token code and throws ArgumentOutOfRangeException when
        // TokenCode is none of the three variants.
        return GetAreaErrIndex(TokenCode);
    }

    public override MellaRio.Core.Parser.Biff_Records.Formula.Ptg Offset(int A_0, int A_1, int A_2, int A_3, System.Drawing.Rectangle A_4, int A_5, System.Drawing.Rectangle A_6, out bool changed, MellaRio.Core.Spreadsheet.XlsWorkbook book)
    {
        changed = false;
        // None of the shift arguments or the book are read, so changed stays false and the result
        // of Clone() is returned.
        return (MellaRio.Core.Parser.Biff_Records.Formula.Ptg)Clone();
    }

    public static MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken GetAreaErrToken(int areaIndex)
    {
        int key = 5;
        switch (areaIndex)
        {
            case 1:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3d1;
            case 2:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3d2;
            case 3:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3d3;
        }
        // Only 1, 2 and 3 are accepted; any other index, including 0, ends here and throws.
        throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", key));
    }

    public static int GetAreaErrIndex(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken token)
    {
        switch (token)
        {
            case MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3d1:
                return 1;
            case MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3d2:
                return 2;
            case MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3d3:
                return 3;
        }
        // This is the inverse of GetAreaErrToken, and any token outside the three variants throws
        // with the parameter name.
        throw new System.ArgumentOutOfRangeException("token");
    }

    public MellaRio.Core.IXLSRange GetRange(MellaRio.Core.IWorkbook book, MellaRio.Core.IWorksheet sheet)
    {
        // No range is produced for this token, so callers always get null.
        return null;
    }
}
