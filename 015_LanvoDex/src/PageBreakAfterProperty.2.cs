/*
 * The CSS page-break-after property, holding a PageBreak value built from parsed tokens or given
 * directly; CreateInstance returns a blank instance through the private constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class PageBreakAfterProperty : CssEnumProperty<PageBreak>
{
    internal PageBreakAfterProperty(TokenReader token, IList<TokenReader> arguments)
        : base(PropertyType.PageBreakAfter, token, arguments)
    {
    }

    internal PageBreakAfterProperty(PageBreak value)
        : base(PropertyType.PageBreakAfter, value)
    {
    }

    private PageBreakAfterProperty()
    {
    }

    protected override ValueProperty<CssValue3<PageBreak>> CreateInstance()
    {
        return new PageBreakAfterProperty();
    }

    /// <summary>
    /// Gives a property fixed to PageBreak.Auto.
    /// </summary>
    public static PageBreakAfterProperty CreateAuto()
    {
        return new PageBreakAfterProperty(PageBreak.Auto);
    }
}
