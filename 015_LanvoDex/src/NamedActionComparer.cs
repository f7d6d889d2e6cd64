/*
 * Decides whether the element from the match context passes a fixed chain of namespace and
 * attribute-style tests.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;

internal class NamedActionComparer : CssSelectorList
{
	public NamedActionComparer(CssToken token)
		: base(token)
	{
	}

	internal override bool Matches(MatchContext context)
	{
		int num = 13;
		// Each test returns false as soon as it fails, so later tests run only on elements that
		// passed all earlier ones.
		if (!context.afqd().NamespaceUri().Equals(LanvoDex.Actions.PdfNamedAction.b("", num)))
		{
			return false;
		}
		if (!ActionFilterBase.ihu(context.afqd(), LanvoDex.Actions.PdfNamedAction.b("", num)))
		{
			return false;
		}
		// This step passes when either of the two paired checks succeeds.
		if (!ActionFilterBase.__n7902699be42c8a8e46fbbb45(context.afqd(), LanvoDex.Actions.PdfNamedAction.b("", num), LanvoDex.Actions.PdfNamedAction.b("", num)) && !ActionFilterBase.__n7902699be42c8a8e46fbbb45(context.afqd(), LanvoDex.Actions.PdfNamedAction.b("", num), LanvoDex.Actions.PdfNamedAction.b("", num)))
		{
			return false;
		}
		if (!ActionFilterBase.ihu(context.afqd(), LanvoDex.Actions.PdfNamedAction.b("", num)))
		{
			return false;
		}
		// The fetched value is lowercased before comparison, so its case does not matter. It
		// matches when it equals either of the two fixed texts.
		string text = ActionFilterBase.__n7902699be42c8a8e46fbbb45(context.afqd(), LanvoDex.Actions.PdfNamedAction.b("", num)).ToLower();
		if (text.Equals(LanvoDex.Actions.PdfNamedAction.b("", num)))
		{
			return true;
		}
		return text.Equals(LanvoDex.Actions.PdfNamedAction.b("", num));
	}
}
