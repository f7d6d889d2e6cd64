/*
 * Models column-rule-style with the same BorderStyle enum used by the border style properties,
 * held in a CssStructValue and built from tokens or from a given value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 'column-rule-style' property of CSS3.
/// </summary>
internal class ColumnRuleStyleProperty : CssStructValue<BorderStyle>
{
    internal ColumnRuleStyleProperty(Token cascadeToken, IList<Token> tokens)
        : base(PropertyType.ColumnRuleStyle, cascadeToken, tokens)
    {
    }


    internal ColumnRuleStyleProperty(BorderStyle borderStyle)
        : base(PropertyType.ColumnRuleStyle, borderStyle)
    {
    }


    private ColumnRuleStyleProperty()
        : base()
    {
    }


    /// <summary>
    /// Gives a new, empty ColumnRuleStyleProperty through the private constructor.
    /// </summary>
    protected override CssPropertyValue<StructValue<BorderStyle>> CreateInstance()
    {
        return new ColumnRuleStyleProperty();
    }


    public static ColumnRuleStyleProperty InitialColumnRuleStyle()
    {
        // The initial value is BorderStyle.None.
        return new ColumnRuleStyleProperty(BorderStyle.None);
    }
}
