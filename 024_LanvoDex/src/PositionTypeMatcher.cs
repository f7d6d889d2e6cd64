/*
 * Matches a styled node when its style, taken as a PositionStyle, has a position among those given
 * to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;

internal class PositionTypeMatcher : SelectorBase, ISelector<StyledNode>
{
    public PositionTypeMatcher(params PositionType[] positions) 
    {
        // The params array is copied into a list, so later changes to the caller's array don't
        // affect matching.
        positionTypes = new List<PositionType>(positions);
    }

    public override bool Matches(StyledNode node)
    {
        var ret = node.Style() as PositionStyle;
        return positionTypes.Contains(ret.Position());
    }
}
