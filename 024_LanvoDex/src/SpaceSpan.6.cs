/*
 * Marks a basic layout span as a space by reporting the Space span type.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpan : BasicLayoutSpan
{
  [SpecialName]
  public override BasicLayoutSpanType SpanType() =>
    BasicLayoutSpanType.Space;
}
