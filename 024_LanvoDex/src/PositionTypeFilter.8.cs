/*
 * Accepts an element when its style, taken as spr᱈, reports one of the position types given to the
 * constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal partial class PositionTypeFilter : sprẏ, sprᶉ<le>
{
    public PositionTypeFilter(params PositionType[] positionTypes)
    {
        tvr = new List<PositionType>(positionTypes);
    }
    public override bool ᜀ(le element)
    {
        spr᱈ style = element.ᜎ() as spr᱈;
        return tvr.Contains(style.ᜋ());
    }
}
