// Written from its callers (SpreadsheetFunctions.ParseCellRange; FormulaEvaluator.18.2, out, does the same):
// a sheet that tells the calc engine how many columns a whole-row range spans.
internal interface ISupportsColumnCount
{
    int GetColumnCount();
}
