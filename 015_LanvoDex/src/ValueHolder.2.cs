/*
 * Lets any CSS value stand where a color value is expected. Resolve delegates to the wrapped
 * value's ResolveColor with a null second argument and returns Color2.Empty2 when nothing is
 * wrapped. SetValue and the Value property write the same field.
 */
using System;

/// <summary>
/// 包装另一个值的颜色值
/// </summary>
class ValueHolder : CssColorValue, IAbilityVisitor
{
    private CssValue innerValue;

    /// <summary>
    /// 被包装的值
    /// </summary>
    public CssValue Value
    {
        get { return innerValue; }
        set { innerValue = value; }
    }

    /// <summary>
    /// 计算颜色，没有值时返回空颜色
    /// </summary>
    /// <returns></returns>
    protected override Color2 Resolve(ChartSourceSettings settings)
    {
        if(this.Value!=null)
            return this.Value.ResolveColor(settings, null);
        return Color2.Empty2;
    }

    /// <summary>
    /// 复制对象
    /// </summary>
    /// <returns></returns>
    public override CssValue Clone()
    {
        ValueHolder clone = new ValueHolder();
        // The wrapped value is cloned through its own Clone, and a null wrapped value stays null
        // in the copy.
        if (this.Value != null)
            clone.Value = this.Value.Clone();
        base.CopyTo(clone);
        return clone;
    }

    /// <summary>
    /// 设置被包装的值
    /// </summary>
    /// <param name="value"></param>
    public override void SetValue(CssValue value)
    {
        Value = value;
    }
}
