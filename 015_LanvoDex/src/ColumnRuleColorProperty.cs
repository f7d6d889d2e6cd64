/*
 * Models column-rule-color on top of ColorPropertyBase, which receives either the declaration
 * tokens or a ready ColorValue. FromColor builds the property from a System.Drawing.Color by
 * wrapping it in a new ColorValue.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

// http://www.w3.org/TR/css3-multicol/#propdef-column-rule-color
internal class ColumnRuleColorProperty : ColorPropertyBase
{
    internal ColumnRuleColorProperty(Token reader, IList<Token> tokens)
        : base (PropertyType.ColumnRuleColor, reader, tokens)
    {
    }

    internal ColumnRuleColorProperty(ColorValue colorTerm)
        : base (PropertyType.ColumnRuleColor, colorTerm)
    {
    }

    ColumnRuleColorProperty()
    {
    }

    protected override CssPropertyValue<ColorPropertyValue> CreateInstance()
    {
        return new ColumnRuleColorProperty();
    }

    public static ColumnRuleColorProperty FromColor(Color color)
    {
        return new ColumnRuleColorProperty(new ColorValue(color));
    }
}
