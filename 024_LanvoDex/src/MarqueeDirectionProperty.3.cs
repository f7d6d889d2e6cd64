/*
 * Models the marquee-direction property as an enum-valued property, built either from parsed
 * component values or from a direction given directly.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MarqueeDirectionProperty : EnumPropertyBase<MarqueeDirection>
{
    internal MarqueeDirectionProperty(ComponentValue2 declaration, IList<ComponentValue2> declarations)
        : base(PropertyType.MarqueeDirection, declaration, declarations)
    {
    }

    internal MarqueeDirectionProperty(MarqueeDirection value)
        : base(PropertyType.MarqueeDirection, value)
    {
    }

    private MarqueeDirectionProperty()
    {
    }

    /// <summary>
    /// The default comes from the parameterless constructor, which passes no property type or value
    /// to the base.
    /// </summary>
    override protected PropertyBase<EnumValue<MarqueeDirection>> CreateDefaultValue()
    {
        return new MarqueeDirectionProperty();
    }

    public static MarqueeDirectionProperty ReverseInstance()
    {
        // Builds a fresh instance on each call; none is cached.
        return new MarqueeDirectionProperty(MarqueeDirection.Reverse);
    }
}
