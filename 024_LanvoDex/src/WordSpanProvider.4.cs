/// <summary>
/// Span layout whose only override reports the Word span type, adding no other behaviour.
/// </summary>
internal class WordSpanProvider : SpanLayoutBase
{
    /// <summary>
    /// 获取类型。
    /// </summary>
    /// <returns>类型。</returns>
    public override LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType SpanType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.BasicLayoutSpanType.Word;
    }
}
