/*
 * Draws one XPS fixed page by walking its top-level items and passing each Canvas, Glyphs or Path
 * to the XpsRenderTarget given at construction. Render runs the item pass through a cached
 * delegate. Dispose clears every reference, so the instance cannot render again afterwards.
 */
using System;
using LanvoDex.Exporting.XPS.Schema;

internal class XpsPageRenderer : IDisposable
{
    private FixedPage page;
    private XpsRenderTarget renderer;
    private RenderAction renderAction;
    private LanvoDex.Graphics.PdfUnitConvertor unitConvertor;

    internal XpsRenderTarget get_Renderer()
    {
        return this.renderer;
    }

    public XpsPageRenderer(FixedPage page, XpsRenderTarget renderer)
    {
        this.page = page;
        this.renderer = renderer;
        this.unitConvertor = new LanvoDex.Graphics.PdfUnitConvertor();
    }

    /// <summary>
    /// The delegate is created on the first call and reused, so repeated Render calls redraw the
    /// page without allocating a new one.
    /// </summary>
    public void Render()
    {
        if (this.renderAction == null)
        {
            this.renderAction = new RenderAction(this.RenderItems);
        }
        this.renderAction();
    }

    private void RenderCanvas(Canvas canvas)
    {
        this.get_Renderer().zab(canvas);
    }

    private void RenderGlyphs(Glyphs glyphs)
    {
        this.get_Renderer().yzy(glyphs);
    }

    private void RenderPath(Path path)
    {
        this.get_Renderer().zab(path);
    }

    /// <summary>
    /// Items are drawn in list order. A null list draws nothing, and items of any other type are
    /// skipped silently.
    /// </summary>
    internal void RenderItems()
    {
        if (this.page.Items != null)
        {
            foreach (object obj2 in this.page.Items)
            {
                if (obj2 is Canvas)
                {
                    this.RenderCanvas((Canvas) obj2);
                    continue;
                }
                if (obj2 is Glyphs)
                {
                    this.RenderGlyphs((Glyphs) obj2);
                    continue;
                }
                if (obj2 is Path)
                {
                    this.RenderPath((Path) obj2);
                }
            }
        }
    }

    /// <summary>
    /// The double is narrowed to float before conversion, so very large or very precise pixel
    /// values lose precision.
    /// </summary>
    private float ConvertPixelsToPoints(double pixels)
    {
        return this.unitConvertor.ConvertFromPixels((float) pixels, LanvoDex.Graphics.PdfGraphicsUnit.Point);
    }

    public void Dispose()
    {
        this.page = null;
        this.renderer = null;
        this.unitConvertor = null;
        this.renderAction = null;
    }

    private delegate void RenderAction();
}
