/*
 * Declares a CSS property holding a LineStackingStrategy enum value, tagged
 * PropertyType.LineStackingStrategy and built on EnumPropertyBase. One constructor passes tokens
 * to the base and another wraps a known value. CreateEmpty hands the base a blank instance, and
 * CreateInitial builds a new instance set to InlineLineHeight on each call.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class LineStackingStrategyProperty : EnumPropertyBase<LineStackingStrategy>
{
    #region Constructors

    internal LineStackingStrategyProperty(CssToken token, IList<CssToken> values) :
        base(PropertyType.LineStackingStrategy, token, values)
    {
    }

    internal LineStackingStrategyProperty(LineStackingStrategy value) :
        base(PropertyType.LineStackingStrategy, value)
    {
    }

    private LineStackingStrategyProperty() { }

    protected override PropertyBase<EnumValue<LineStackingStrategy>> CreateEmpty()
    {
        return new LineStackingStrategyProperty();
    }
    #endregion

    #region Static Methods

    public static LineStackingStrategyProperty CreateInitial()
    {
        return new LineStackingStrategyProperty(LineStackingStrategy.InlineLineHeight);
    }
    #endregion
}
