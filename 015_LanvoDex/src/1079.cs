/*
 * Models the page-break-after property as an enum property over PageBreak, constructed from parsed
 * tokens or a direct value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PageBreakAfterProperty : EnumProperty<PageBreak> {
    internal PageBreakAfterProperty(TokenReader A_0, IList<TokenReader> A_1) : base(PropertyType.PageBreakAfter, A_0, A_1) {
    }

    internal PageBreakAfterProperty(PageBreak A_0) : base(PropertyType.PageBreakAfter, A_0) {
    }

    private PageBreakAfterProperty()
    {
    }

    /// <summary>
    /// Overrides the base factory so it yields this concrete type, built through the private empty
    /// constructor.
    /// </summary>
    protected override TypedStyleProperty<EnumPropertyValue<PageBreak>> CreateInstance() {
        return new PageBreakAfterProperty();
    }
    public static PageBreakAfterProperty CreateAuto() {
        return new PageBreakAfterProperty(PageBreak.Auto);
    }
}
