using System;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;

internal class FixedPageConverter : IDisposable
{
    private delegate void ConvertHandler();

    FixedPage fixedPage;
    PageCanvasRenderer pageCanvas;
    ConvertHandler convertHandler;
    PdfUnitConvertor unitConvertor;

    internal PageCanvasRenderer PageCanvas
    {
        get
        {
            return pageCanvas;
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FixedPageConverter"/> class.
    /// </summary>
    /// <param name="fixedPage">The fixed page.</param>
    /// <param name="pageCanvas">The page canvas.</param>
    public FixedPageConverter(FixedPage fixedPage, PageCanvasRenderer pageCanvas)
    {
        this.fixedPage = fixedPage;
        this.pageCanvas = pageCanvas;
        unitConvertor = new PdfUnitConvertor();
    }

    /// <summary>
    /// Convert the Fixed Page to PDF page.
    /// </summary>
    public void Convert()
    {
        // The handler is created on the first call and reused afterwards, so repeated calls redraw
        // the same items again.
        if (convertHandler == null)
        {
            convertHandler = new ConvertHandler(ConvertItems);
        }
        convertHandler();
    }

    /// <summary>
    /// Convert the canvas.
    /// </summary>
    /// <param name="canvas">The canvas.</param>
    void ConvertCanvas(Canvas canvas)
    {
        PageCanvas.DrawCanvas(canvas);
    }

    /// <summary>
    /// Convert the glyphs.
    /// </summary>
    /// <param name="glyphs">The glyphs.</param>
    void ConvertGlyphs(Glyphs glyphs)
    {
        PageCanvas.DrawGlyphs(glyphs);
    }

    /// <summary>
    /// Convert the vector path.
    /// </summary>
    /// <param name="path">The path.</param>
    void ConvertPath(Path path)
    {
        PageCanvas.DrawPath(path);
    }

    /// <summary>
    /// Convert the FixedPage.
    /// </summary>
    internal void ConvertItems()
    {
        // A page with no Items produces no drawing calls and is not an error.
        if (fixedPage.Items != null)
        {
            var items = fixedPage.Items;
            // Items are drawn in list order, so later items paint over earlier ones; reordering
            // this loop changes the page's stacking.
            foreach (var item in items)
            {
                // The type checks are independent rather than else-if; an item matching none of
                // Canvas, Glyphs or Path is skipped without error.
                if (item is Canvas)
                {
                    ConvertCanvas((Canvas)item);
                }

                if (item is Glyphs)
                {
                    ConvertGlyphs((Glyphs)item);
                }

                if (item is Path)
                {
                    ConvertPath((Path)item);
                }
            }
        }
    }

    /// <summary>
    /// Convert the pixels to points.
    /// </summary>
    /// <param name="pixels">The pixels.</param>
    /// <returns></returns>
    private float PixelsToPoints(double pixels)
    {
        // The double is narrowed to float before conversion, so very large or very precise pixel
        // values lose precision.
        return unitConvertor.ConvertFromPixels((float)pixels, PdfGraphicsUnit.Point);
    }

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
        // After Dispose, Convert and PageCanvas cannot be used; the fields are only cleared, and
        // nothing the converter referenced is disposed.
        this.fixedPage = null;
        this.pageCanvas = null;
        this.unitConvertor = null;
        this.convertHandler = null;
    }
}
