/*
 * Matches an element only when its namespace URI equals a fixed string and it does not have the
 * attribute named by a fixed string. Every other element gives false.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css;

internal class NamedActionMatcher : CssSelectorList
{
    public NamedActionMatcher(CssToken token)
		: base(token)
    {
    }

    internal override bool Matches(MatchContext context)
	{
		int num = 10;
		if (context.Element.NamespaceUri().Equals(PdfNamedAction.b("", num)))
		{
			return !ActionFilterBase.HasAttribute(context.Element, PdfNamedAction.b("", num));
		}
		return false;
	}
}
