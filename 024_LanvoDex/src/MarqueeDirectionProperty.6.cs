/*
 * Defines the marquee-direction property as a MarqueeDirection keyword value, parsed by
 * CssProperty<MarqueeDirection>.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class MarqueeDirectionProperty : CssProperty<MarqueeDirection>
{
    #region 实例构造函数
    internal MarqueeDirectionProperty(CssToken token, IList<CssToken> tokens) : base(PropertyType.MarqueeDirection, token, tokens)
    {
    }

    internal MarqueeDirectionProperty(MarqueeDirection value) : base(PropertyType.MarqueeDirection, value)
    {
    }

    private MarqueeDirectionProperty()
    {
    }
    #endregion
    #region 方法
    protected override CssPropertyBase2<CssKeywordValue<MarqueeDirection>> CreateInstance()
    {
        return new MarqueeDirectionProperty();
    }

    #endregion
    #region 静态属性
    /// <summary>
    /// The default is MarqueeDirection.Reverse rather than a None value, unlike the other keyword
    /// properties in this set.
    /// </summary>
    public static MarqueeDirectionProperty CreateDefault
    {
        get
        {
            return new MarqueeDirectionProperty(MarqueeDirection.Reverse);
        }
    }
    #endregion
}
