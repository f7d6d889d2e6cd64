/*
 * Holds the column rule style as a BorderStyle enum. The value comes either from source tokens
 * handed to the enum base or from a value passed in directly.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;


class ColumnRuleStyleProperty : EnumPropertyBase<BorderStyle>
{
    internal ColumnRuleStyleProperty(CssToken token, IList<CssToken> values)
        : base(PropertyType.ColumnRuleStyle, token, values)
    {
    }

    internal ColumnRuleStyleProperty(BorderStyle border) :
        base(PropertyType.ColumnRuleStyle, border)
    {
    }

    private ColumnRuleStyleProperty()
    {
    }

    protected override PropertyBase<TypedValue<BorderStyle>> CreateInstance()
    {
        return new ColumnRuleStyleProperty();
    }

    /// <summary>
    /// Each call builds a new property, so callers never share one default object.
    /// </summary>
    public static ColumnRuleStyleProperty InitialValue()
    {
        return new ColumnRuleStyleProperty(BorderStyle.None);
    }
}
