/*
 * Holds a link rectangle and bookmark name, and converts the rectangle from pixels to points once,
 * in the constructor, through PdfUnitConvertor.
 */
using System.Drawing;
using LanvoDex.Graphics;


internal class HyperlinkItem {
    private RectangleF bounds;
    private string bookMarkName;

    public HyperlinkItem(RectangleF dest, string bookMark) {
        this.bounds = dest;
        this.bookMarkName = bookMark;
        ConvertPixelsToPoints();
    }

    public RectangleF Bounds {
        get {
            return this.bounds;
        }
        // A rectangle assigned here is stored as given, without the pixel-to-point conversion that
        // the constructor applies.
        set {
            this.bounds = value;
        }
    }

    public string Label {
        get {
            return this.bookMarkName;
        }
    }

    internal void ConvertPixelsToPoints() {
        PdfUnitConvertor convertor = new PdfUnitConvertor();
        this.bounds = convertor.ConvertFromPixels(this.bounds, PdfGraphicsUnit.Point);
    }
}
