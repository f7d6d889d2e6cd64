/*
 * Pseudo-class selector that hands the context's afqd() value to nmc, with NthType.Type and a
 * backward direction.
 */
using System;
using System.Collections.Generic;

class NthTypeSelector : PseudoSelector
{
	public NthTypeSelector(CssToken token, IList<CssToken> expression)
		: base(token, expression)
	{
	}

	internal override bool Matches(MatchContext context)
	{
		return this.nmc(context.afqd(), NthType.Type, Direction.Backward);
	}
}
