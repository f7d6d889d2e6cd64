/// <summary>
/// 右侧宽度匹配条件
/// </summary>
internal class RightWidthMatcher : ConditionBase, IFilter
{
    /// <summary>
    /// 构造函数
    /// </summary>
    public RightWidthMatcher(Operand first, Operand second)
        : base(first, second)
    {
    }
    /// <summary>
    /// 判断是否匹配
    /// </summary>
    public override bool Matches(LayoutElement element)
    {
        // Exact equality with the right bounds width, with no tolerance; the second operand is not
        // read.
        return GetFirst().GetValue() == element.GetRightBounds().Width;
    }
}
