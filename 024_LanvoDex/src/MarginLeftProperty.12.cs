/*
 * Models the left-margin CSS property, built from parsed component values or a ready CssValue,
 * always tagged PropertyType.MarginLeft.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MarginLeftProperty : CssProperty<CssValue>
{
    internal MarginLeftProperty(ComponentValue2 component, IList<ComponentValue2> components)
        : base(PropertyType.MarginLeft, component, components)
    {
    }

    internal MarginLeftProperty(CssValue value)
        : base(PropertyType.MarginLeft, value)
    {
    }

    private MarginLeftProperty()
    {
    }

    /// <summary>
    /// Returns a new instance from the private parameterless constructor, which passes nothing to
    /// the base.
    /// </summary>
    protected override CssProperty<CssValue> __n5feceb66ffc86f38d952786c()
    {
        return new MarginLeftProperty();
    }

    public static MarginLeftProperty FromDefault()
    {
        return new MarginLeftProperty(CssValue.nqt());
    }
}
