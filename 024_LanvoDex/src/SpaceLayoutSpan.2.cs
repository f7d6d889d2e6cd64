using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

/// <summary>
/// Represents a space to be inserted into a layout.
/// </summary>
internal class SpaceLayoutSpan : sprᴖ
{
    public SpaceLayoutSpan() { }

    /// <summary>
    /// 获取当前元素对应的布局的类型。
    /// </summary>
    public override BasicLayoutSpanType SpanType
    {
        get
        {
            return BasicLayoutSpanType.Space;
        }
    }
}
