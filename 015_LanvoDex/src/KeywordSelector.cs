/*
 * Matches an action request only when two values from its ᜁ() object are the same instance and
 * that object's ᜄ() string equals a fixed PdfNamedAction string, ignoring case.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Property.CssValue.AbsoluteLength;
using LanvoDex.General.Paper.Css.Property.CssValue.Border;

internal class KeywordSelector : sprṁ
{
	public KeywordSelector(TokenReader A_0)
		: base(A_0)
	{
	}

	internal override bool Matches(ActionRequest A_0)
	{
		if (object.ReferenceEquals(A_0.ᜁ().ᜠ(), A_0.ᜁ().fod()))
		{
			return A_0.ᜁ().ᜄ().Equals(PdfNamedAction.b("", 6), System.StringComparison.OrdinalIgnoreCase);
		}
		return false;
	}
}
