/*
 * Matches a node whose Style, cast to CssContext, has a Position among the types given to the
 * constructor. An empty list never matches.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Dom;
using LanvoDex.General.Paper.Interfaces;
using LanvoDex.General.Paper.Css.Model;

internal class PositionTypeFilter : BaseSelector, IGenericSelector<INode>
{
    public PositionTypeFilter(params PositionType[] types)
        : base()
    {
        positionTypes = new List<PositionType>(types);
    }

    public override bool Matches(INode node)
    {
        CssContext style = node.Style as CssContext;
        return positionTypes.Contains(style.Position);
    }
}
