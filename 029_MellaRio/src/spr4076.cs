// Written from its callers: the hidden-string host FormulaEvaluator3.EvaluateToken2 names for its argument-count
// messages (EvaluateToken2, HasTrueValue). Like RecordTableEnumerator's forms that pass only a number, it returns an empty text.
internal static class spr4076
{
    internal static string rzg(int index) { return string.Empty; }
}
