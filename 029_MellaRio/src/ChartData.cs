/*
 * Holds the state of one chart and its nested pages: a main drawing layout, an outline layout,
 * five axis-scale sections, a header, a grid, a printer, picture series, and page, zoom, margin
 * and offset settings. Initialize builds every sub-object with a reference back to this instance,
 * and both constructors run it before anything else. RenderPages and ExportPages choose one of two
 * rendering paths from the element kind. ExportPages then attaches the render settings to the host
 * canvas and draws each nested page onto it as an EMF image, so SetHost must be called before
 * exporting. Dispose releases the owned sub-objects and the nested pages.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

/// <summary>
/// Passes itself as both leading constructor arguments to CellLayout, ResultSet and LayoutNode, so
/// those parts call back into this instance.
/// </summary>
internal class ChartData : CellSink2
{
    /// <summary>
    /// Canvas that ExportPages and BuildPages draw onto; it stays null until SetHost assigns it.
    /// </summary>
    private Canvas host;
    /// <summary>
    /// Exposed both directly and through GetIsLocked and SetIsLocked, which read and write this
    /// same field.
    /// </summary>
    internal bool IsLocked;
    private AxisScale2 topSection;
    private AxisScale2 leftSection;
    private AxisScale2 rightSection;
    private AxisScale2 bottomSection;
    private LayoutNode cellStyles;
    private TokenKind5 elementKind;
    private SeriesCollection pictures;
    private CellLayout drawing;
    private CellLayout outline;
    private TextPainter textPainter;
    private bool isAutoScale;
    private bool showGrid;
    private bool showHeaders;
    private ResultSet printer;
    private spr2057 primaryColors;
    private spr2057 secondaryColors;
    private bool isVisible;
    private string title;
    private ElementCollection pageList;
    private AxisScale2 footer;
    private int pageWidth;
    private int spacing;
    private int zoom;
    private int margin;
    private int rotation;
    private int gutter;
    private AxisScale header;
    private spr1625 grid;
    private bool isEnabled;
    private bool isAutoFit;
    private int topMargin;
    private int leftMargin;
    private ColorPalette pageSetup;
    private Canvas4 renderSettings;
    private int offsetX;
    private int offset;
    private int offsetY;
    /// <summary>
    /// clipBounds and scaleFactor are plain storage, written only through their setters, with no
    /// range checks.
    /// </summary>
    private RectangleF clipBounds;
    private float scaleFactor;
    internal bool isInitialized;
    internal AxisScale2 activeSection;
    internal double leftRatio;
    internal double topRatio;
    internal bool isExporting;
    private bool isRendering;
    private bool disposed;
    /// <summary>
    /// Starts empty; GetViewBounds returns it either unchanged or rescaled.
    /// </summary>
    private Rectangle contentBounds = Rectangle.Empty;
    internal Rectangle viewBounds = Rectangle.Empty;

    public ChartData(Font font, Color color)
    {
        Initialize(font, color);
    }

    /// <summary>
    /// Initialize must run first because the next line reads outline and primaryColors, and both
    /// are created there.
    /// </summary>
    public ChartData()
    {
        Initialize(null, Color.Empty);
        outline.ShadowPainter().__n6b86b273ff34fce19d6b804e(GetColorScheme(false).sox(55));
    }

    /// <summary>
    /// Creates every owned part before any accessor can be used, so the getters below never return
    /// null for a constructed instance.
    /// </summary>
    private void Initialize(Font font, Color color)
    {
        primaryColors = new spr2057(null, false);
        secondaryColors = new spr2057(null, true);
        // The drawing layout starts at width 533, and 400 is passed to the same member that
        // SetPageHeight uses.
        drawing = new CellLayout(this, this, (ShapeKind)0);
        drawing.Width(533);
        drawing.__nd4735e3a265e16eee03f5971(400);
        drawing.SetFont(font);
        // An empty color skips SetTextColor, so the drawing keeps whatever text color it has by
        // default.
        if (!color.IsEmpty)
        {
            drawing.SetTextColor(color);
        }
        topSection = new AxisScale2(this, (ScaleMode)0);
        leftSection = new AxisScale2(this, (ScaleMode)2);
        leftSection.__n4e07408562bedb8b60ce05c1(false);
        rightSection = new AxisScale2(this, (ScaleMode)1);
        bottomSection = new AxisScale2(this, (ScaleMode)3);
        bottomSection.__n4e07408562bedb8b60ce05c1(false);
        footer = new AxisScale2(this, (ScaleMode)4);
        // This runs before elementKind is assigned below, so IsTextElement sees the default value
        // 0, which is not in its list, and passes false. SetElementKind does not revisit this call
        // later.
        footer.__n4e07408562bedb8b60ce05c1(IsTextElement());
        textPainter = new TextPainter(this);
        isAutoScale = false;
        showGrid = true;
        showHeaders = true;
        printer = new ResultSet(this, this, (ShapeKind)10);
        pictures = new SeriesCollection(this);
        outline = new CellLayout(this, this, (ShapeKind)1);
        cellStyles = new LayoutNode(this, this, (ShapeKind)8);
        // Kind 14 is not among the cases in NeedsRedraw, so a new chart renders through
        // ListHelper.fyx until SetElementKind selects one of those kinds.
        elementKind = (TokenKind5)14;
        IsLocked = false;
        title = "";
        isAutoFit = true;
        isEnabled = true;
        pageList = new ElementCollection();
        isVisible = true;
        // These defaults lie inside the setters' accepted ranges: pageWidth 100 within 20 to 2000,
        // and spacing and zoom 150 within 0 to 500.
        pageWidth = 100;
        spacing = 150;
        zoom = 150;
        gutter = 100;
        margin = 15;
        rotation = 20;
        header = new AxisScale(this);
        grid = new spr1625(this);
        renderSettings = new Canvas4(this);
        pageSetup = new ColorPalette();
    }

    /// <summary>
    /// A stored width of 0 is reported as 1, and any other value passes through unchanged.
    /// </summary>
    public int GetWidth()
    {
        if (drawing.Width() == 0)
        {
            return 1;
        }
        return drawing.Width();
    }

    /// <summary>
    /// Rejects values below 1 by throwing, unlike SetPageWidth, which silently ignores out-of-range
    /// input.
    /// </summary>
    public void SetWidth(int value)
    {
        if (value < 1)
        {
            throw new Exception("");
        }
        drawing.Width(value);
    }

    /// <summary>
    /// A stored height of 0 is reported as 1, the same way GetWidth handles a zero width.
    /// </summary>
    public int GetHeight()
    {
        if (drawing.Height() == 0)
        {
            return 1;
        }
        return drawing.Height();
    }

    /// <summary>
    /// Rejects values below 1 by throwing before anything is passed to the drawing layout.
    /// </summary>
    public void SetPageHeight(int value)
    {
        if (value < 1)
        {
            throw new Exception("");
        }
        drawing.__nd4735e3a265e16eee03f5971(value);
    }

    public virtual int GetTopMargin()
    {
        return topMargin;
    }

    public virtual void SetTopMargin(int value)
    {
        topMargin = value;
    }

    public virtual int GetLeftMargin()
    {
        return leftMargin;
    }

    public virtual void SetLeftMargin(int value)
    {
        leftMargin = value;
    }

    /// <summary>
    /// Each section has an internal getter returning the concrete AxisScale2 and a public one
    /// returning the same object typed as AttributeSource.
    /// </summary>
    internal AxisScale2 GetTopSection()
    {
        return topSection;
    }

    public AttributeSource GetTopSectionBase()
    {
        return topSection;
    }

    internal AxisScale2 GetLeftSection()
    {
        return leftSection;
    }

    public AttributeSource GetLeftSectionBase()
    {
        return leftSection;
    }

    internal CellLayout GetDrawing()
    {
        return drawing;
    }

    public CellBase GetDrawingBase()
    {
        return drawing;
    }

    /// <summary>
    /// Returns the same TextPainter that GetScroller exposes as IScroller.
    /// </summary>
    internal TextPainter GetPageCount()
    {
        return textPainter;
    }

    public IScroller GetScroller()
    {
        return textPainter;
    }

    public int GetPageWidth()
    {
        return pageWidth;
    }

    /// <summary>
    /// Values outside 20 to 2000 inclusive are dropped without an error, and the old width is kept.
    /// </summary>
    public void SetPageWidth(int value)
    {
        if (value < 20 || value > 2000)
        {
            return;
        }
        pageWidth = value;
    }

    public int GetSpacing()
    {
        return spacing;
    }

    /// <summary>
    /// Values outside 0 to 500 inclusive are dropped without an error.
    /// </summary>
    public void SetSpacing(int value)
    {
        if (value < 0 || value > 500)
        {
            return;
        }
        spacing = value;
    }

    public int GetZoom()
    {
        return zoom;
    }

    /// <summary>
    /// An accepted zoom is stored and then pushed to every series in pictures. A rejected value
    /// changes neither the field nor the series.
    /// </summary>
    public void SetZoom(int value)
    {
        if (value < 0 || value > 500)
        {
            return;
        }
        zoom = value;
        foreach (DataSeries3 series in pictures)
        {
            series.__n7902699be42c8a8e46fbbb45(value);
        }
    }

    public int GetMargin()
    {
        return margin;
    }

    /// <summary>
    /// Margin and gutter accept any value, including negative ones.
    /// </summary>
    public void SetMargin(int value)
    {
        margin = value;
    }

    public int GetGutter()
    {
        return gutter;
    }

    public void SetGutter(int value)
    {
        gutter = value;
    }

    public bool GetIsEnabled()
    {
        return isEnabled;
    }

    public void SetIsEnabled(bool value)
    {
        isEnabled = value;
    }

    /// <summary>
    /// Reads isAutoFit, the field that SetIsAutoFit writes.
    /// </summary>
    public bool GetIsPrinting()
    {
        return isAutoFit;
    }

    public void SetIsAutoFit(bool value)
    {
        isAutoFit = value;
    }

    internal spr1625 GetGrid()
    {
        return grid;
    }

    public ElementOptions GetGridPrinter()
    {
        return grid;
    }

    public bool GetIsAutoScale()
    {
        return isAutoScale;
    }

    public void SetIsAutoScale(bool value)
    {
        isAutoScale = value;
    }

    public bool GetShowGrid()
    {
        return showGrid;
    }

    public void SetShowGrid(bool value)
    {
        showGrid = value;
    }

    public bool GetShowHeaders()
    {
        return showHeaders;
    }

    public void SetShowHeaders(bool value)
    {
        showHeaders = value;
    }

    internal ResultSet GetPrinter()
    {
        return printer;
    }

    public IOverlay GetPrinterBase()
    {
        return printer;
    }

    internal SeriesCollection GetPictures()
    {
        return pictures;
    }

    public ISegmentContainer GetPictureList()
    {
        return pictures;
    }

    internal CellLayout GetOutline()
    {
        return outline;
    }

    public CellBase GetOutlineBase()
    {
        return outline;
    }

    /// <summary>
    /// Applies C# remainder on read, so a stored 380 gives 20 and a stored -30 stays -30, because
    /// the sign follows the dividend.
    /// </summary>
    public int GetRotation()
    {
        return rotation % 360;
    }

    public void SetRotation(int value)
    {
        rotation = value;
    }

    internal AxisScale2 GetRightSection()
    {
        return rightSection;
    }

    public AttributeSource GetRightSectionBase()
    {
        return rightSection;
    }

    internal AxisScale2 GetBottomSection()
    {
        return bottomSection;
    }

    public AttributeSource GetBottomSectionBase()
    {
        return bottomSection;
    }

    internal AxisScale2 GetFooter()
    {
        return footer;
    }

    /// <summary>
    /// Returns the footer section, the same object as GetFooter.
    /// </summary>
    public AttributeSource GetSectionIndex()
    {
        return footer;
    }

    internal LayoutNode GetCellStyles()
    {
        return cellStyles;
    }

    public CoordinateBox GetCellStylesBase()
    {
        return cellStyles;
    }

    public TokenKind5 GetElementKind()
    {
        return elementKind;
    }

    public void SetElementKind(TokenKind5 value)
    {
        elementKind = value;
    }

    internal AxisScale GetHeader()
    {
        return header;
    }

    /// <summary>
    /// GetHeaderControl, GetHeaderSection and GetLegend all return the same header object.
    /// </summary>
    public ControlBase GetHeaderControl()
    {
        return header;
    }

    public ControlBase GetHeaderSection()
    {
        return header;
    }

    public ControlBase GetLegend()
    {
        return header;
    }

    /// <summary>
    /// Index and ready state are fixed: the getters return 0 and true, and the setters discard
    /// their argument.
    /// </summary>
    public int GetIndex()
    {
        return 0;
    }

    public void SetIndex(int value)
    {
    }

    public bool IsReady()
    {
        return true;
    }

    public void SetReady(bool value)
    {
    }

    /// <summary>
    /// Passing true selects secondaryColors, the scheme that was constructed with its flag set to
    /// true.
    /// </summary>
    internal spr2057 GetColorScheme(bool alternate)
    {
        if (alternate)
        {
            return secondaryColors;
        }
        return primaryColors;
    }

    /// <summary>
    /// Sends the same array to both schemes, each time with the flag value that scheme was
    /// constructed with.
    /// </summary>
    public void ApplyColors(Color[] colors)
    {
        primaryColors.soy(colors, false);
        secondaryColors.soy(colors, true);
    }

    public bool GetIsLocked()
    {
        return IsLocked;
    }

    public void SetIsLocked(bool value)
    {
        IsLocked = value;
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    /// <summary>
    /// The value from the drawing's shadow painter is truncated to int. Values of 1 or less add
    /// nothing; with 4, a 533 by 400 chart reports 537 by 404.
    /// </summary>
    public Size GetOuterSize()
    {
        int shadow = (int)GetDrawing().ShadowPainter().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c();
        if (shadow <= 1)
        {
            return new Size(GetWidth(), GetHeight());
        }
        return new Size(GetWidth() + shadow, GetHeight() + shadow);
    }

    /// <summary>
    /// Chooses the rendering path in RenderPages and ExportPages. Every kind that IsTextElement
    /// accepts (3, 17, 27, 34, 43 and 56) also appears here, so text elements always take the
    /// RenderContent path.
    /// </summary>
    internal bool NeedsRedraw()
    {
        switch (GetElementKind())
        {
            case (TokenKind5)3:
            case (TokenKind5)4:
            case (TokenKind5)5:
            case (TokenKind5)9:
            case (TokenKind5)10:
            case (TokenKind5)11:
            case (TokenKind5)17:
            case (TokenKind5)18:
            case (TokenKind5)19:
            case (TokenKind5)20:
            case (TokenKind5)21:
            case (TokenKind5)22:
            case (TokenKind5)23:
            case (TokenKind5)24:
            case (TokenKind5)25:
            case (TokenKind5)26:
            case (TokenKind5)27:
            case (TokenKind5)28:
            case (TokenKind5)29:
            case (TokenKind5)30:
            case (TokenKind5)31:
            case (TokenKind5)32:
            case (TokenKind5)33:
            case (TokenKind5)34:
            case (TokenKind5)43:
            case (TokenKind5)45:
            case (TokenKind5)48:
            case (TokenKind5)50:
            case (TokenKind5)51:
            case (TokenKind5)52:
            case (TokenKind5)53:
            case (TokenKind5)54:
            case (TokenKind5)55:
            case (TokenKind5)56:
            case (TokenKind5)69:
            case (TokenKind5)70:
            case (TokenKind5)71:
            case (TokenKind5)72:
                return true;
            default:
                return false;
        }
    }

    public Canvas4 GetRenderSettings()
    {
        return renderSettings;
    }

    public void SetRenderSettings(Canvas4 value)
    {
        renderSettings = value;
    }

    public IImageList GetPageList()
    {
        return pageList;
    }

    public bool GetIsVisible()
    {
        return isVisible;
    }

    public void SetIsVisible(bool value)
    {
        isVisible = value;
    }

    /// <summary>
    /// Renders each nested page into its own in-memory EMF and draws that image onto this chart's
    /// host. GetHost must be non-null when this runs.
    /// </summary>
    internal void BuildPages()
    {
        for (int i = 0; i < GetPageList().Count; i++)
        {
            ChartData page = pageList.GetElement(i);
            using (MemoryStream stream = new MemoryStream())
            {
                // The export is sized to the page's outer size, which includes any shadow.
                int renderMode = ImageExporter2.aodi;
                Size size = page.GetOuterSize();
                int width = size.Width;
                Size heightSize = page.GetOuterSize();
                Canvas context = ImageExporter2.ExportImage(renderMode, width, heightSize.Height, ImageFormat.Emf, null, stream, page);
                // Called on the returned canvas before the stream is read.
                context.__n8527a891e224136950ff32ca();
                // An empty stream means nothing was exported, so that page is skipped instead of
                // failing in Image.FromStream.
                if (stream.Length != 0L)
                {
                    // Writing leaves the position at the end, so the stream is rewound before the
                    // image is read back.
                    stream.Seek(0L, SeekOrigin.Begin);
                    using (Image image = Image.FromStream(stream))
                    {
                        // The image is scaled to the page's GetWidth by GetHeight, not to its
                        // outer size. The using blocks release the image and the stream after each
                        // page.
                        GetHost().DrawImage(image, page.GetTopMargin(), page.GetLeftMargin(), page.GetWidth(), page.GetHeight());
                    }
                }
            }
        }
    }

    internal Font GetFont()
    {
        return drawing.ResolvedFont();
    }

    internal Color GetFontColor()
    {
        return drawing.__n4e07408562bedb8b60ce05c1();
    }

    internal int GetOffsetX()
    {
        return offsetX;
    }

    internal void SetOffsetX(int value)
    {
        offsetX = value;
    }

    internal int GetOffset()
    {
        return offset;
    }

    internal void SetOffset(int value)
    {
        offset = value;
    }

    internal int GetOffsetY()
    {
        return offsetY;
    }

    internal void SetOffsetY(int value)
    {
        offsetY = value;
    }

    internal RectangleF GetClipBounds()
    {
        return clipBounds;
    }

    internal void SetClipBounds(RectangleF value)
    {
        clipBounds = value;
    }

    internal float GetScaleFactor()
    {
        return scaleFactor;
    }

    internal void SetScaleFactor(float value)
    {
        scaleFactor = value;
    }

    /// <summary>
    /// When the outline check passes, each component is rescaled to a 4000 scale of the drawing
    /// size minus twice ListHelper.fyu, rounding by adding 0.5 before truncation. For example, with
    /// an adjusted width of 400 and an X of 100, the result is (int)(100 * 4000 / 400 + 0.5) =
    /// 1000.
    /// </summary>
    internal Rectangle GetViewBounds()
    {
        if (!GetOutlineBase().__n4fc82b26aecb47d2868c4efb())
        {
            return contentBounds;
        }
        int width = drawing.Width() - 2 * ListHelper.fyu;
        int height = drawing.Height() - 2 * ListHelper.fyu;
        Rectangle bounds = new Rectangle(
            (int)(contentBounds.X * 4000f / width + 0.5),
            (int)(contentBounds.Y * 4000f / height + 0.5),
            (int)(contentBounds.Width * 4000f / width + 0.5),
            (int)(contentBounds.Height * 4000f / height + 0.5));
        return bounds;
    }

    internal void SetContentBounds(Rectangle value)
    {
        contentBounds = value;
    }

    /// <summary>
    /// Reads the current elementKind, so the result follows SetElementKind.
    /// </summary>
    internal bool IsTextElement()
    {
        TokenKind5 kind = elementKind;
        return kind == (TokenKind5)3
            || kind == (TokenKind5)17
            || kind == (TokenKind5)27
            || kind == (TokenKind5)34
            || kind == (TokenKind5)43
            || kind == (TokenKind5)56;
    }

    public ColorPalette GetPageSetup()
    {
        return pageSetup;
    }

    public void SetPageSetup(ColorPalette value)
    {
        pageSetup = value;
    }

    /// <summary>
    /// isRendering is true only while one of the two rendering calls runs, which lets
    /// GetIsRendering report an active render.
    /// </summary>
    public void RenderPages()
    {
        isRendering = true;
        if (NeedsRedraw())
        {
            ChartLayout.RenderContent(this);
        }
        else
        {
            ListHelper.fyx(this);
        }
        isRendering = false;
    }

    internal bool GetIsRendering()
    {
        return isRendering;
    }

    /// <summary>
    /// The order matters: ChartPainter.aimz runs on the host first, then the content is rendered,
    /// then the render settings are attached to the host. Nested pages are drawn last, after
    /// everything else on the host.
    /// </summary>
    public void ExportPages()
    {
        ChartPainter.aimz(GetHost(), this);
        if (NeedsRedraw())
        {
            ChartLayout.RenderContent(this);
        }
        else
        {
            ListHelper.fyx(this);
        }
        GetRenderSettings().AttachAll(GetHost());
        BuildPages();
    }

    public Canvas GetHost()
    {
        return host;
    }

    public void SetHost(Canvas value)
    {
        host = value;
    }

    /// <summary>
    /// The finalizer passes false, so it only marks the instance disposed and touches none of the
    /// owned parts.
    /// </summary>
    ~ChartData()
    {
        Dispose(false);
    }

    /// <summary>
    /// Suppresses finalization after the managed cleanup, so the finalizer does not run again.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposed flag makes repeated calls return early, so each part is disposed at most once.
    /// The color schemes, renderSettings and pageSetup are not disposed here.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposed)
        {
            return;
        }
        if (disposing)
        {
            if (cellStyles != null)
            {
                cellStyles.Dispose();
            }
            if (outline != null)
            {
                outline.Dispose();
            }
            if (drawing != null)
            {
                drawing.Dispose();
            }
            if (printer != null)
            {
                printer.Dispose();
            }
            if (grid != null)
            {
                grid.Dispose();
            }
            if (header != null)
            {
                header.Dispose();
            }
            if (textPainter != null)
            {
                textPainter.Dispose();
            }
            if (topSection != null)
            {
                topSection.Dispose();
            }
            if (leftSection != null)
            {
                leftSection.Dispose();
            }
            if (rightSection != null)
            {
                rightSection.Dispose();
            }
            if (bottomSection != null)
            {
                bottomSection.Dispose();
            }
            if (footer != null)
            {
                footer.Dispose();
            }
            // Each series is fetched by index with apay, and null entries are skipped.
            if (pictures != null)
            {
                for (int i = 0; i < pictures.Count; i++)
                {
                    DataSeries3 series = pictures.apay(i);
                    if (series != null)
                    {
                        series.Dispose();
                    }
                }
            }
            // Nested pages are owned by this chart, so disposing it also disposes every non-null
            // page in pageList.
            if (pageList != null)
            {
                for (int i = 0; i < pageList.Count; i++)
                {
                    ChartData page = pageList.GetElement(i);
                    if (page != null)
                    {
                        page.Dispose();
                    }
                }
            }
        }
        // Set on both paths, so a call from the finalizer also blocks any later cleanup.
        disposed = true;
    }
}
