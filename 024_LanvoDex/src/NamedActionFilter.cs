/*
 * Matches an action event only when a value read from it equals a decoded string and
 * ArgumentHelper.ᜃ also accepts it.
 */
using LanvoDex.Actions;

internal class NamedActionFilter : sprỊ
{
	public NamedActionFilter(CssTokenReader layout)
		: base(layout)
	{
	}

	internal override bool Matches(ActionEvent state)
	{
		if (!state.ᜁ().ᜄ().Equals(PdfNamedAction.b("", 15)))
		{
			return false;
		}
		return ArgumentHelper.ᜃ(state.ᜁ(), PdfNamedAction.b("", 15));
	}
}
