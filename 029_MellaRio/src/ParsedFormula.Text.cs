// Written from its callers (for FormulaBase.Text on ParsedFormula): the printable formula text, which
// ParsedFormula declares as FormulaText with the same statements as FormulaBuilder.GetFormulaText (FormulaBase.Text there).
internal partial class ParsedFormula
{
    string FormulaBase.Text { get { return FormulaText; } }
}
