/*
 * Holds a canvas and an object surface, and turns a layout request into a content element by
 * rendering the surface through a job bound to the context's owner. Canvas and Surface create a
 * new object whenever their field is null, so their getters never return null.
 */
using System.Drawing;



#pragma warning disable 1591


internal class PageRenderer
{
    private PdfObjectCollection surface;

    private PageCanvas canvas;

    private bool isVisible;

    public PageCanvas Canvas()
    {
        if (canvas == null)
        {
            canvas = new PageCanvas();
        }

        return canvas;
    }

    public void Canvas(PageCanvas value)
    {
        canvas = value;
    }

    public bool IsVisible()
    {
        return isVisible;
    }

    public void IsVisible(bool value)
    {
        isVisible = value;
    }

    public PdfObjectCollection Surface()
    {
        if (surface == null)
        {
            surface = new PdfObjectCollection();
        }

        return surface;
    }

    public void Surface(PdfObjectCollection value)
    {
        surface = value;
    }

    public ContentElement CreateQuariRiaput(LayoutContext context, RectangleF bounds, LayoutInfo layoutInfo)
    {
        // GetResult is read only after Render has drawn the surface into the given bounds.
        RenderTarget target = new RenderTarget(context.Owner(), layoutInfo);
        RenderJob job = new RenderJob(target);
        job.Render(Surface(), bounds);
        return job.GetResult();
    }
}
