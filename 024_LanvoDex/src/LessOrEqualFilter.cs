/// <summary>
/// Parses its value once when constructed; matches when the context value is at most that value.
/// </summary>
internal class LessOrEqualFilter : AspectRatioBase, IAspectRatio
{
	public LessOrEqualFilter(CssTokenReader feature, CssTokenReader value)
		: base(feature, value)
	{
		mwo = new CssValueParser().ᜀ(value);
	}

	public override bool Matches(CssContext context)
	{
		return context.ᜈ().ᜇ() <= mwo.ᜇ();
	}
}
