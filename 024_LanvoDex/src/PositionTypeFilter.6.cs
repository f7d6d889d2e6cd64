/*
 * Accepts a CSS value node when its value, cast to PositionValue, has one of the position types
 * given to the constructor.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal partial class PositionTypeFilter : FilterBase, IFilter<CssValueNode>
{
	public PositionTypeFilter(
		params PositionType[] types)
	{
		allowedTypes = new List<PositionType>(types);
	}

	public override bool Matches(CssValueNode node)
	{
		return allowedTypes.Contains((node.GetValue() as PositionValue).GetPositionType());
	}
}
