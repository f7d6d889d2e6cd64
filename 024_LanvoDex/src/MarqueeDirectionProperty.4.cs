/*
 * Binds the marquee-direction property to the enum-valued PropertyBase, which handles token
 * parsing for MarqueeDirection. Create supplies MarqueeDirection.Reverse as the default rather
 * than the enum's first member, and CreateEmpty gives the base class a blank instance.
 */
using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
internal class MarqueeDirectionProperty : PropertyBase<MarqueeDirection>
{
    internal MarqueeDirectionProperty(CssToken name, IList<CssToken> values) : base(PropertyType.MarqueeDirection, name, values) { }
    internal MarqueeDirectionProperty(MarqueeDirection value) : base(PropertyType.MarqueeDirection, value) { }
    private MarqueeDirectionProperty() { }

    protected override PropertyBase2<EnumValue<MarqueeDirection>> CreateEmpty()
    {
        return new MarqueeDirectionProperty();
    }
    public static MarqueeDirectionProperty Create()
    {
        return new MarqueeDirectionProperty(MarqueeDirection.Reverse);
    }
}
