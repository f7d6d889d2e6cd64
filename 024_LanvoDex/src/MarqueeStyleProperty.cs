/*
 * Represents the marquee-style CSS property with a MarqueeStyle enum value. It is built either
 * from a name token and value tokens or straight from an enum value, and it defines no parsing of
 * its own.
 */
using System.Collections;
using System.Collections.Generic;

class MarqueeStyleProperty : CssProperty<LanvoDex.General.Paper.Css.Model.MarqueeStyle>
{
    internal MarqueeStyleProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) :
        base(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeStyle, nameToken, valueTokens)
    {
    }

    internal MarqueeStyleProperty(LanvoDex.General.Paper.Css.Model.MarqueeStyle value) :
        base(LanvoDex.General.Paper.Css.Model.PropertyType.MarqueeStyle, value)
    {
    }

    private MarqueeStyleProperty()
    {
    }

    /// <summary>
    /// Gives the base class an empty instance made by the private parameterless constructor.
    /// </summary>
    protected override PropertyBase<CssPropertyValue<LanvoDex.General.Paper.Css.Model.MarqueeStyle>> CreateDefaultProperty()
    {
        return new MarqueeStyleProperty();
    }

    /// <summary>
    /// Builds a property set to Scroll that carries no source tokens.
    /// </summary>
    public static MarqueeStyleProperty CreateScroll()
    {
        return new MarqueeStyleProperty(
            LanvoDex.General.Paper.Css.Model.MarqueeStyle.Scroll);
    }
}
