using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal partial class PositionTypeFilter : FilterBase, IFilter<LayoutNode>
{
	public PositionTypeFilter(params PositionType[] types)
	{
		// The params array is copied into a list; when no types are passed, no node matches.
		positionTypes = new List<PositionType>(types);
	}

	public override bool Matches(LayoutNode node)
	{
		PositionedStyle style = node.GetStyle() as PositionedStyle;
		// A node matches when its style, read as a PositionedStyle, has one of the given position
		// types.
		return positionTypes.Contains(style.GetPositionType());
	}
}
