/*
 * Holds the line-break CSS property as a LineBreak value, parsed by the base class from tokens or
 * set directly; the default is Auto.
 */
using System.Collections.Generic;

internal class LineBreakProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.LineBreak>
{
    internal LineBreakProperty(Token rule, IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineBreak, rule, values)
    {
    }

    internal LineBreakProperty(LanvoDex.General.Paper.Css.Model.LineBreak value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineBreak, value) { }

    private LineBreakProperty() { ; }

    /// <summary>
    /// Supplies a blank LineBreakProperty through the private constructor for the base class.
    /// </summary>
    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.LineBreak>> CreateInstance()
    {
        return new LineBreakProperty();
    }
  
    /// <summary>
    /// Return default value: Auto
    /// </summary>
    public static LineBreakProperty CreateDefault
    {
        get { return new LineBreakProperty(LanvoDex.General.Paper.Css.Model.LineBreak.Auto); }
    }
}
