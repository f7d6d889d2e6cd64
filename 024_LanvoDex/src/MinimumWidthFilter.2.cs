/// <summary>
/// Accepts a target whose ᜆ() width is at most the rule's stored value, equality included.
/// </summary>
internal class MinimumWidthFilter : RectangleRuleBase
{
	public MinimumWidthFilter(TokenStream name, TokenStream value)
		: base(name, value)
	{
	}

	public override bool FitsWidth(sprὺ target)
	{
		return this.ᜀ().ᜇ() >= target.ᜆ().Width;
	}
}
