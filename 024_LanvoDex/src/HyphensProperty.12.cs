/*
 * CSS hyphens property on top of EnumProperty, built either from parsed tokens or straight from a
 * Hyphens value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class HyphensProperty : EnumProperty<Hyphens>
{
    internal HyphensProperty(ComponentValue2 nameToken, IList<ComponentValue2> values) : base(PropertyType.Hyphens, nameToken, values)
    {
    }

    internal HyphensProperty(Hyphens value) : base(PropertyType.Hyphens, value)
    {
    }

    private HyphensProperty()
    {
    }

    /// <summary>
    /// Returns an empty instance for the base class, made with the private constructor.
    /// </summary>
    protected override CssProperty<CssValue2<Hyphens>> __n5feceb66ffc86f38d952786c()
    {
        return new HyphensProperty();
    }

    public static HyphensProperty CreateDefault()
    {
        // The default value is Manual.
        return new HyphensProperty(Hyphens.Manual);
    }
}
