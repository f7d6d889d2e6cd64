/// <summary>
/// Constant string tokens for filter expressions: five word operators for negation, substring and
/// emptiness tests, six symbolic comparisons, and single-character joiners &amp; and |; const
/// values are compiled into each caller.
/// </summary>
internal static class FilterOperators
{
    internal const string OpNot = "Not";
    internal const string OpContains = "Contains";
    internal const string OpNotContains = "NotContains";
    internal const string OpIsEmpty = "IsEmpty";
    internal const string OpIsNotEmpty = "IsNotEmpty";
    internal const string OpEqual = "=";
    internal const string OpNotEqual = "!=";
    internal const string OpLess = "<";
    internal const string OpGreater = ">";
    internal const string OpLessOrEqual = "<=";
    internal const string OpGreaterOrEqual = ">=";
    internal const string OpAnd = "&";
    internal const string OpOr = "|";
}
