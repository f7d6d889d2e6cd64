/*
 * Holds page-break-after as a CssStructValue over the PageBreak enum, built from tokens or from a
 * value. DefaultPageBreakAfter returns a new Auto instance on each read.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PageBreakAfterProperty : CssStructValue<PageBreak>
{
    internal PageBreakAfterProperty(Token reader, IList<Token> tokens)
        : base (PropertyType.PageBreakAfter, reader, tokens)
    {
    }

    internal PageBreakAfterProperty(PageBreak value)
        : base (PropertyType.PageBreakAfter, value)
    {
    }

    PageBreakAfterProperty()
    {
    }

    protected override CssPropertyValue<StructValue<PageBreak>> CreateInstance()
    {
        return new PageBreakAfterProperty();
    }

    public static PageBreakAfterProperty DefaultPageBreakAfter
    {
        get
        {
            return new PageBreakAfterProperty(PageBreak.Auto);
        }
    }
}
