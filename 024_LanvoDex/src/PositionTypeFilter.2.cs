using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PositionTypeFilter : ShapeFilterBase, ISelector<DomNode>
{
    private readonly List<PositionType> allowedTypes;

    public PositionTypeFilter(params PositionType[] types)
    {
        allowedTypes = new List<PositionType>(types);
    }

    public override bool IsAllowed(DomNode node)
    {
        CssContext2 context = node.GetContext() as CssContext2;
        return allowedTypes.Contains(context.Position);
    }
}
