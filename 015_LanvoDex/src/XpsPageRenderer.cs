/*
 * Holds the state for drawing one fixed page onto a PDF page: the constructor stores the target
 * page, its canvas, a resource store and the fixed page, and creates a unit converter and an empty
 * ICC colour space cache. Two accessors hand out the canvas and the shared private fonts.
 */
using LanvoDex;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing.Text;

internal partial class XpsPageRenderer : IDisposable
{
    private PdfCanvas canvas;

    private PdfPageBase page;

    private FixedPage fixedPage;

    private PdfUnitConvertor unitConvertor;

    private IResourceStore converter;

    private bool isDisposed = false;

    private PageContext currentTransform;

    private Canvas currentCanvas;

    /// <summary>
    /// Each renderer builds its own empty dictionary, so cached colour spaces are not shared
    /// between renderers.
    /// </summary>
    private Dictionary<ColorSpaceKey, LanvoDex.ColorSpace.PdfICCColorSpace> colorSpaceCache;

    private int pageIndex = 0;

    private bool cacheBitmaps = false;

    private char[] separators = new char[1]{','};

    public XpsPageRenderer(PdfPageBase page, IResourceStore converter, FixedPage fixedPage, bool cacheBitmaps)
    {
        // This check must run before page.Canvas is read; fixedPage and converter are stored
        // without any check.
        if (page == null)
        {
            throw new ArgumentNullException(nameof(page));
        }
        this.fixedPage = fixedPage;
        this.page = page;
        canvas = page.Canvas;
        unitConvertor = new PdfUnitConvertor();
        this.converter = converter;
        colorSpaceCache = new Dictionary<ColorSpaceKey, LanvoDex.ColorSpace.PdfICCColorSpace>();
        this.cacheBitmaps = cacheBitmaps;
    }

    internal PdfCanvas GetCanvas()
    {
        return canvas;
    }

    internal PrivateFontCollection GetPrivateFonts()
    {
        // Returns the static collection held by PdfDocumentBase, which is the same for every
        // renderer.
        return PdfDocumentBase.PrivateFonts;
    }
}
