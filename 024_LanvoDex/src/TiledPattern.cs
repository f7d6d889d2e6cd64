/*
 * Turns a brush into a tiled pattern whose tile is a bitmap fill, decoded from image bytes or
 * drawn from a hatch. WriteContent writes the base entries first, then the tile size, a nested
 * block from state, and last the matrix. WriteObject paints the fill through painter and then
 * writes the base data and state. It restores the image compression setting afterwards.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class TiledPattern : PatternResource
{
    private BitmapSourceBase fill;
    private Matrix patternMatrix;

    internal TiledPattern(ActionOwner loader, spr3164 tilingBrush):
        base(loader)
    {
        Bitmap image = new Bitmap(new MemoryStream(tilingBrush.puq()));
        fill = new spr4412(image);
        // Only this constructor sets patternMatrix, so hatch patterns reach the scale-only
        // fallback in WriteTransform.
        patternMatrix = tilingBrush.puj().ahca();
    }

    internal TiledPattern(ActionOwner loader, spr1492 hatchBrush):
        base(loader)
    {
        // Hatch style plus two colors, each converted with ycj.
        HatchBrush hatch = new HatchBrush(hatchBrush.adtf(), hatchBrush.adtg().ycj(), hatchBrush.adth().ycj());
        fill = new spr1805(hatch);
    }

    internal override void WriteContent(ActionWriter writer)
    {
        int key = 7;
        base.WriteContent(writer);
        writer.aaes(PdfNamedAction.b("", key), 1);
        writer.aaes(PdfNamedAction.b("", key), 2);
        // The box spans the whole tile from the origin, e.g. a 16×8 fill gives (0, 0, 16, 8).
        writer.aaes(PdfNamedAction.b("", key), new RectangleF(0f, 0f, (float)fill.GetWidth(), (float)fill.GetHeight()));
        writer.aaes(PdfNamedAction.b("", key), fill.GetWidth());
        writer.aaes(PdfNamedAction.b("", key), fill.GetHeight());
        writer.aaev(PdfNamedAction.b("", key));
        writer.aaex();
        // State is written between aaex and aaey, so its entries form a nested block.
        state.naz(writer);
        writer.aaey();
        WriteTransform(writer);
    }

    public override void WriteObject(ActionWriter writer)
    {
        // The current compression is saved and put back at the end, so the setting is the same
        // after the write as before it.
        PdfImageCompressionCore compression = mzx.anwo().ajxf();
        // The fill is drawn once at the origin at its natural size, filling exactly the box given
        // in WriteContent.
        painter.ncc(fill, PointF.Empty, new SizeF((float)fill.GetWidth(), (float)fill.GetHeight()));
        base.naj(writer);
        state.nay(writer);
        mzx.anwo().ajxa(compression);
    }

    protected override int PatternType
    {
        get { return 1; }
    }

    protected override Matrix Transform
    {
        get { return patternMatrix; }
    }
}
