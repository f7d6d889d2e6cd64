/*
 * Identifies a layout span as a space through its span type.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpan : SpanBase
{
  public override BasicLayoutSpanType SpanType() => BasicLayoutSpanType.Space;
}
