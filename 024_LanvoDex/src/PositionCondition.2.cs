/*
 * Matches a box element whose positioned style has one of the position types passed to the
 * constructor; an empty type list never matches.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal partial class PositionCondition : CssCondition, ICondition<BoxElement>
{
    public PositionCondition(params PositionType[] types)
    {
        positionTypes = new List<PositionType>(types);
    }

    public override bool Matches(BoxElement element)
    {
        PositionedStyle style = element.Style as PositionedStyle;
        return positionTypes.Contains(style.Position);
    }
}
