/*
 * Accepts an action context only when its iva() value equals one lookup string and ActionName.iwm
 * accepts it.
 */
using System;
using LanvoDex.Actions;


internal class ActionNameFilter : ActionFilter {
	public ActionNameFilter(CssTerm term) : base(term) {
	}

	internal override bool Matches(ActionContext2 context) {
		int n = 2;

		if (!context.aiwp().iva().Equals(PdfNamedAction.b("", n))) {
			return false;
		}

		return ActionName.iwm(context.aiwp(), PdfNamedAction.b("", n));
	}
}
