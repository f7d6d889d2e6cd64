/*
 * Declares the marquee-direction CSS property on PropertyBase<MarqueeDirection> and tags each
 * instance with PropertyType.MarqueeDirection. The private constructor supplies the bare instance
 * that CreateEmpty returns, and CreateDefault, which hides the base member through new, starts
 * from MarqueeDirection.Reverse.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class MarqueeDirectionProperty : PropertyBase<MarqueeDirection>
{
    internal MarqueeDirectionProperty(TokenReader value, IList<TokenReader> list) :
        base(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeDirection, value, list)
    {
    }

    internal MarqueeDirectionProperty(MarqueeDirection initial) :
        base(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeDirection, initial)
    {
    }

    private MarqueeDirectionProperty()
    {
    }

    protected override TypedProperty<CssTypedValue<MarqueeDirection>> CreateEmpty()
    {
        return new MarqueeDirectionProperty();
    }

    public static new MarqueeDirectionProperty CreateDefault()
    {
        return new MarqueeDirectionProperty(MarqueeDirection.Reverse);
    }
}
