using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Parsing of 'page-break-after' values.
/// </summary>
internal class PageBreakAfterProperty : PropertyBase<PageBreak>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PageBreakAfterProperty"/> class.
    /// </summary>
    /// <param name="current">The current token.</param>
    /// <param name="values">The values.</param>
    internal PageBreakAfterProperty(CssToken current, IList<CssToken> values)
      : base(PropertyType.PageBreakAfter, current, values)
    {
    }

    /// <summary>
    /// Builds the property directly from a known value without parsing tokens.
    /// </summary>
    internal PageBreakAfterProperty(PageBreak value)
      : base(PropertyType.PageBreakAfter, value)
    {
    }

    private PageBreakAfterProperty()
    {
    }

    /// <summary>
    /// Returns a blank instance of this type for the base class to fill in.
    /// </summary>
    protected override PropertyBase2<EnumValue<PageBreak>> CreateEmpty()
    {
        return (PropertyBase2<EnumValue<PageBreak>>)new PageBreakAfterProperty();
    }

    /// <summary>
    /// Gets the initial value.
    /// </summary>
    /// <returns>
    /// 'page-break-after' will be 'Auto' by default.
    /// </returns>
    public static PageBreakAfterProperty Initial
    {
        get
        {
            return new PageBreakAfterProperty(PageBreak.Auto);
        }
    }
}
