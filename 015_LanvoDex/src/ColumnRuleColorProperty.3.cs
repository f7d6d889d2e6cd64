/*
 * The CSS column-rule-color property, built either from parsed tokens or from an sprᾯ value;
 * CreateInstance returns a blank one through the private constructor.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

internal class ColumnRuleColorProperty : sj
{
    internal ColumnRuleColorProperty(TokenReader token, IList<TokenReader> arguments)
        : base(PropertyType.ColumnRuleColor, token, arguments)
    {
    }

    internal ColumnRuleColorProperty(sprᾯ value)
        : base(PropertyType.ColumnRuleColor, value)
    {
    }

    private ColumnRuleColorProperty()
    {
    }

    protected override ValueProperty<gi> CreateInstance()
    {
        return new ColumnRuleColorProperty();
    }

    /// <summary>
    /// Passes the Color to the sprᾯ constructor and builds the property from the result.
    /// </summary>
    public static ColumnRuleColorProperty FromColor(Color color)
    {
        return new ColumnRuleColorProperty(new sprᾯ(color));
    }
}
