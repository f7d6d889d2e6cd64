/*
 * Selector that matches when the context's afqd() value passes ActionFilterBase.ihu against a name
 * from PdfNamedAction.b, or when its igi() value equals that same name.
 */
using System;
using LanvoDex.Actions;

class NamedActionSelector : CssSelectorList
{
	public NamedActionSelector(CssToken token)
		: base(token)
	{
	}

	internal override bool Matches(MatchContext context)
	{
		int tempType = 1;
		if (ActionFilterBase.ihu(context.afqd(), PdfNamedAction.b("", tempType)))
		{
			return true;
		}

		if (context.afqd().igi().Equals(PdfNamedAction.b("", tempType)))
		{
			return true;
		}

		return false;
	}
}
