/*
 * Wraps an image or a hatch brush as a pattern resource of a PDF document, backed by a pixel
 * source that is either a decoded Bitmap or a GDI+ HatchBrush. WriteResource emits the base
 * entries, the source's size and bounds, the sqg output between vus and vut, and then the matrix.
 * RenderImage draws the whole source at the origin and then restores a compression setting it
 * saved first. GetTransform supplies the matrix, which only the image constructor sets.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class BitmapElement : PatternResource
{
    private PixelSourceBase source;
    private Matrix transform;

    internal BitmapElement(PdfDocument document, ImageSource2 image)
        : base(document)
    {
        // The bytes from rtx() are decoded by GDI+ through a MemoryStream, and data that is not a
        // valid image makes the Bitmap constructor throw ArgumentException.
        Bitmap bitmap = new Bitmap(new MemoryStream(image.rtx()));
        this.source = new ImageWrapper(bitmap);
        this.transform = image.ooz().juh();
    }

    internal BitmapElement(PdfDocument document, BrushSource brush)
        : base(document)
    {
        // opx gives the hatch style, and opy and opz give the foreground and background colors
        // after agli. The transform is left unset here, so GetTransform returns null for
        // brush-based elements.
        HatchBrush hatchBrush = new HatchBrush(brush.opx(), brush.opy().agli(), brush.opz().agli());
        this.source = new BrushWrapper(hatchBrush);
    }

    internal override void WriteResource(PdfWriter writer)
    {
        string key = "\u0010";
        // The base entries go first, then five values under the same key: the numbers 1 and 2, a
        // rectangle spanning the source from the origin, and its width and height.
        base.WriteResource(writer);
        writer.vun(key, 1);
        writer.vun(key, 2);
        writer.vun(key, new RectangleF(0f, 0f, (float)this.source.GetWidth(), (float)this.source.GetHeight()));
        writer.vun(key, this.source.GetWidth());
        writer.vun(key, this.source.GetHeight());
        writer.vuq(key);
        // vus and vut bracket the sqg output and must stay paired, and WriteMatrix runs only after
        // the bracket is closed.
        writer.vus();
        this.sqg.aadu(writer);
        writer.vut();
        this.WriteMatrix(writer);
    }

    public override void RenderImage(PdfWriter writer)
    {
        // The current compression setting is read here and handed back through xfr after
        // rendering, so any change made while the source is drawn and written is undone.
        PdfImageCompressionCore compression = this.eob.abry().xfw();
        // The source is drawn once at (0,0) at its own pixel size, so a 40×20 source fills a 40×20
        // area.
        this.sqh.lvg(this.source, PointF.Empty, new SizeF((float)this.source.GetWidth(), (float)this.source.GetHeight()));
        base.eoo(writer);
        this.sqg.aadt(writer);
        this.eob.abry().xfr(compression);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    protected override int GetElementType()
    {
        return 1;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    protected override Matrix GetTransform()
    {
        return this.transform;
    }
}
