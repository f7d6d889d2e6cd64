/*
 * Represents an area reference token that carries no usable range. It accepts three token codes,
 * and the static GetCode and GetTokenCode pair maps each code to an index from 1 to 3 and back.
 * For formatting it gives fixed text, for GetRange a null range, and for an offset an unchanged
 * clone. It can be built from raw data, from another AreaPtg (shifting that token's code), or from
 * text, which always yields the first of the three codes.
 */
using System;

[CLSCompliant(false)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr1)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr2)]
[FormulaTokenAttribute(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3)]
internal class AreaErrPtg : AreaPtg, IRangeProvider
{
    #region Constructors

    public AreaErrPtg()
    {
    }

    public AreaErrPtg(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version) : base(provider, offset, version)
    {
    }

    public AreaErrPtg(AreaPtg area) : base(area)
    {
        // The net shift is +6 on the source token's numeric code, so a code of 37 becomes 43; the
        // shifted value must be one of the codes GetCode accepts, or GetAreaIndex will throw
        // later.
        TokenCode = (MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken)((int)area.TokenCode - 37 + 43);
    }

    public AreaErrPtg(string value, MellaRio.Core.IWorkbook book) : base(value, book)
    {
        TokenCode = MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr1;
    }
    #endregion
    /// <summary>
    /// Returns the same fixed text whatever the position, notation, format or serialization
    /// arguments are.
    /// </summary>
    public override string ToString(MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil, int row, int col, bool bR1C1, System.Globalization.NumberFormatInfo numberFormat, bool isForSerialization)
    {
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
    }

    /// <summary>
    /// The index comes from the token code alone; a TokenCode outside the three accepted codes
    /// makes GetCode throw ArgumentOutOfRangeException.
    /// </summary>
    public override int GetAreaIndex()
    {
        return GetCode(TokenCode);
    }

    /// <summary>
    /// No rectangle or sheet index is consulted: the result is always a clone of this token and
    /// bChanged is always false, so copying or moving cells never rewrites it.
    /// </summary>
    public override MellaRio.Core.Parser.Biff_Records.Formula.Ptg Offset(int iCurSheetIndex, int iTokenRow, int iTokenColumn, int iSourceSheetIndex, System.Drawing.Rectangle rectSource, int iDestSheetIndex, System.Drawing.Rectangle rectDest, out bool bChanged, MellaRio.Core.Spreadsheet.XlsWorkbook book)
    {
        bChanged = false;
        return (MellaRio.Core.Parser.Biff_Records.Formula.Ptg)Clone();
    }

    /// <summary>
    /// Inverse of GetCode: 1, 2 and 3 give the three token codes, and any other value throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken GetTokenCode(int code)
    {
        switch (code)
        {
            case 1:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr1;
            case 2:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr2;
            case 3:
                return MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3;
        }
        throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
    }

    public static int GetCode(MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken token)
    {
        MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken formulaToken = token;
        if (formulaToken == MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr1)
        {
            return 1;
        }
        if (formulaToken == MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr2)
        {
            return 2;
        }
        // Reaching this test means the token is neither of the first two codes, so anything other
        // than the third code throws.
        if (formulaToken != MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tAreaErr3)
        {
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        return 3;
    }

    /// <summary>
    /// Always returns null, so callers going through IRangeProvider must handle a missing range for
    /// this token.
    /// </summary>
    public MellaRio.Core.IXLSRange GetRange(MellaRio.Core.IWorkbook book, MellaRio.Core.IWorksheet sheet)
    {
        return null;
    }
}
