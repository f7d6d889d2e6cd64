// Written from its callers (for the chart series list RecordList5.ParseRows): the (out book, out sheet)
// reader of a formula's 3-D reference, which the callers reach through FormulaBase under its first name (__n5feceb..., the
// name of the interface's overloads). FormulaBuilder declares it as GetBounds (so implements it), ParsedFormula, with the
// same statements, as GetPosition.
using System.Collections;

internal partial interface FormulaBase
{
    void GetBounds(out int bookIndex, out int sheetIndex);

    // The value list split into row or column groups (SheetContext's range rebuild); FormulaBuilder.CollectValues,
    // ParsedFormula.BuildValueList (same statements).
    ArrayList CollectValues(bool byRows, bool split, ref int count);
}

// The callers' hashed names __n<k> (k = 0..16) are the interface's members by their order in FormulaBase.cs; the two
// implementers declare the same members, with the same statements, under their own names. Where the interface's name
// and the bodies disagree the bodies hold: Row is the sheet index of the reference, Column the value count, LastRow the
// first column, FirstColumn the last row (ParsedFormula's own FirstColumn implements it), HasExternalLinks the #REF!
// token test, Clear drops tokens that no longer resolve.
internal partial class FormulaBuilder
{
    bool FormulaBase.IsArray { get { return HasValidReferences; } }

    bool FormulaBase.IsShared { get { return TryReadRangeTokens(); } }

    bool FormulaBase.IsVolatile { get { return IsRangeToken(); } }

    ArrayList FormulaBase.Tokens { get { return ReadArguments(); } }

    byte[] FormulaBase.Data { get { return ReadTokens(); } }

    bool FormulaBase.HasExternalLinks { get { return IsErrorReference; } }

    string FormulaBase.Text { get { return GetFormulaText(); } }

    int FormulaBase.Row { get { return GetSheetIndex(); } }

    int FormulaBase.Column { get { return CountValues(); } }

    CellRange6 FormulaBase.Range { get { return GetAreaInfo(); } }

    int FormulaBase.FirstRow { get { return ReadRowIndex(); } }

    int FormulaBase.LastRow { get { return ReadFirstColumn(); } }

    int FormulaBase.FirstColumn { get { return ReadFirstRow(); } }

    int FormulaBase.LastColumn { get { return ReadLastColumn(); } }

    ValueKind4 FormulaBase.ResultKind { get { return GetOperandKind(); } }

    void FormulaBase.Clear()
    {
        ResolveOperands();
    }
}

internal partial class ParsedFormula
{
    void FormulaBase.GetBounds(out int bookIndex, out int sheetIndex)
    {
        GetPosition(out bookIndex, out sheetIndex);
    }

    ArrayList FormulaBase.CollectValues(bool byRows, bool split, ref int count)
    {
        return BuildValueList(byRows, split, ref count);
    }

    bool FormulaBase.IsArray { get { return IsValidReference; } }

    bool FormulaBase.IsShared { get { return HasValidRanges; } }

    bool FormulaBase.IsVolatile { get { return IsSingleCellRange; } }

    ArrayList FormulaBase.Tokens { get { return ArrayValues; } }

    // m_data: the field of the Tokens property.
    byte[] FormulaBase.Data { get { return m_data; } }

    bool FormulaBase.HasExternalLinks { get { return HasErrorReference; } }

    string FormulaBase.ToDisplayString()
    {
        return FirstValueText();
    }

    int FormulaBase.Row { get { return ReferencedRow; } }

    int FormulaBase.Column { get { return CellCount; } }

    CellRange6 FormulaBase.Range { get { return GetReferencedRange; } }

    int FormulaBase.LastRow { get { return StartColumn; } }

    int FormulaBase.LastColumn { get { return LastRangeFlags; } }

    ValueKind4 FormulaBase.ResultKind { get { return ValueKind; } }

    void FormulaBase.Clear()
    {
        NormalizeValueKind();
    }
}
