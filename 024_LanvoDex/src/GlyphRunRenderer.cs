/*
 * Holds the drawing state used to render one fixed page onto a PDF page: the target page and its
 * canvas, a unit convertor, the document reader, the fixed page, and a per-renderer cache of ICC
 * color spaces. The constructor must run first and requires a non-null page. CurrentCanvas returns
 * the canvas captured there, and DocumentFonts exposes a font collection shared by every renderer.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using Spire.License;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.ColorSpace;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;

internal partial class GlyphRunRenderer : IDisposable
{
    // Fields
    private XpsDocumentReader context;
    private bool isExporting;
    private char[] separators = new char[] { ',' };
    private PdfPageBase page;
    private PdfCanvas canvas;
    private PdfUnitConvertor unitConvertor;
    private FixedPage fixedPage;
    /// <summary>
    /// Starts empty for each renderer, so cached ICC color spaces are not shared between renderers.
    /// </summary>
    private Dictionary<ColorSpaceKey, PdfICCColorSpace> colorSpaces;
    private bool useOriginalSize;
    private int pageCounter;
    private TransformMatrix conversionScope;
    private LanvoDex.Exporting.XPS.Schema.Canvas currentCanvas;

    // Methods
    public GlyphRunRenderer(PdfPageBase A_0, XpsDocumentReader A_1, FixedPage A_2, bool A_3)
    {
        // Only the page is checked; A_1 and A_2 may be null and are stored as given.
        if (A_0 == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("Œvææ¨fææ¡··¥±bÁÉÁÌÐÇÊÄÊȬãÎÈËÃÐÔÂÔÈÍ´ÖÏ»e““œhsf­¬", 0));
        }
        this.fixedPage = A_2;
        this.page = A_0;
        // The canvas is read once here; CurrentCanvas returns this stored reference rather than
        // asking the page again.
        this.canvas = A_0.Canvas;
        this.unitConvertor = new PdfUnitConvertor();
        this.context = A_1;
        this.colorSpaces = new Dictionary<ColorSpaceKey, PdfICCColorSpace>();
        this.useOriginalSize = A_3;
    }

    internal PdfCanvas CurrentCanvas()
    {
        return this.canvas;
    }

    internal PrivateFontCollection DocumentFonts()
    {
        // This is a static collection on PdfDocumentBase, so every renderer sees the same fonts.
        return PdfDocumentBase.PrivateFonts;
    }
}
