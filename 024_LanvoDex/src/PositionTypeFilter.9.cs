/*
 * Matches chart elements whose shape properties give a position type from the list passed to the
 * constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using System;
using System.Collections.Generic;

internal class PositionTypeFilter : FilterBase, IFilter<ChartElement>
{
    public PositionTypeFilter(params PositionType[] positionTypes)
    {
        // The constructor's array is copied into a list, and Contains is used for each match.
        this.positionTypes = new List<PositionType>(positionTypes);
    }

    public override bool Matches(ChartElement element)
    {
        ShapeProperties properties = element.Properties() as ShapeProperties;
        return this.positionTypes.Contains(properties.Position());
    }
}
