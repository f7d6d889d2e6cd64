/*
 * CSS selector whose match test is handed to the base class, using type-based counting in the
 * forward direction.
 */
using LanvoDex.General.Paper.Css.Selector;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class SiblingTypeSelector : SelectorBase
{
	public SiblingTypeSelector(TokenReader token, IList<TokenReader> arguments) : base(token, arguments)
	{
	}

	internal override bool Matches(MatchContext context)
	{
		// The result comes entirely from the base test, applied to the element taken from the
		// context.
		return this.ᜁ(context.ᜁ(), SelectorBase.NthType.Type, SelectorBase.Direction.Forward);
	}
}
