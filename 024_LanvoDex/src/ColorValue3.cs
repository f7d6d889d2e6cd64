using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// draw line between columns with different color
/// property:column-rule-color
/// </summary>
internal class ColorValue3 : PropertyBase
{
    /// <summary>
    /// constructor
    /// </summary>
    internal ColorValue3(TokenReader property, IList<TokenReader> terms)
        : base(PropertyType.ColumnRuleColor, property, terms)
    { }
    /// <summary>
    /// constructor
    /// </summary>
    internal ColorValue3(ColorData groupValues)
        : base(PropertyType.ColumnRuleColor, groupValues)
    { }
    /// <summary>
    /// construct instance
    /// </summary>
    private ColorValue3()
        : base()
    { }
    /// <summary>
    /// create instance
    /// </summary>
    protected override TypedProperty<ColorValue5> CreateEmpty()
    {
        // Blank instance made through the private constructor.
        return new ColorValue3();
    }
    /// <summary>
    /// create from color
    /// </summary>
    public static ColorValue3 FromColor(System.Drawing.Color color)
    {
        // Wraps the color in ColorData. The property type is always ColumnRuleColor, whichever
        // constructor is used.
        return new ColorValue3(new ColorData(color));
    }
}
