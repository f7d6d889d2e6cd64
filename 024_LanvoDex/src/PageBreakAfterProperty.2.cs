/*
 * Holds the page-break-after CSS property as a PageBreak enum value, either parsed from tokens by
 * EnumProperty or given directly. CreateEmptyInstance uses the private constructor to give the
 * base class a blank copy.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PageBreakAfterProperty : EnumProperty<PageBreak>
{
    #region · Constructor ·

    internal PageBreakAfterProperty(ComponentValue2 token, IList<ComponentValue2> tokenList)
        : base(PropertyType.PageBreakAfter, token, tokenList)
    {
    }

    internal PageBreakAfterProperty(PageBreak pageBreakAfter)
        : base(PropertyType.PageBreakAfter, pageBreakAfter)
    {
    }

    private PageBreakAfterProperty()
    {
    }

    #endregion

    #region · Override Parser Rule ·

    protected override CssProperty<CssValue2<PageBreak>> CreateEmptyInstance()
    {
        return new PageBreakAfterProperty();
    }

    #endregion

    #region · Static · Empty ·

    /// <summary>
    /// The initial value is PageBreak.Auto, and each read builds a new instance.
    /// </summary>
    public static PageBreakAfterProperty InitialPageBreakAfter
    {
        get { return new PageBreakAfterProperty(PageBreak.Auto); }
    }

    #endregion
}
