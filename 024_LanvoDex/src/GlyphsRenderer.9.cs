/*
 * Sets up the state for drawing one fixed page onto a PDF page. The constructor takes the target
 * page's canvas, a new unit converter, the given settings and an empty color space cache, and
 * keeps the direct-mode flag; the accessors expose that canvas and the shared private font
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Text;
using LanvoDex;
using LanvoDex.ColorSpace;
using LanvoDex.Graphics;
using LanvoDex.Exporting.XPS.Schema;

internal partial class GlyphsRenderer : IDisposable
{
    private PdfCanvas canvas;
    private PdfPageBase page;
    private FixedPage fixedPage;
    private PdfUnitConvertor unitConvertor;
    private ConversionSettings resourceStore;
    private bool isReady;
    private GraphicsMatrix currentTransform;
    private Canvas currentCanvas;
    private Dictionary<ColorSpaceKey, PdfICCColorSpace> colorSpaceCache;
    private int pageIndex;
    private bool isDirectMode;
    private char[] separators = new char[] { ',' };

    public GlyphsRenderer(PdfPageBase page, ConversionSettings settings, FixedPage fixedPage, bool isDirectMode)
    {
        // Only the page is checked; it must be non-null before its Canvas is read, while settings
        // and fixedPage may be null.
        if (page == null)
        {
            throw new ArgumentNullException("旱");
        }
        this.fixedPage = fixedPage;
        this.page = page;
        this.canvas = page.Canvas;
        this.unitConvertor = new PdfUnitConvertor();
        this.resourceStore = settings;
        this.colorSpaceCache = new Dictionary<ColorSpaceKey, PdfICCColorSpace>();
        this.isDirectMode = isDirectMode;
    }

    internal PdfCanvas GetCanvas()
    {
        return this.canvas;
    }

    internal PrivateFontCollection GetPrivateFonts()
    {
        // This is a static collection, so every renderer returns the same instance rather than one
        // of its own.
        return PdfDocumentBase.PrivateFonts;
    }
}
