/*
 * Matches DOM elements whose computed position is one of a fixed set of PositionType values given
 * at construction.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using LanvoDex.General.Paper.Css.Model;

internal class PositionTypeCondition : DomElementListBase
{
    private List<PositionType> positionTypes;

    public PositionTypeCondition(params PositionType[] positions) 
    {
        // Copies the params array into a list. With no arguments the list is empty and no element
        // matches.
        positionTypes = new List<PositionType>(positions);
    }
    public override bool Matches(DomElement element)
    {
        ElementStyle style = element.Style() as ElementStyle;
        // The style is cast with as, and its Position is then looked up in the list.
        return positionTypes.Contains(style.Position);
    }
}
