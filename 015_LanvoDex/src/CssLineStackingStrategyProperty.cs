/*
 * Enum-backed line-stacking-strategy property that can be built from tokens or from a
 * LineStackingStrategy value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class CssLineStackingStrategyProperty : EnumPropertyBase<LineStackingStrategy>
{
    internal CssLineStackingStrategyProperty(CssToken token, IList<CssToken> tokens) : base(PropertyType.LineStackingStrategy, token, tokens)
    {
    }

    internal CssLineStackingStrategyProperty(LineStackingStrategy value) : base(PropertyType.LineStackingStrategy, value)
    {
    }

    private CssLineStackingStrategyProperty()
    {
    }

    /// <summary>
    /// Gives the base class a blank instance of this type through the private constructor.
    /// </summary>
    protected override PropertyBase<StructValueNode<LineStackingStrategy>> CreateInstance()
    {
        return new CssLineStackingStrategyProperty();
    }

    /// <summary>
    /// Builds the default instance, holding InlineLineHeight, through the value constructor.
    /// </summary>
    public static CssLineStackingStrategyProperty CreateDefaultLineStacking()
    {
        return new CssLineStackingStrategyProperty(LineStackingStrategy.InlineLineHeight);
    }
}
