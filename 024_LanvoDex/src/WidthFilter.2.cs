/// <summary>
/// Accepts metrics whose Width is at most the value ᜇ yields from ᜀ(). For example, a limit of 100
/// accepts a width of 100 but not 101.
/// </summary>
internal class WidthFilter : acb
{
    #region 构造器

    public WidthFilter(CssTokenReader first, CssTokenReader second) : base(first, second)
    {
    }
    #endregion

    #region 方法

    /// <summary>
    /// 判断度量的宽度是否不大于限定值
    /// </summary>
    /// <param name="metrics">度量信息</param>
    /// <returns>是否满足宽度条件</returns>
    public override bool Accepts(Metrics metrics)
    {
        return this.ᜀ().ᜇ() >= metrics.ᜆ().Width;
    }
    #endregion
}
