/*
 * Accepts a style node when its ChartNode value's position is among those passed to the
 * constructor, which are copied into a list.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PositionTypeFilter : PositionFilterBase, IPredicate<IStyleNode>
{
	#region PositionFilterBase Members

	public PositionTypeFilter(params PositionType[] positions)
        : base()
    {
        m_ColumnWidth = (new List<PositionType>(positions));
    }

    public override bool Accepts(IStyleNode node)
    {
        return m_ColumnWidth.Contains((node.Value as ChartNode).Position);
    }

	#endregion

}
