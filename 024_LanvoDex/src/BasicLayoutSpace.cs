/*
 * Defines a layout span with no content or state of its own, which identifies itself as a space
 * only through its span kind.
 */
using LanvoDex.General.Paper.UniPdf.Graphics;
using LanvoDex.Graphics;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.UniPdf;
using LanvoDex.General.Paper.UniPdf.Text.State;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class BasicLayoutSpace : BasicLayoutSpan
{
    /// <summary>
    /// This fixed kind is the only behaviour this class adds to its base span.
    /// </summary>
    public override BasicLayoutSpanType SpanKind 
    {
        get { return BasicLayoutSpanType.Space; }
    }

    public BasicLayoutSpace()
    {
    }
}
