// Class held by no folder: one cell of a sheet (the cell a formula is evaluated in, and the cell the row and
// sheet tables hand out), written from its callers (RangeWriter, RangeSelection, the record readers, the
// FormulaEvaluator3 functions). Members: the cell's place, value, formula and format as the callers
// name them; the obfuscated members (lll(), llt(), lmb(), ...) are not written.
using System;
using System.Globalization;

internal class EvaluationContext2
{
    private Worksheet2 worksheet;
    private int row;
    private int column;
    private object value;
    private string formula;
    private byte[] formulaTokens;
    private bool isArrayFormula;
    private bool isSharedFormula;
    private CellFormat7 format;
    private int styleIndex;
    private byte state;
    // Index of the number format of the cell (RangeWriter saves and restores it).
    internal int formatIndex;

    internal EvaluationContext2(Worksheet2 worksheet, int row, int column)
    {
        this.worksheet = worksheet;
        this.row = row;
        this.column = column;
    }

    internal EvaluationContext2 GetCell()
    {
        return this;
    }

    internal EvaluationContext2 GetContext()
    {
        return this;
    }

    internal Worksheet2 GetWorksheet()
    {
        return worksheet;
    }

    internal int GetRow()
    {
        return row;
    }

    internal int Row()
    {
        return row;
    }

    internal int RowIndex()
    {
        return row;
    }

    internal int GetColumn()
    {
        return column;
    }

    internal int Column()
    {
        return column;
    }

    internal int ColumnIndex()
    {
        return column;
    }

    // A1 name of the cell ("B3").
    internal string GetCellName()
    {
        return FormatDetector.FormatCellAddress(row, column);
    }

    internal string GetAddress()
    {
        return GetCellName();
    }

    internal string GetCellAddress()
    {
        return GetCellName();
    }

    internal object GetValue()
    {
        return value;
    }

    internal void SetValue(object value)
    {
        this.value = value;
    }

    internal void SetText(string text)
    {
        value = text;
    }

    internal void SetString(string text)
    {
        value = text;
    }

    internal string GetText()
    {
        return value as string;
    }

    internal double GetNumber()
    {
        return value is IConvertible && !(value is string) ? Convert.ToDouble(value, CultureInfo.InvariantCulture) : 0;
    }

    internal bool GetBoolean()
    {
        return value is bool && (bool)value;
    }

    internal string GetDisplayText()
    {
        if (value == null)
        {
            return string.Empty;
        }
        return value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.CurrentCulture) : value.ToString();
    }

    internal bool IsBlank()
    {
        return value == null && formula == null && formulaTokens == null;
    }

    internal bool HasFormula()
    {
        return formula != null || formulaTokens != null;
    }

    internal bool IsFormula()
    {
        return HasFormula();
    }

    internal string GetFormula()
    {
        return formula;
    }

    internal void SetFormula(string formula)
    {
        this.formula = formula;
        formulaTokens = null;
        isArrayFormula = false;
        isSharedFormula = false;
    }

    internal void SetFormulaText(string formula)
    {
        this.formula = formula;
    }

    internal byte[] GetFormulaTokens()
    {
        return formulaTokens;
    }

    internal byte[] GetTokenData()
    {
        return formulaTokens;
    }

    internal void SetFormulaTokens(byte[] tokens)
    {
        formulaTokens = tokens;
    }

    internal bool IsArrayFormula()
    {
        return isArrayFormula;
    }

    internal bool IsArray()
    {
        return isArrayFormula;
    }

    internal bool IsSharedFormula()
    {
        return isSharedFormula;
    }

    internal bool IsShared()
    {
        return isSharedFormula;
    }

    internal CellFormat7 GetFormat()
    {
        return format;
    }

    internal void SetFormat(CellFormat7 format)
    {
        this.format = format;
    }

    internal void SetFormat(int formatIndex)
    {
        this.formatIndex = formatIndex;
    }

    internal int GetStyleIndex()
    {
        return styleIndex;
    }

    internal void SetStyleIndex(int styleIndex)
    {
        this.styleIndex = styleIndex;
    }

    internal void SetState(byte state)
    {
        this.state = state;
    }

    // Copies the content of another cell into this one (the place stays).
    internal void Assign(EvaluationContext2 source)
    {
        value = source.value;
        formula = source.formula;
        formulaTokens = source.formulaTokens;
        isArrayFormula = source.isArrayFormula;
        isSharedFormula = source.isSharedFormula;
        format = source.format;
        formatIndex = source.formatIndex;
        styleIndex = source.styleIndex;
    }

    public override string ToString()
    {
        return GetCellName();
    }
}
