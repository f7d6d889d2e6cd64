/*
 * Holds the page-break-before CSS property as a PageBreak value, built from declaration tokens
 * handed to the base class or from a value given directly; Auto is the default.
 */
using System.Collections.Generic;

/// <summary>
/// Describes the page-breaking behavior before a block element.
/// </summary>
internal class PageBreakBeforeProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.PageBreak>
{
    internal PageBreakBeforeProperty(Token rule, IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.PageBreakBefore, rule, values)
    {
    }

    internal PageBreakBeforeProperty(LanvoDex.General.Paper.Css.Model.PageBreak value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.PageBreakBefore, value) { }

    private PageBreakBeforeProperty() { ; }

    /// <summary>
    /// Returns a blank PageBreakBeforeProperty made by the private constructor, so copies keep this
    /// concrete type.
    /// </summary>
    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.PageBreak>> CreateInstance()
    {
        return new PageBreakBeforeProperty();
    }
    
    /// <summary>
    /// Return default value: Auto
    /// </summary>
    public static PageBreakBeforeProperty CreateDefault
    {
        get { return new PageBreakBeforeProperty(LanvoDex.General.Paper.Css.Model.PageBreak.Auto); }
    }
}
