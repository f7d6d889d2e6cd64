using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Selects a node when the display value of its context is one of the given values
/// </summary>
class DisplayFilter : ShapeFilterBase, ISelector<DomNode>
{
    /// <summary>
    /// Create a filter for the given display values
    /// </summary>
    public DisplayFilter(params Display[] selectors)
    {
        this._selectors = new List<Display>(selectors);
    }

    /// <summary>
    /// Check if a node is selected by this filter
    /// </summary>
    public override bool Matches(DomNode aNode)
    {
        CssContext2 context = aNode.GetParentNode() as CssContext2;
        return this._selectors.Contains(context.GetStyle().GetDisplay());
    }
}
