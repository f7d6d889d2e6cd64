/*
 * Filters layout elements by positioning scheme: an element matches when its style's position is
 * one of the values given to the constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 定位方式条件。
/// </summary>
internal class PositionCondition : FilterBase, IFilter<LayoutElement>
{
	private readonly List<PositionType> positions;

	public PositionCondition(params PositionType[] positions)
	{
		// The array is copied into a list, so an empty argument list matches nothing.
		this.positions = new List<PositionType>(positions);
	}

	public override bool Matches(LayoutElement element)
	{
		// The element's style must be a PositionStyle; otherwise the cast gives null and reading
		// Position throws.
		PositionStyle style = (object)element.Style as PositionStyle;
		return this.positions.Contains(style.Position);
	}
}
