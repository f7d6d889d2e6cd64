// Written from its caller (024 PdfToImageConverter.ConvertDirect, the default XPS save): the page the XPS writer takes whole.
namespace LanvoDex
{
    public abstract partial class PdfDocumentBase
    {
        // The page as a finished image (PdfDocumentBase.RenderPageImage RenderPageImage: the page drawn at its render size in pixels), marked
        // 96 dpi so one pixel is one XPS unit (1/96 inch); the XPS writer (062 sprᵿ) in prebuilt-pages mode puts it on a
        // fixed page of that size.
        internal System.Drawing.Image ᜂ(int index)
        {
            System.Drawing.Bitmap page = (System.Drawing.Bitmap)RenderPageImage(index);
            page.SetResolution(96f, 96f);
            return page;
        }
    }
}
