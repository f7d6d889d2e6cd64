/*
 * Accepts a DOM element when the position type read from its ᜎ() provider is among the
 * constructor's types, copied into toj; with no types, nothing is accepted.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PositionTypeFilter : FilterBase, IFilter<DomElement>
{
	public PositionTypeFilter(params PositionType[] types)
	{
		toj = new System.Collections.Generic.List<LanvoDex.General.Paper.Css.Model.PositionType>(types);
	}

	public override bool Accepts(DomElement element)
	{
		PositionProvider provider = element.ᜎ() as PositionProvider;
		return toj.Contains(provider.ᜋ());
	}
}
