/*
 * Exports an image element as a group, choosing a metafile path for EMF or WMF data and a bitmap
 * geometry path for any other format the canvas reports for the image. Export brackets the work
 * with rqu and rqv on the context, so the pushed state is removed even on failure, and it places
 * the chosen content at index 0 of the group. The metafile path builds an ImageData from the
 * state's layout area, rotates it about a pivot and applies a got/gov step. When needed, it then
 * scales the canvas bounds onto that area.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Base;

internal class ImageRenderer : ElementBase
{
    private RenderTarget canvas;

    [global::System.Runtime.CompilerServices.SpecialName]
    public RenderTarget Canvas()
    {
        return this.canvas;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public void Canvas(RenderTarget value)
    {
        this.canvas = value;
    }

    public override ExportResult Export(ExportContext context)
    {
        // rqu takes this element's state, and rqv in the finally block undoes it, so the two stay
        // balanced whether or not the export throws.
        context.xjz().rqu(this.eth());
        ExportResult result;
        try
        {
            ImageReference reference = this.__n19581e27de7ced00ff1ce50b(context);
            reference.__n2c624232cdd221771294dfbb(true);
            ElementGroup2 group = this.etp().adcq(reference);
            ExportResult content = this.CreateContent(reference);
            if (content != null)
            {
                // Index 0 puts the image ahead of whatever adcq already placed in the group. A
                // null result from the bitmap path adds nothing.
                group.emu(0, content);
            }
            this.etq(context.xjz(), group);
            result = group;
        }
        finally
        {
            context.xjz().rqv();
        }
        return result;
    }

    private ExportResult CreateContent(ImageReference reference)
    {
        ImageInfo info = reference.aagf();
        FileFormat format = this.Canvas().abuo().nny(info.joo());
        // Only EMF and WMF take the metafile path. Every other format goes to
        // CreateBitmapGeometry.
        if (format == FileFormat.Emf || format == FileFormat.Wmf)
        {
            return this.CreateMetafileContent(reference);
        }
        return this.CreateBitmapGeometry(reference);
    }

    private ExportResult CreateMetafileContent(ImageReference reference)
    {
        ImageInfo info = reference.aagf();
        byte[] array = this.Canvas().abuo().nnz(info.joo());
        GraphicsState2 state = this.eth();
        RectangleF layoutArea = state.goy();
        // The ImageData takes its position and size from the state's layout rectangle. For
        // example, an area at (10,20) with size 100×50 gives location (10,20) and size 100×50.
        ImageData imageData = new ImageData(layoutArea.Location, layoutArea.Size, array);
        spr4374.gql(imageData, this.Canvas().abuo().nnz(), reference.aagf());
        ExportResult result = this.CreateGroup(imageData, state, layoutArea);

        return result;
    }

    private ExportResult CreateGroup(ImageData image, GraphicsState2 state, RectangleF area)
    {
        ElementGroup2 group = new ElementGroup2();
        group.emw(image);
        // The pivot comes from a rectangle with the area's size but a zero origin, so it is
        // relative to the image rather than to the area's location.
        PointF location = spr2959.igz(new RectangleF(0f, 0f, area.Width, area.Height));
        group.abqz(new spr5418());
        group.__nd4735e3a265e16eee03f5971().jtw((float)state.goo().qds(), location);
        // MatrixOrder.Append makes the got/gov step follow the rotation, and the optional scale
        // below is appended after both, so the order of these calls matters.
        group.__nd4735e3a265e16eee03f5971().jtw((float)state.got(), (float)state.gov(), MatrixOrder.Append);
        RenderTarget target = this.Canvas();
        RectangleF bounds = target.abup(image.nit().Width, image.nit().Height);
        spr5418 scale = spr5418.jtw(bounds, area);
        // A scale mapping the canvas bounds onto the layout area is appended, and a BarGeometry
        // for those bounds is added, only when jtn reports false for that scale.
        if (!scale.jtn())
        {
            group.__nd4735e3a265e16eee03f5971().jtw(scale, MatrixOrder.Append);
            group.abqz(BarGeometry.enh(bounds));
        }

        return group;
    }

    private BarGeometry CreateBitmapGeometry(ImageReference reference)
    {
        ImageInfo info = reference.aagf();
        BarGeometry geometry = this.etp().adcp(reference);
        if (geometry != null)
        {
            // The canvas flag is saved, forced to true for the enf call and restored in finally,
            // so an exception still leaves the canvas as it was.
            bool flag = this.Canvas().abur();
            try
            {
                this.Canvas().abup(true);
                geometry.enf(this.Canvas().__ne629fa6598d732768f7c726b(info));
            }
            finally
            {
                this.Canvas().abup(flag);
            }
            return geometry;
        }

        // This returns null when adcp gives no geometry, and Export then inserts no content.
        return null;
    }
}
