/*
 * Marks a layout span as whitespace by reporting the Space type, with no state of its own.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpan : BasicLayoutSpan {
    public override BasicLayoutSpanType SpanType { get { return BasicLayoutSpanType.Space; } }

    public SpaceSpan() : base() { }
}
