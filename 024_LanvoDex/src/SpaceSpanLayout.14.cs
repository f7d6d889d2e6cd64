using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

/// <summary>
/// Represents a space span.
/// </summary>
internal class SpaceSpanLayout : LayoutSpanBase
{
  public override BasicLayoutSpanType SpanType => BasicLayoutSpanType.Space;
}
