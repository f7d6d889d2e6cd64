/*
 * Stamps the selector given at construction onto each visited property, then hands the property to
 * the base visitor.
 */
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 为访问到的属性设置选择器。
/// </summary>
internal class ScopedRuleVisitor : StyleRuleVisitor, IChartRenderer
{
    private CssSelector selector;

    /// <summary>
    /// 初始化 <see cref="ScopedRuleVisitor"/> 类的实例。
    /// </summary>
    public ScopedRuleVisitor(CssSelector selector)
    {
        this.selector = selector;
    }

    protected override void Visit(StyleProperty item)
    {
        if (item.GetOwner() != null)
        {
            // A property that already has an owner is replaced by its clone, so the selector goes
            // on the clone rather than on the owned instance.
            item = item.Clone();
        }
        item.SetSelector(this.selector);
        base.Visit(item);
    }
}
