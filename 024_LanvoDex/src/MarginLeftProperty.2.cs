/*
 * Margin-left property holding a MarginValue, built from tokens or from a given value, with
 * CreateInstance supplying a blank instance for the base.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MarginLeftProperty : PropertyBase<MarginValue>
{
    internal MarginLeftProperty(CssTerm current, IList<CssTerm> tokens)
        : base(PropertyType.MarginLeft,current, tokens)
    {
    }
    internal MarginLeftProperty(MarginValue cssValue):base(PropertyType.MarginLeft,cssValue)
    {
        
    }
    private MarginLeftProperty()
    {
    }
    protected override PropertyBase<MarginValue> CreateInstance()
    {
        return new MarginLeftProperty();
    }

    /// <summary>
    /// The default value comes from MarginValue.omc() and is used as it is.
    /// </summary>
    public static MarginLeftProperty CreateDefault()
    {
        return new MarginLeftProperty(MarginValue.omc());
    }
}
