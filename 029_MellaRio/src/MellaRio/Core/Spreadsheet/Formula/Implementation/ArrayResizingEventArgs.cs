// Written from its callers: the hidden-string host FormulaEvaluator7.EvaluateYearFraction names for its
// argument-count message (the same message as its twin FormulaEvaluator3.YearFrac). Like the other hosts it returns its argument.
namespace MellaRio.Core.Spreadsheet.Formula.Implementation
{
    internal static class ArrayResizingEventArgs
    {
        internal static string b(string text, int key) { return text; }
    }
}
