/*
 * Supplies a span type whose CreateSpan returns a new DefaultLayoutSpan on every call.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
internal class DefaultLayoutSpan : LayoutSpanBase
{
    public override LayoutSpan CreateSpan()
    {
        return new DefaultLayoutSpan();
    }
}
