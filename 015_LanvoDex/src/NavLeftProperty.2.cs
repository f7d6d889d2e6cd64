/*
 * Holds the nav-left property as a NavDirection. The value constructor is private, so a
 * value-built instance comes only from the internal Initial, which uses NavDirection.Auto().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class NavLeftProperty : PropertyBase<NavDirection> 
{
    internal NavLeftProperty(CssToken other, IList<CssToken> value)
        : base (PropertyType.NavLeft, other, value) 
    {
    }

    private NavLeftProperty(NavDirection nav)
        : base (PropertyType.NavLeft, nav) 
    {
    }

    private NavLeftProperty()
        : base() 
    {
    }

    internal override NavDirection Parse(IList<CssToken> value) 
    {
        // Only the first value the reader yields becomes the NavDirection; any later tokens are
        // not read here.
        ValueReader reader = new ValueReader(PropertyToken(), value);
        return new NavDirection (reader.FirstValue());
    }

    protected override PropertyBase<NavDirection> CreateBlank() 
    {
        return new NavLeftProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static NavLeftProperty Initial() 
    {
        return new NavLeftProperty (NavDirection.Auto());
    }
}
