/// <summary>
/// Selector whose Matches returns false for every scope, so nothing matches.
/// </summary>
internal class NeverMatchFilter : CompositeSelector
{
	public NeverMatchFilter(CssToken token)
		: base(token)
	{
	}

	internal override bool Matches(ContextScope scope)
	{
		return false;
	}
}
