/// <summary>
/// Holds operator tokens as compile-time constants: word operators for negation, containment and
/// emptiness, and symbolic ones for comparison and for and/or joins.
/// </summary>
internal static class FilterOperators
{
    internal const string NotOperator = "Not";
    internal const string ContainsOperator = "Contains";
    internal const string NotContainsOperator = "NotContains";
    internal const string IsEmptyOperator = "IsEmpty";
    internal const string IsNotEmptyOperator = "IsNotEmpty";
    internal const string EqualOperator = "=";
    internal const string NotEqualOperator = "!=";
    /// <summary>
    /// "&lt;=" begins with "&lt;", so text matched against these by prefix must try the
    /// two-character form first.
    /// </summary>
    internal const string LessThanOperator = "<";
    internal const string GreaterThanOperator = ">";
    internal const string LessThanOrEqualOperator = "<=";
    internal const string GreaterThanOrEqualOperator = ">=";
    internal const string AndOperator = "&";
    internal const string OrOperator = "|";
}
