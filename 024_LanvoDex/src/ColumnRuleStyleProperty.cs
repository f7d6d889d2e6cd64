/// <summary>
/// Holds the column-rule-style CSS property as a BorderStyle value, built either from parsed CSS
/// terms or from a style given directly; both public constructors tag it with
/// PropertyType.ColumnRuleStyle.
/// </summary>
internal class ColumnRuleStyleProperty : CssPropertyBase<LanvoDex.General.Paper.Css.Model.BorderStyle> {
    internal ColumnRuleStyleProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRuleStyle, term, terms) {
    }
    internal ColumnRuleStyleProperty(LanvoDex.General.Paper.Css.Model.BorderStyle style) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRuleStyle, style) {
    }
    private ColumnRuleStyleProperty() {
    }
    /// <summary>
    /// Uses the private parameterless constructor, so this method sets no property type or value
    /// itself.
    /// </summary>
    protected override PropertyBase<CssPropertyValue<LanvoDex.General.Paper.Css.Model.BorderStyle>> CreateNewInstance() {
        return new ColumnRuleStyleProperty();
    }
    /// <summary>
    /// Builds the property with BorderStyle.None through the style constructor.
    /// </summary>
    public static ColumnRuleStyleProperty CreateWithNoBorder() {
        return new ColumnRuleStyleProperty(LanvoDex.General.Paper.Css.Model.BorderStyle.None);
    }
}
