/*
 * Holds the column-rule-color CSS property on top of ColorPropertyBase. It is built either by
 * parsing a token list or from a ready ColorValue2, and the private constructor supplies blank
 * copies for the base class.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

internal class ColumnRuleColorProperty : ColorPropertyBase
{
    #region · Constructor ·

    internal ColumnRuleColorProperty(ComponentValue2 token, IList<ComponentValue2> tokenList)
        : base(PropertyType.ColumnRuleColor, token, tokenList)
    {
    }

    internal ColumnRuleColorProperty(ColorValue2 cssColor)
        : base(PropertyType.ColumnRuleColor, cssColor)
    {
    }

    private ColumnRuleColorProperty()
    {
    }

    #endregion

    #region · Override PropertyParser ·

    protected override CssProperty<ColorPropertyValue> CreateEmptyInstance()
    {
        return new ColumnRuleColorProperty();
    }

    #endregion

    #region · Static ·

    /// <summary>
    /// Wraps a System.Drawing.Color in a ColorValue2, so callers can set the property without
    /// tokens. Each call returns a new instance.
    /// </summary>
    public static ColumnRuleColorProperty Create(Color color)
    {
        return new ColumnRuleColorProperty(new ColorValue2(color));
    }

    #endregion
}
