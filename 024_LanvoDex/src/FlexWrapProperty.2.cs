/*
 * Holds flex wrapping as a FlexWrap enum, built from source tokens through the enum base or from a
 * given value, with Nowrap as the starting value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;


class FlexWrapProperty : EnumPropertyBase<FlexWrap>
{
    internal FlexWrapProperty(CssToken token, IList<CssToken> values) : base(PropertyType.FlexWrap, token, values)
    {
    }

    internal FlexWrapProperty(FlexWrap enumValue) : base(PropertyType.FlexWrap, enumValue)
    { }

    private FlexWrapProperty() { }

    /// <summary>
    /// Gives the base a blank FlexWrapProperty of the concrete type to work with.
    /// </summary>
    protected override PropertyBase<TypedValue<FlexWrap>> CreateInstance()
    {
        return new FlexWrapProperty();
    }

    public static FlexWrapProperty InitialValue()
    {
        return new FlexWrapProperty(FlexWrap.Nowrap);
    }
}
