/*
 * Represents the nav-index property as a CssPropertyValue that must be positive. The constructor
 * that takes a value is private, so outside code gets a preset value only through CreateDefault,
 * which pairs ComponentValue.xvo() with spr5130.ajxu().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class NavIndexProperty : PropertyBase<CssPropertyValue>
{
    internal NavIndexProperty(ComponentValue source, IList<ComponentValue> tokens)
        : base(PropertyType.NavIndex, source, tokens)
    { }
    private NavIndexProperty(CssPropertyValue value)
        : base(PropertyType.NavIndex, value)
    { }
    private NavIndexProperty()
        : base() { }

    internal override CssPropertyValue Parse(IList<ComponentValue> tokens)
    {
        PropertyValueReader reader = new PropertyValueReader(ium(), tokens);
        CssPropertyValue nav_index = new CssPropertyValue(reader.acmi());

        // Zero and negative numbers are rejected. A token reading 0 or -2 throws, while 3 is
        // returned unchanged.
        if (nav_index.iwc().jev() <= 0f)
            throw new InvalidValueException(reader.acmi());

        return nav_index;
    }

    protected override PropertyBase<CssPropertyValue> CreateInstance()
    {
        return new NavIndexProperty();
    }

    internal static NavIndexProperty CreateDefault()
    {
        return new NavIndexProperty(new CssPropertyValue(ComponentValue.xvo(), spr5130.ajxu()));
    }

}
