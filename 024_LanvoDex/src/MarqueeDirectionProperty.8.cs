/*
 * Defines the marquee-direction property as an enum-valued property that is built from parsed
 * tokens or from a MarqueeDirection value.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class MarqueeDirectionProperty : EnumProperty<MarqueeDirection>
{
    internal MarqueeDirectionProperty(CssValue3 name, IList<CssValue3> values) : base(PropertyType.MarqueeDirection, name, values)
    {
    }

    internal MarqueeDirectionProperty(MarqueeDirection value) : base(PropertyType.MarqueeDirection, value)
    {
    }

    private MarqueeDirectionProperty()
    {
    }

    protected override PropertyBase<EnumValue<MarqueeDirection>> CreateEmpty()
    {
        return new MarqueeDirectionProperty();
    }

    /// <summary>
    /// The default direction is Reverse; code that reads the default relies on this choice.
    /// </summary>
    public static MarqueeDirectionProperty CreateDefault()
    {
        return new MarqueeDirectionProperty(MarqueeDirection.Reverse);
    }
}
