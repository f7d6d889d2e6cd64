/// <summary>
/// Filter comparing a context count with a stored non-negative value; zero matches any positive
/// count, otherwise counts must be equal.
/// </summary>
internal class CountedFilter : CountedFilterBase, IAspectRatio
{
	public CountedFilter(CssTokenReader feature, CssTokenReader value)
		: base(feature, value)
	{
		if (ᜀ() < 0)
		{
			throw new CssParseException(value);
		}
	}

	public CountedFilter(CssTokenReader feature)
		: base(feature, 0)
	{
	}

	public override bool Matches(CssContext context)
	{
		// Zero, which the feature-only constructor passes, matches any count above zero.
		if (ᜀ() == 0)
		{
			return context.ᜄ().ᜀ() > ᜀ();
		}
		return context.ᜄ().ᜀ() == ᜀ();
	}
}
