/*
 * Layout span whose only behavior is reporting its type as Space.
 */
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

#nullable disable
internal class SpaceSpan : sprᴑ
{
  public override BasicLayoutSpanType SpanType => BasicLayoutSpanType.Space;
}
