/*
 * Holds the margin-right property as a BoxEdgeValue. Parse is not overridden, so reading the value
 * tokens is left to PropertyBase; Initial starts from BoxEdgeValue.Zero().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarginRightProperty : PropertyBase<BoxEdgeValue> 
{
    internal MarginRightProperty(CssToken other, IList<CssToken> value)
        : base (PropertyType.MarginRight, other, value) 
    {
    }

    internal MarginRightProperty(BoxEdgeValue value)
        : base (PropertyType.MarginRight, value) 
    {
    }

    private MarginRightProperty()
        : base() 
    {
    }

    protected override PropertyBase<BoxEdgeValue> CreateBlank() 
    {
        // Returns an instance from the private parameterless constructor, which sets no property
        // type or value itself.
        return new MarginRightProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static MarginRightProperty Initial() 
    {
        return new MarginRightProperty(BoxEdgeValue.Zero());
    }
}
