/*
 * Reads the column-rule color, style and width from a computed style, falling back to a built-in
 * default when a property is absent.
 */
using LanvoDex.General.Paper.Css.Model;
using Color=System.Drawing.Color;

internal class ColumnRuleAccessor : StyleAccessor
{
    internal ColumnRuleAccessor(ComputedStyle style)
        : base(style)
    {
    }
    
    /// <summary>
    /// The fallback color is the parent style's Color(), so with no column-rule-color set the rule
    /// takes that color.
    /// </summary>
    public Color RuleColor()
    {
        return GetProperty<ColorProperty>(PropertyType.ColumnRuleColor, ColorProperty.FromColor(Parent().Color())).Value().Resolve();
    }
    public BorderStyle RuleStyle()
    {
        return GetProperty<BorderStyleProperty>(PropertyType.ColumnRuleStyle, BorderStyleProperty.CreateDefault()).Value().Resolve();
    }
    
    /// <summary>
    /// Unlike the other two getters, this returns the stored width value without calling Resolve.
    /// </summary>
    public BorderWidthValue RuleWidth()
    {
        return GetProperty<BorderWidthProperty>(PropertyType.ColumnRuleWidth, BorderWidthProperty.CreateDefault()).Value();
    }
}
