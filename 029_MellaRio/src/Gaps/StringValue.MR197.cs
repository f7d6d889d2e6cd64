// Written from its callers for MR197 (StringValue.cs, FormulaEvaluator5.2.cs, Ptg.UnaryPlusMinus.cs): the fields of the
// formula text value that no folder holds - its text, the match pattern Prepare builds from it (a Regex or a string, as
// Matches reads it) and the shared empty text the static constructor sets.
internal partial class StringValue
{
	private string text;

	private object pattern;

	internal static StringValue empty;
}
