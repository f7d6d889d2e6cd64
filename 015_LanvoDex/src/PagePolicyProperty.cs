/*
 * Holds the page-policy CSS property as a PagePolicy value, built from tokens via the base class
 * or from a value given directly; the default is Start.
 */
using System.Collections.Generic;

internal class PagePolicyProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.PagePolicy>
{
    internal PagePolicyProperty(Token rule, IList<Token> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.PagePolicy, rule, values)
    {
    }

    internal PagePolicyProperty(LanvoDex.General.Paper.Css.Model.PagePolicy value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.PagePolicy, value) { }

    private PagePolicyProperty() { ; }

    /// <summary>
    /// Hands the base class a blank instance of this type through the private constructor.
    /// </summary>
    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.PagePolicy>> CreateInstance()
    {
        return new PagePolicyProperty();
    }
    
    /// <summary>
    /// Return default value: Start
    /// </summary>
    public static PagePolicyProperty CreateDefault
    {
        get { return new PagePolicyProperty(LanvoDex.General.Paper.Css.Model.PagePolicy.Start); }
    }
}
