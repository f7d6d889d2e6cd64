/*
 * Declares the property tagged PropertyType.MarqueeSpeed as an EnumProperty over MarqueeSpeed.
 * Parsing is inherited, and the default is MarqueeSpeed.Normal.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class MarqueeSpeedProperty : EnumProperty<MarqueeSpeed>
{
    internal MarqueeSpeedProperty(ComponentValue2 name, IList<ComponentValue2> values)
        : base(PropertyType.MarqueeSpeed, name, values)
    {
    }

    internal MarqueeSpeedProperty(MarqueeSpeed value)
        : base(PropertyType.MarqueeSpeed, value)
    {
    }

    private MarqueeSpeedProperty()
    {
    }

    /// <summary>
    /// Returns a new empty instance of this subclass, so base-class code gets the derived type.
    /// </summary>
    protected override CssProperty<CssValue2<MarqueeSpeed>> __n5feceb66ffc86f38d952786c()
    {
        return new MarqueeSpeedProperty();
    }

    [SpecialName]
    public static MarqueeSpeedProperty CreateDefault()
    {
        return new MarqueeSpeedProperty(MarqueeSpeed.Normal);
    }
}
