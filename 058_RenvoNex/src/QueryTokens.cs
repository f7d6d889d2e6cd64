/// <summary>
/// Fixed key strings for query parts; as const values they are copied into calling code at compile
/// time, so changing one needs its callers rebuilt.
/// </summary>
internal static class QueryTokens
{
    internal const string NameKey = "Name";
    internal const string OperatorKey = "Operator";
    internal const string ValueKey = "Value";
    internal const string DisjunctionKey = "Disjunction";
    internal const string AndKey = "And";
    internal const string OrKey = "Or";
    internal const string QueryKey = "Query";
    internal const string KeyField = "Key";
}
