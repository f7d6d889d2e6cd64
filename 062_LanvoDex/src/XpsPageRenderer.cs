/*
 * Draws the items of one XPS FixedPage onto an XpsDrawingContext. RenderPage creates a delegate to
 * RenderItems on first use and calls it. RenderItems visits the page's items in array order and
 * sends each Canvas, Glyphs or Path to the matching drawing call. Items of any other type are
 * skipped.
 */
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;
using System;

internal class XpsPageRenderer : IDisposable
{
    private FixedPage fixedPage;
    private XpsDrawingContext renderContext;
    private RenderCallback renderCallback;
    private PdfUnitConvertor unitConvertor;

    internal XpsDrawingContext RenderContext()
    {
        return this.renderContext;
    }

    public XpsPageRenderer(FixedPage fixedPage, XpsDrawingContext xpsPage)
    {
        this.fixedPage = fixedPage;
        this.renderContext = xpsPage;
        this.unitConvertor = new PdfUnitConvertor();
    }

    /// <summary>
    /// The callback is created only once, so later calls reuse the same delegate.
    /// </summary>
    public void RenderPage()
    {
        if (this.renderCallback == null)
        {
            this.renderCallback = new RenderCallback(this.RenderItems);
        }
        this.renderCallback();
    }

    private void DrawCanvas(Canvas canvas)
    {
        // The canvas is drawn between Save and Restore, so any state it changes does not carry
        // over to the items after it.
        PdfGraphicsState state = this.RenderContext().Canvas.Save();
        this.RenderContext().DrawCanvas(canvas);
        this.RenderContext().Canvas.Restore(state);
    }

    private void DrawGlyphs(Glyphs glyphs)
    {
        this.RenderContext().DrawGlyphs(glyphs);
    }

    private void DrawPath(LanvoDex.Exporting.XPS.Schema.Path path)
    {
        this.RenderContext().DrawPath3(path);
    }

    internal void RenderItems()
    {
        // A page with no items draws nothing.
        if (this.fixedPage.Items == null)
        {
            return;
        }
        object[] osprGk = this.fixedPage.Items;
        for (int num2 = 0; num2 < osprGk.Length; num2++)
        {
            object o = osprGk[num2];
            if (o is Canvas)
            {
                this.DrawCanvas((Canvas) o);
            }
            else if (o is Glyphs)
            {
                this.DrawGlyphs((Glyphs) o);
            }
            else if (o is LanvoDex.Exporting.XPS.Schema.Path)
            {
                this.DrawPath((LanvoDex.Exporting.XPS.Schema.Path) o);
            }
        }
    }

    private float PixelToPdfPoint(double pixel)
    {
        return this.unitConvertor.ConvertFromPixels((float) pixel, PdfGraphicsUnit.Point);
    }

    public void Dispose()
    {
        // Only the references are dropped. A later RenderPage call would fail once RenderItems
        // reads the null page.
        this.fixedPage = null;
        this.renderContext = null;
        this.unitConvertor = null;
        this.renderCallback = null;
    }

    private delegate void RenderCallback();
}
