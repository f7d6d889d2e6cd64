/// <summary>
/// Delegates to another parser: ResolveValue and ReadEntry take the input's current parser, let it
/// resolve the input to a parser, then call that parser; Apply does nothing.
/// </summary>
internal class DeferredFontParser : FontParserBase, Parser2
{
	public override ParseResult ResolveValue(ParseInput A_0)
	{
		FontParserBase currentParser = A_0.GetParser();
		FontParserBase resolvedParser = currentParser.ResolveValue(A_0);
		return resolvedParser.ResolveValue(A_0);
	}

	public override void Apply(Brush A_0)
	{
	}

	public override FontParserBase CloneParser()
	{
		// The parser has no fields, so a new instance is a full clone.
		return new DeferredFontParser();
	}

	public override Argb ReadEntry(ParseInput A_0)
	{
		FontParserBase currentParser = A_0.GetParser();
		FontParserBase resolvedParser = currentParser.ResolveValue(A_0);
		return resolvedParser.ReadEntry(A_0);
	}
}
