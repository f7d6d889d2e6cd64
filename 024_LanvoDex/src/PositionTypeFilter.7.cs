/*
 * Accepts an item when its key's position type is one of the types given to the constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PositionTypeFilter : yq, IFilter<FilterItem>
{
	public PositionTypeFilter(params PositionType[] types)
	{
		ton = new List<PositionType>(types);
	}

	public override bool ᜀ(FilterItem item)
	{
		ItemKey key = item.ᜎ() as ItemKey;
		return ton.Contains(key.ᜋ());
	}
}
