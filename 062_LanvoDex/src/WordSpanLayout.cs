/*
 * Span layout whose SpanType is always BasicLayoutSpanType.Word.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class WordSpanLayout : sprṔ
{
  public override BasicLayoutSpanType SpanType
  {
    get
    {
      return BasicLayoutSpanType.Word;
    }
  }
}
