/*
 * Holds a PagePolicy CSS property whose parsing is left to the CssProperty base; this type only
 * fixes its PropertyType, gives CreateInstance a blank instance and offers a Start-valued factory.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;


internal class PagePolicyProperty : CssProperty<PagePolicy>
{

    internal PagePolicyProperty(CssToken newValue, IList<CssToken> untreatedCssValues) : base(PropertyType.PagePolicy, newValue, untreatedCssValues)
    {
    }

    internal PagePolicyProperty(PagePolicy pagePolicy) : base(PropertyType.PagePolicy, pagePolicy)
    {
    }

    protected override PropertyBase<CssPropertyValue<PagePolicy>> CreateInstance()
    {
        return new PagePolicyProperty();
    }

    private PagePolicyProperty()
    {
    }

    public static PagePolicyProperty CreateStartPolicy()
    {
        return new PagePolicyProperty(PagePolicy.Start);
    }
}
