/*
 * Wraps a RuleWidthValue as a property, built from a source token with arguments or from a ready
 * value; CreateValue is not overridden here, so turning tokens into a value is left to the base
 * class.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

class ColumnRuleWidthProperty : PropertyBase<RuleWidthValue>
{
    internal ColumnRuleWidthProperty(CssToken source, IList<CssToken> args)
        : base(PropertyType.ColumnRuleWidth, source, args) { }

    internal ColumnRuleWidthProperty(RuleWidthValue value)
        : base(PropertyType.ColumnRuleWidth, value) { }

    private ColumnRuleWidthProperty() { }

    /// <summary>
    /// Gives a blank instance from the private constructor, which sets neither type nor value.
    /// </summary>
    protected override PropertyBase<RuleWidthValue> CreateEmpty()
    {
        return new ColumnRuleWidthProperty();
    }

    public static ColumnRuleWidthProperty DefaultInstance
    {
        get
        {
            // A new instance holding RuleWidthValue.ThreeMediumThin is returned on every access.
            return new ColumnRuleWidthProperty(RuleWidthValue.ThreeMediumThin);
        }
    }
}
