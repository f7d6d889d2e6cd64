/*
 * Allows a CSS node only when the Position of its context, cast to ColorContext, is in the list
 * copied from the constructor's positions.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PositionTypeFilter : SelectorBase, ISelector<CssNode>
{
    private readonly List<PositionType> _positions;

    public PositionTypeFilter(params PositionType[] positions)
    {
        _positions = new List<PositionType>(positions);
    }

    public override bool IsPositionAllowed(CssNode node)
    {
        ColorContext context = node.Context as ColorContext;
        return _positions.Contains(context.Position);
    }
}
