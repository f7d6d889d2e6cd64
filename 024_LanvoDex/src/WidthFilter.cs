/*
 * Matches candidates whose ᜆ() width is at most the value from ᜀ().ᜇ().
 */
using LanvoDex.General.Paper.Css.Model;

internal class WidthFilter : WidthFilterBase
{
	public WidthFilter(CssTokenReader name, CssTokenReader value)
		: base(name, value)
	{
	}

	public override bool ᜀ(Candidate candidate)
	{
		return ᜀ().ᜇ() >= candidate.ᜆ().Width;
	}
}
