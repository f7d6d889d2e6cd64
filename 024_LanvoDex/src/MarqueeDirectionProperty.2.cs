using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Marquee direction property.
/// </summary>
internal class MarqueeDirectionProperty : StructCssProperty<MarqueeDirection>
{
    #region constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="MarqueeDirectionProperty"/> class.
    /// </summary>
    /// <param name="source">Source token.</param>
    /// <param name="values">The scanner.</param>
    internal MarqueeDirectionProperty(CssTokenReader source, IList<CssTokenReader> values)
        : base(PropertyType.MarqueeDirection, source, values)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MarqueeDirectionProperty"/> class.
    /// </summary>
    /// <param name="value">value.</param>
    internal MarqueeDirectionProperty(MarqueeDirection value)
        : base(PropertyType.MarqueeDirection, value)
    {
    }

    /// <summary>
    /// Prevents a default instance of the <see cref="MarqueeDirectionProperty"/> class from being created.
    /// </summary>
    private MarqueeDirectionProperty()
    {
    }
    #endregion

    #region prototype

    protected override TypedCssProperty<EnumPropertyValue<MarqueeDirection>> CreateInstance()
    {
        return new MarqueeDirectionProperty();
    }

    #endregion

    #region static method

    public static MarqueeDirectionProperty Default()
    {
        return new MarqueeDirectionProperty(MarqueeDirection.Reverse);
    }

    #endregion
}
