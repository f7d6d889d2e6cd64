/*
 * Renders a layout either from buffered image bytes or through the base path: when the options
 * allow it, a separate renderer built from the ImageBuffer bytes does the work, and the protected
 * override draws through a PdfRenderer.
 */
using System.Drawing;

internal class FilteredRenderer : LayoutFactoryBase
{
    public FilteredRenderer(DocumentContext context, RenderOptions options)
        : base(context, options)
    {
    }

    public override LayoutResult RenderImage(System.Drawing.SizeF size, LayoutOptions options)
    {
        byte[] data;

        if (options.ajxz())
        {
            ImageBuffer buffer = new ImageBuffer(krs());
            data = buffer.krn();
            // A null buffer result means there is nothing to hand off, so rendering falls back to
            // the base path below.
            if (data != null)
            {
                LayoutFactoryBase renderer = LayoutFactoryBase.krt(data, krq);
                return renderer.krs(size, options);
            }
        }

        return base.krs(size, options);
    }

    protected override LayoutResult __n5feceb66ffc86f38d952786c(System.Drawing.SizeF size, LayoutOptions options)
    {
        PdfRenderer renderer = new PdfRenderer(krs(), krq);
        return renderer.kpy(size, options.ajya());
    }
}
