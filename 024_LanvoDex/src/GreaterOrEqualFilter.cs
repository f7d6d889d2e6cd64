/// <summary>
/// Parses its value once when constructed; matches when the context value is at least that value.
/// </summary>
internal class GreaterOrEqualFilter : AspectRatioBase, IAspectRatio
{
	public GreaterOrEqualFilter(CssTokenReader feature, CssTokenReader value)
		: base(feature, value)
	{
		mwn = new CssValueParser().ᜀ(value);
	}

	public override bool Matches(CssContext context)
	{
		return context.ᜈ().ᜇ() >= mwn.ᜇ();
	}
}
