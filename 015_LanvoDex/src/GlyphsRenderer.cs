/*
 * Sets up the state for drawing a fixed page onto a PDF page. The constructor binds the target
 * page, its canvas, the export context and a unit converter, and starts an empty ICC color-space
 * map. The accessors expose the stored canvas and the static private font collection.
 */
using LanvoDex;
using LanvoDex.Exporting.XPS;
using LanvoDex.ColorSpace;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;

using System;
using System.Collections.Generic;
using System.Windows;
using System.Drawing.Text;

internal partial class GlyphsRenderer : IDisposable
{
    private PdfCanvas canvas;
    private PdfPageBase page;
    private LanvoDex.Exporting.XPS.Schema.FixedPage fixedPage;
    private PdfUnitConvertor unitConverter;
    private ExportContext Resources;
    private bool isFinished;
    private PatternResource LastTransform;
    private LanvoDex.Exporting.XPS.Schema.Canvas CurrentCanvas;
    private Dictionary<IccProfileKey, PdfICCColorSpace> colorSpaces;
    private int counter = 0;
    private char[] TransformSeparators = new char[1] { ',' };
    private bool keepBitmapAlpha = false;
    /// <summary>
    /// Only page is checked for null; context and fixedPage are stored as given.
    /// </summary>
    public GlyphsRenderer(PdfPageBase page, ExportContext context, LanvoDex.Exporting.XPS.Schema.FixedPage fixedPage,bool keepBitmapAlpha)
    {
        if (page == null)
            throw new ArgumentNullException("page");
        this.fixedPage = fixedPage;
        this.page = page;
        // The canvas is read once here, so GetPageCanvas returns this captured reference rather
        // than reading page.Canvas again.
        this.canvas = page.Canvas;
        this.unitConverter = new PdfUnitConvertor();
        this.Resources = context;
        this.colorSpaces = new Dictionary<IccProfileKey, PdfICCColorSpace>();
        this.keepBitmapAlpha = keepBitmapAlpha;
    }
    internal PdfCanvas GetPageCanvas()
    { return this.canvas; }
    internal PrivateFontCollection GetPrivateFonts()
    {
        // This is a static collection on PdfDocumentBase, so every renderer gets the same
        // instance.
        return PdfDocumentBase.PrivateFonts;
    }

}
