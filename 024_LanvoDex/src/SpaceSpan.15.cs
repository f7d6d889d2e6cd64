/*
 * A span whose type is always reported as Space and that adds nothing else.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpan : SpanBase
{
    public SpaceSpan()
    {
    }

    public override BasicLayoutSpanType GetSpanType()
    {
      return BasicLayoutSpanType.Space;
    }
}
