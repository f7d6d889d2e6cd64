/// <summary>
/// Matches an element whose child node list has length zero.
/// </summary>
internal class EmptyFilter : PseudoClassSelector
{
	public EmptyFilter(Token token)
		: base(token)
	{
	}

	internal override bool Matches(MatchContext context)
	{
		return context.Element.GetChildNodes().Length() == 0;
	}
}
