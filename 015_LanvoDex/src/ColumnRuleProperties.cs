/*
 * Resolves the column rule's color, style and width for one element style.
 */
using LanvoDex.General.Paper.Css.Model;

internal class ColumnRuleProperties : PropertyResolverBase
{
    internal ColumnRuleProperties(ElementStyle style) : base(style) { }

    public System.Drawing.Color RuleColor()
    {
        // The second argument to Resolve is built from the style's computed color at call time.
        // The resolved color value is then turned into a System.Drawing.Color by ColorSource,
        // which is given the same provider.
        ColumnRuleColorProperty resolved = Resolve<ColumnRuleColorProperty>(PropertyType.ColumnRuleColor, ColumnRuleColorProperty.FromColor(Provider().ComputedColor));
        return new ColorSource(resolved.Value().ColorValue(), Provider()).Color();
    }

    public BorderStyle RuleStyle()
    {
        ColumnRuleStyleProperty resolved = Resolve<ColumnRuleStyleProperty>(PropertyType.ColumnRuleStyle, ColumnRuleStyleProperty.InitialColumnRuleStyle());
        return resolved.Value().Keyword();
    }

    public BorderWidthProperty RuleWidth()
    {
        // Unlike RuleStyle, the width is not unwrapped: the caller gets the BorderWidthProperty
        // itself.
        ColumnRuleWidthProperty resolved = Resolve<ColumnRuleWidthProperty>(PropertyType.ColumnRuleWidth, ColumnRuleWidthProperty.Initial());
        return resolved.Value();
    }
}
