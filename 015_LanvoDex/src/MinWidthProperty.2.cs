/*
 * Holds the min-width property as a CssNumberValue. Parse is not overridden, so token reading is
 * left to PropertyBase; the initial value is CssNumberValue.Zero().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MinWidthProperty : PropertyBase<CssNumberValue> 
{
    internal MinWidthProperty(CssToken other, IList<CssToken> value)
        : base (PropertyType.MinWidth, other, value) 
    {
    }

    internal MinWidthProperty(CssNumberValue value)
        : base (PropertyType.MinWidth, value) 
    {
    }

    private MinWidthProperty()
        : base() 
    {
    }

    protected override PropertyBase<CssNumberValue> CreateBlank() 
    {
        // Returns an instance from the parameterless constructor, for the base class to use.
        return new MinWidthProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static MinWidthProperty Initial() 
    {
        return new MinWidthProperty (CssNumberValue.Zero());
    }
}
