/*
 * Matches layout nodes whose position style is among the constructor's positions; an empty list
 * matches none.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal partial class PositionFilter : FilterBase, IFilter<LayoutNode>
{
    /// <inheritdoc />
    public PositionFilter(params LanvoDex.General.Paper.Css.Model.PositionType[] positions)
    {
        allowedPositions = new List<LanvoDex.General.Paper.Css.Model.PositionType>(positions);
    }

    /// <inheritdoc />
    public override bool Matches(LayoutNode node)
    {
        // Style must be a PositionStyle; otherwise style is null and the call below throws
        // NullReferenceException.
        var style = node.Style() as PositionStyle;
        return allowedPositions.Contains(style.Position());
    }
}
