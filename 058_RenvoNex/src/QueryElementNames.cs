/// <summary>
/// String constants naming a query document's elements, giving code that builds or reads one a
/// single spelling per tag.
/// </summary>
internal static class QueryElementNames
{
	internal const string NameElement = "Name";
	internal const string OperatorElement = "Operator";
	internal const string ValueElement = "Value";
	internal const string DisjunctionElement = "Disjunction";
	internal const string AndElement = "And";
	internal const string OrElement = "Or";
	internal const string QueryElement = "Query";
	internal const string KeyElement = "Key";
}
