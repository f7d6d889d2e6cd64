/*
 * Matches an element when the PositionValue of its owner document, read as a ComputedStyle, is one
 * of the position types passed to the constructor.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal partial class PositionFilter : FilterBase, IElementFilter<ElementNode2>
{
    public PositionFilter(params PositionType[] positionTypes)
    {
        _positionTypes = new List<PositionType>(positionTypes);
    }

    public override bool Matches(ElementNode2 element)
    {
        var model = element.OwnerDocument as ComputedStyle;
        return _positionTypes.Contains(model.PositionValue);
    }
}
