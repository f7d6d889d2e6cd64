/*
 * Layout span that always reports its type as Word.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class PageSpanProvider : LayoutSpanBase
{
  public override BasicLayoutSpanType GetSpanType()
  {
    return BasicLayoutSpanType.Word;
  }
}
