/*
 * Renders one PDF page into a cached in-memory image and draws that image onto a caller's
 * Graphics, with optional highlighting of search matches. The page image is either an EMF+ dual
 * metafile or a bitmap scaled to a given DPI. LoadPage parses the page content into pageLayers and
 * resources, takes the page box from CropBox or falls back to MediaBox, and sets the pixel render
 * size, swapping width and height for 90 and 270 degree rotation. The build methods call LoadPage
 * lazily and store their result in renderedImage, so any later build returns at once and keeps the
 * size that Bounds had the first time. The public render methods run under the invariant culture
 * and record an exception's stack trace instead of throwing it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Threading;

using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.General.Find;

/// <summary>
/// Holds the per-page render state: the source page, parsed content, resources, target bounds and
/// the cached image, all released through ReleaseResources.
/// </summary>
internal class PageRenderer : IDisposable
{

    #region Fields
    private Semaphore m_semaphore = new Semaphore(1, 1);
    /// <summary>
    /// Stack trace of the last caught exception; while it is non-null, both render methods reset
    /// the caller's transform after drawing.
    /// </summary>
    private string m_strErrorLog;
    private PdfPageBase m_pPdfPage;
    internal ContentElementList pageLayers;
    internal ResourceStore resources;
    private PdfPageRotateAngle m_angle;
    private double m_nZoom = 1.0;
    private float m_imageRatio;
    private bool m_caseSensitive;
    private string m_strSearchText = string.Empty;
    private Color m_textHighlightColor;
    /// <summary>
    /// m_g and m_pImageSafari are replaced on each CreateGraphics access and disposed in
    /// ReleaseResources.
    /// </summary>
    private Graphics m_g;
    /// <summary>
    /// Shared by all instances; its width offsets the drawn image horizontally and is subtracted
    /// from the white page fill and the bitmap clip width.
    /// </summary>
    private static Pen m_borderPen;
    /// <summary>
    /// RectangleF.Empty means the page box has not been computed yet; PageBounds and LoadPage fill
    /// it on first use.
    /// </summary>
    private RectangleF m_pageSize;
    private float m_pageWidth;
    private float m_pageHeight;
    private Rectangle m_Rect;
    private Bitmap m_pImageSafari;
    /// <summary>
    /// Cached page image; while it is set, BuildImage, BuildBitmap and PrepareImage return without
    /// redrawing.
    /// </summary>
    internal Image renderedImage;
    /// <summary>
    /// When true, LoadPage sizes the page from the Rotation property instead of the page's own
    /// rotation.
    /// </summary>
    bool m_keepPageRotation = false;
    bool m_disposed = false;
    #endregion

    #region Properties
    internal bool CaseSensitive
    {
        set { m_caseSensitive = value; }
        get { return m_caseSensitive; }
    }

    internal string SearchText
    {
        set { m_strSearchText = value; }
        get { return m_strSearchText; }
    }

    internal Color HighlightColor
    {
        set { m_textHighlightColor = value; }
        get { return m_textHighlightColor; }
    }

    /// <summary>
    /// Searches the page for findText and fills a rectangle in HighlightColor over each match,
    /// converting each match's point position and size to pixels.
    /// </summary>
    private void DrawHighLighterText(Graphics g, string findText, float translateX, float translateY)
    {
        PdfTextFindCollection pdfTextFindCollection = this.Page.FindText(findText, false, this.CaseSensitive);

        PdfTextFind pdfTextFind = null;

        PdfUnitConvertor unitCovertor = new PdfUnitConvertor();

        SolidBrush solidBrush = new SolidBrush(this.HighlightColor);

        float x, y, width, height;
        for (int i = 0; i < pdfTextFindCollection.Finds.Length; ++i)
        {

            pdfTextFind = pdfTextFindCollection.Finds[i];

            //save trans
            System.Drawing.Drawing2D.GraphicsState gs = g.Save();

            x = unitCovertor.ConvertToPixels(pdfTextFind.Position.X, PdfGraphicsUnit.Point);
            y = unitCovertor.ConvertToPixels(pdfTextFind.Position.Y, PdfGraphicsUnit.Point);
            width = unitCovertor.ConvertToPixels(pdfTextFind.Size.Width, PdfGraphicsUnit.Point);
            height = unitCovertor.ConvertToPixels(pdfTextFind.Size.Height, PdfGraphicsUnit.Point);

            // Moves each rectangle by the same offset the page image was drawn at, plus 3 units
            // down.
            g.TranslateTransform(translateX, translateY + 3);

            g.FillRectangles(solidBrush, new RectangleF[] { new RectangleF(x, y, width, height) });

            //restore trans
            g.Restore(gs);

        }
    }

    public bool KeepPageRotation
    {
        get { return m_keepPageRotation; }
        set { m_keepPageRotation = value; }
    }

    public float PageHeight
    {
        get { return this.m_pageHeight; }
    }

    public float PageWidth
    {
        get { return this.m_pageWidth; }
    }

    /// <summary>
    /// A negative height is normalised by moving Y to the top edge, e.g. (0, 100, 50, -40) is
    /// stored as (0, 60, 50, 40).
    /// </summary>
    public Rectangle Bounds
    {
        get { return this.m_Rect; }
        set
        {
            if (value.Height < 0)
                this.m_Rect = new Rectangle(value.X, value.Y + value.Height, value.Width, -value.Height);
            else
                this.m_Rect = value;
        }
    }

    /// <summary>
    /// Same storage as RenderWidth; both read and write the width of m_Rect.
    /// </summary>
    public int BoundsWidth
    {
        get { return this.m_Rect.Width; }
        set { this.m_Rect.Width = value; }
    }

    /// <summary>
    /// Each access allocates a new RenderWidth by RenderHeight bitmap and a Graphics for it, so two
    /// reads return two different surfaces.
    /// </summary>
    public Graphics CreateGraphics
    {
        get
        {
            this.m_pImageSafari = new Bitmap(this.RenderWidth, this.RenderHeight);
            this.m_g = Graphics.FromImage(this.m_pImageSafari);
            return this.m_g;
        }
    }

    internal ContentElementList PageLayers
    {
        get { return this.pageLayers; }
    }

    internal ResourceStore Resources
    {
        get { return this.resources; }
    }

    /// <summary>
    /// RenderWidth and RenderHeight are the size of Bounds; LoadPage sets them from the page box
    /// and rotation.
    /// </summary>
    public int RenderWidth
    {
        get { return this.m_Rect.Width; }
        set { this.m_Rect.Width = value; }
    }

    public int RenderHeight
    {
        get { return this.m_Rect.Height; }
        set { this.m_Rect.Height = value; }
    }

    internal PdfPageBase Page
    {
        get { return this.m_pPdfPage; }
    }

    /// <summary>
    /// Computed lazily from the page's CropBox or MediaBox on first read.
    /// </summary>
    internal RectangleF PageBounds
    {
        get
        {
            if (this.m_pageSize == RectangleF.Empty)
            {
                this.m_pageSize = this.ComputePageBounds(this.Page);
            }
            return this.m_pageSize;
        }
    }

    public PdfPageRotateAngle Rotation
    {
        get { return this.m_angle; }
        set { this.m_angle = value; }
    }

    #endregion

    #region ctor

    static PageRenderer()
    {
        m_borderPen = new Pen(Color.Black);
    }

    /// <summary>
    /// Copies the page's rotation; content is not parsed until a build method or IsReady calls
    /// LoadPage.
    /// </summary>
    public PageRenderer(PdfPageBase pdfPage)
    {
        this.m_pPdfPage = pdfPage;
        Rotation = pdfPage.Rotation;
    }
    #endregion

    #region Method Public

    /// <summary>
    /// Builds the page image if needed, then draws it at its own size scaled by imageRatio and
    /// centred in a viewer clipWidth wide.
    /// </summary>
    public void RenderPage(Graphics graphics, float imageRatio, bool translateImage, int clipWidth)
    {
        // The thread culture is switched to invariant during rendering so number handling while
        // building the image does not depend on the user's locale; the original is restored after
        // the try block.
        CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture =
           System.Globalization.CultureInfo.InvariantCulture;
        try
        {
            // Adds a one-unit offset that stays on the caller's Graphics, since it is applied
            // before the state is saved.
            if (translateImage) graphics.TranslateTransform(1, 1);
            this.BuildImage(false, imageRatio, false);
            //
            //Save Graphics State
            //
            GraphicsState grStat = graphics.Save();

            //
            //Zoom the Image
            //
            graphics.ScaleTransform(imageRatio, imageRatio);
            // This translation and the centring below are applied after the scale, so they are in
            // scaled units.
            graphics.TranslateTransform(Bounds.Left, 0);

            // Example: clipWidth 800, RenderWidth 600, imageRatio 1.5 gives (800 - 600) * 1.5 / 2
            // = 150; when the viewer is narrower, the result is negative and no shift is applied.
            float centerViewer = (clipWidth - this.RenderWidth) * imageRatio / 2;

            if (centerViewer > 0)
                graphics.TranslateTransform(centerViewer, 0);

            // Draws at x equal to the border pen width so that the image starts past the one-unit
            // border.
            graphics.DrawImage(renderedImage, m_borderPen.Width, Bounds.Y);

            graphics.Restore(grStat);
        }
        catch (Exception x)
        {
            m_strErrorLog = x.StackTrace;
        }
        // Runs after the catch as well, so the culture is restored even when rendering failed.
        System.Threading.Thread.CurrentThread.CurrentCulture = culture;

        // After a recorded error, the caller's transform is cleared and only the basic one-unit
        // offset is put back.
        if (m_strErrorLog != null)
        {
            graphics.ResetTransform();
            graphics.TranslateTransform(1, 1);
        }
    }

    /// <summary>
    /// Draws the page image and highlights the search text on it.
    /// </summary>
    public void RenderPageAndText(Graphics graphics, float scale, float imageRatio, bool translateImage, int clipWidth, bool painterOption)
    {
        CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture =
           System.Globalization.CultureInfo.InvariantCulture;
        try
        {
            if (translateImage) graphics.TranslateTransform(1, 1);

            // Unlike RenderPage, no scale transform is applied here; instead the image is
            // stretched to the full Bounds size, and imageRatio is only stored.
            this.BuildImage(false, imageRatio, painterOption);
            //
            //Save Graphics State
            //
            GraphicsState grStat = graphics.Save();

            graphics.TranslateTransform(Bounds.Left, 0);

            graphics.DrawImage(renderedImage, m_borderPen.Width, Bounds.Y, Bounds.Width, Bounds.Height);

            // Highlights are drawn with the same offset as the image so they line up with the page
            // text.
            if (!string.IsNullOrEmpty(SearchText))
            {
                this.DrawHighLighterText(graphics, SearchText, m_borderPen.Width, Bounds.Y);
            }

            graphics.Restore(grStat);
        }
        catch (Exception x)
        {
            m_strErrorLog = x.StackTrace;
        }
        System.Threading.Thread.CurrentThread.CurrentCulture = culture;

        if (m_strErrorLog != null)
        {
            graphics.ResetTransform();
            graphics.TranslateTransform(1, 1);
        }
    }

    /// <summary>
    /// Builds the cached metafile at full Bounds size with no downscaling and no painter option; it
    /// always returns 0.
    /// </summary>
    internal int PrepareImage()
    {
        if (this.renderedImage != null)
        {
            return 0;
        }

        int imageHeight = this.Bounds.Height;
        int imageWidth = this.Bounds.Width;
        RectangleF rect = new RectangleF(0, 0, imageWidth, imageHeight);
        Image image = CreateMetafile(new MemoryStream(), (int)rect.Width, (int)rect.Height);

        using (Graphics graph = Graphics.FromImage(image))
        {
            graph.SmoothingMode = SmoothingMode.AntiAlias;
            this.PaintPage(graph, rect);
            // Clipping is set after the white fill so that page content cannot paint outside the
            // page rectangle.
            graph.SetClip(rect, CombineMode.Replace);

            if (this.pageLayers == null)
            {
                this.LoadPage(this.m_pPdfPage, true);
            }

            using (PageLayerPainter painter = new PageLayerPainter(this.pageLayers, this.resources, graph, this, true))
            {
                painter.xea();
            }
        }

        this.renderedImage = image;
        return 0;
    }

    private void ShowDebugStringForDev(Graphics graph)
    {
        // Clearing the transform keeps the label at a fixed spot no matter how the Graphics was
        // scaled.
        graph.Transform = new System.Drawing.Drawing2D.Matrix();

        const float x = 10.0f;
        const float y = 0f;
        PointF point = new PointF(x, y);
        graph.DrawString("Debug Mode", new Font("Debug Mode", 10), Brushes.Red, point);
    }

    #region Draw paper border
    //
    //page border
    //
    private void PaintPage(Graphics gr)
    {
        // The border rectangle is shrunk by the pen width so that the right and bottom strokes
        // stay inside Bounds.
        Rectangle r = Bounds;
        r.Width -= (int)m_borderPen.Width;
        r.Height -= (int)m_borderPen.Width;

        GraphicsState gs = gr.Save();
        //
        //Fill in white rectangle
        //
        gr.TranslateTransform(-Bounds.Left, 0);
        gr.FillRectangle(Brushes.White, r);
        gr.DrawRectangle(m_borderPen, r);
        gr.Restore(gs);
    }

    /// <summary>
    /// Draws a 4-unit shadow strip along the right and bottom edges of rect.
    /// </summary>
    private void DrawBorderForPrintWindow(Graphics gr, RectangleF rect)
    {
        GraphicsState gs = gr.Save();

        gr.InterpolationMode = InterpolationMode.Low;
        gr.SmoothingMode = SmoothingMode.None;
        gr.CompositingQuality = CompositingQuality.HighSpeed;
        gr.TranslateTransform(-Bounds.Left, 0);

        // Example: rect (0, 0, 100, 200) gives a right strip (100, 4, 4, 196) and a bottom strip
        // (4, 200, 100, 4).
        RectangleF s = new RectangleF(rect.Right, rect.Top + 4, 4, rect.Height - 4);
        gr.FillRectangle(Brushes.Black, s);

        RectangleF bottom = new RectangleF(rect.Left + 4, rect.Bottom, rect.Width, 4);
        gr.FillRectangle(Brushes.Black, bottom);
        gr.Restore(gs);

    }

    private void PaintPage(Graphics gr, RectangleF rect)
    {
        // rect is a struct copy, so the caller's rectangle is unchanged; e.g. (0, 0, 600, 800)
        // with a one-unit pen fills 599 by 799.
        rect.Width -= (int)m_borderPen.Width + rect.Left;
        rect.Height -= (int)m_borderPen.Width;

        gr.FillRectangle(Brushes.White, rect);
    }
    #endregion

    private void CreateRender()
    {
        this.PaintPage(CreateGraphics);
        PageLayerPainter painter = new PageLayerPainter(pageLayers, resources, CreateGraphics, this, true);
        painter.xea();
    }

    /// <summary>
    /// Builds the cached page as a metafile and returns the downscale divisor, or 0 when no
    /// downscale was applied or an image was already cached.
    /// </summary>
    internal int BuildImage(bool drawDebugString, float imageRatio, bool painterOption)
    {
        int zoom = 0;
        if (renderedImage != null)
        {
            return zoom;
        }

        int imageHeight = this.Bounds.Height;
        int imageWidth = this.Bounds.Width;

        // Sides over 10000 pixels are reduced to at most about 5000; e.g. 12000 by 8000 gives zoom
        // = max(2, 1) = 2, so 6000 by 4000.
        if (imageWidth > 10000 || imageHeight > 10000)
        {
            zoom = Math.Max(imageWidth / 5000, imageHeight / 5000);
        }

        // Any side over 10000 makes the divisor at least 2, so a zoom of 1 never occurs.
        if (zoom > 0)
        {
            imageWidth /= zoom;
            imageHeight /= zoom;
        }

        RectangleF rect = new RectangleF(0, 0, imageWidth, imageHeight);
        Image image = CreateMetafile(new MemoryStream(), (int)rect.Width, (int)rect.Height);

        using (Graphics g = Graphics.FromImage(image))
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            this.PaintPage(g, rect);
            g.SetClip(rect, CombineMode.Replace);

            // The content is drawn at page coordinates and shrunk by the same divisor to fit the
            // reduced canvas.
            if (zoom > 0)
            {
                g.ScaleTransform(1f / zoom, 1f / zoom);
            }

            if (this.pageLayers == null)
            {
                this.LoadPage(this.m_pPdfPage, true);
            }

            using (PageLayerPainter painter = new PageLayerPainter(this.pageLayers, this.resources, g, this, true))
            {
                // The painter option is passed to the painter before painting starts.
                painter.xcj(painterOption);
                painter.xea();
            }

            if (drawDebugString)
            {
                this.ShowDebugStringForDev(g);
            }
        }

        m_imageRatio = imageRatio;
        renderedImage = image;
        return zoom;
    }

    /// <summary>
    /// Builds the cached page as a bitmap at the given DPI, scaling the screen-pixel Bounds by
    /// resolution / 96.
    /// </summary>
    internal void BuildBitmap(bool drawDebugString, float imageRatio, int horizontalRes, int verticalRes)
    {
        if (renderedImage != null)
        {
            return;
        }

        const double screenResolutionForDotPerInch = 96;

        // Example: a Bounds width of 816 at 300 dpi gives a clip width of (816 - 2) * 300 / 96 =
        // 2543.75, truncated to 2543, while the bitmap itself is 816 * 300 / 96 = 2550 wide.
        float width = (int)((this.Bounds.Width - (int)m_borderPen.Width * 2) * horizontalRes / screenResolutionForDotPerInch);
        float height = (int)(this.Bounds.Height * verticalRes / screenResolutionForDotPerInch);
        RectangleF rect = new RectangleF(0, 0, width, height);
        int imageWidth = (int)(this.Bounds.Width * horizontalRes / screenResolutionForDotPerInch);
        int imageHeight = (int)(this.Bounds.Height * verticalRes / screenResolutionForDotPerInch);
        Bitmap pImage = CreateBitmap(imageWidth, imageHeight, horizontalRes, verticalRes);

        using (Graphics g = Graphics.FromImage(pImage))
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            this.PaintPage(g, rect);
            g.SetClip(rect, CombineMode.Replace);

            if (this.pageLayers == null)
            {
                this.LoadPage(this.m_pPdfPage, true);
            }

            using (PageLayerPainter painter = new PageLayerPainter(this.pageLayers, this.resources, g, this, true))
            {
                painter.xea();
            }

            if (drawDebugString)
            {
                this.ShowDebugStringForDev(g);
            }
        }

        m_imageRatio = imageRatio;
        renderedImage = pImage;
    }

    /// <summary>
    /// Records into memoryStream a metafile whose frame is imageWidth by imageHeight pixels; a
    /// temporary 96-dpi bitmap supplies only the reference device context.
    /// </summary>
    public static Image CreateMetafile(Stream memoryStream, int imageWidth, int imageHeight)
    {
        Image image = null;
        using (Bitmap result = new Bitmap(imageWidth, imageHeight, PixelFormat.Format32bppPArgb))
        {
            result.SetResolution(96, 96);

            using (Graphics graph = Graphics.FromImage(result))
            {
                IntPtr hdc = graph.GetHdc();
                RectangleF Rect = new RectangleF(0, 0, imageWidth, imageHeight);
                image = new Metafile(memoryStream, hdc, Rect, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                // The device context is released before the temporary bitmap and Graphics are
                // disposed; the returned metafile does not depend on them.
                graph.ReleaseHdc(hdc);
            }
        }
        return image;
    }

    /// <summary>
    /// Creates a premultiplied-alpha bitmap that is tagged with the requested DPI, so that its
    /// physical size matches the print resolution.
    /// </summary>
    public static Bitmap CreateBitmap(int imageWidth, int imageHeight, int horizontalRes, int verticalRes)
    {
        Bitmap result = new Bitmap(imageWidth, imageHeight, PixelFormat.Format32bppPArgb);
        result.SetResolution(horizontalRes, verticalRes);
        return result;
    }

    /// <summary>
    /// Same as CreateMetafile, but the reference bitmap carries the given resolution instead of 96
    /// dpi.
    /// </summary>
    public static Image CreateMetafileWithDpi(Stream stream, int imageWidth, int imageHeight,
     int horizontalRes, int verticalRes)
    {
        Image image = null;
        using (Bitmap result = new Bitmap(imageWidth, imageHeight, PixelFormat.Format32bppPArgb))
        {
            result.SetResolution(horizontalRes, verticalRes);

            using (Graphics graph = Graphics.FromImage(result))
            {
                IntPtr hdc = graph.GetHdc();
                RectangleF Rect = new RectangleF(0, 0, imageWidth, imageHeight);
                image = new Metafile(stream, hdc, Rect, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                graph.ReleaseHdc(hdc);
            }
        }
        return image;
    }

    #region Resource

    /// <summary>
    /// A page box holds two corner coordinates, so width and height are differences; e.g. [0 0 612
    /// 792] gives (0, 0, 612, 792).
    /// </summary>
    internal RectangleF ComputePageBounds(PdfPageBase page)
    {
        PdfArray preferredBox = null;
        PdfArray fallbackBox = page.Dictionary.jrc(page.CrossTable, "MediaBox", "MediaBox") as PdfArray;
        // A failed CropBox lookup is ignored so that MediaBox can be used instead.
        try
        {
            preferredBox = page.Dictionary.jrc(page.CrossTable, "CropBox", "CropBox") as PdfArray;
        }
        catch
        {
        }

        PdfArray pArray = preferredBox != null ? preferredBox : fallbackBox;

        float left = StreamDecoder.pkv(pArray.GetItemAt(0)).adln();
        float top = StreamDecoder.pkv(pArray.GetItemAt(1)).adln();
        float width = StreamDecoder.pkv(pArray.GetItemAt(2)).adln() - left;
        float height = StreamDecoder.pkv(pArray.GetItemAt(3)).adln() - top;
        return new RectangleF(left, top, width, height);
    }

    /// <summary>
    /// Parses the page content only when it is requested and none is loaded yet, then sets the page
    /// size and render size from the page box and rotation; errors are recorded, not thrown.
    /// </summary>
    internal void LoadPage(PdfPageBase page, bool loadContent)
    {
        try
        {
            if (loadContent && (this.pageLayers == null || this.pageLayers.xhr() == 0))
            {
                // Pages that belong to a PdfNewDocument get dmw called with that document before
                // their content is written out.
                if ((page is PdfNewPage) && (page.Document is PdfNewDocument))
                {
                    (page as PdfNewPage).dmw(page.Document as PdfNewDocument);
                }

                this.resources = ResourceFactory.ahlg().ahlg(page);

                using (MemoryStream pageStream = new MemoryStream())
                {
                    // The page content is written to a stream and parsed into the operation list
                    // used by all painting methods.
                    page.PageLayers.dkn(pageStream);
                    pageStream.Position = 0;

                    ContentParser parser = new ContentParser(pageStream.ToArray());
                    this.pageLayers = parser.arof();
                }
            }

            if (this.m_pageSize == RectangleF.Empty)
            {
                this.m_pageSize = this.ComputePageBounds(page);
            }

            PdfUnitConvertor convertor = new PdfUnitConvertor();
            // Points are converted to pixels and rounded up, so a fractional pixel still gets a
            // full pixel.
            Size size = new Size(
                (int)Math.Ceiling(convertor.ConvertToPixels(this.m_pageSize.Width, PdfGraphicsUnit.Point)),
                (int)Math.Ceiling(convertor.ConvertToPixels(this.m_pageSize.Height, PdfGraphicsUnit.Point)));

            PdfPageRotateAngle rotateAngle = this.m_keepPageRotation ? this.Rotation : this.Page.Rotation;

            switch (rotateAngle)
            {
                case PdfPageRotateAngle.RotateAngle0:
                case PdfPageRotateAngle.RotateAngle180:
                    RenderWidth = size.Width;
                    RenderHeight = System.Math.Abs(size.Height);

                    m_pageWidth = this.m_pageSize.Width;
                    m_pageHeight = System.Math.Abs(this.m_pageSize.Height);
                    break;

                // A quarter-turn rotation swaps width and height for both the pixel size and the
                // point size.
                case PdfPageRotateAngle.RotateAngle90:
                case PdfPageRotateAngle.RotateAngle270:
                    RenderWidth = size.Height;
                    RenderHeight = size.Width;

                    m_pageWidth = this.m_pageSize.Height;
                    m_pageHeight = this.m_pageSize.Width;
                    break;
            }
        }
        catch (Exception x) { m_strErrorLog = x.StackTrace; }
    }
    #endregion

    #endregion

    #region Implicity interface image

    /// <summary>
    /// Same as RenderAll with the special-layer translation off.
    /// </summary>
    public Image[] Render(bool fetch, ref List<RectangleF> locations)
    {
        return this.RenderAll(false, fetch, ref locations);
    }

    /// <summary>
    /// Get pdf content images recursively if fetch = true
    /// </summary>
    public Image[] RenderAll(bool translateSpecialLayer, bool fetch, ref List<RectangleF> locations)
    {
        //create null graphics
        Image image1 = new Bitmap(1, 1);
        // The painter needs a Graphics, so a 1x1 bitmap serves as a throwaway surface.
        Graphics graph = Graphics.FromImage(image1);
        PageLayerPainter pdf = new PageLayerPainter(pageLayers, resources, graph, this, true);
        List<Image> iProtocol = pdf.xcn(translateSpecialLayer, fetch, ref locations);
        graph.Dispose();

        if (this.m_pPdfPage != null)
        {
            GraphicsState4 canvasState = this.m_pPdfPage.Canvas.cel.Invoke();
            Dictionary<IEnabledCheck, PdfName> entries = canvasState.jrz();
            foreach (IEnabledCheck key in entries.Keys)
            {
                if (key is ContentStream)
                {
                    PageImageRenderer imageRenderer = new PageImageRenderer(pdf, key);
                    imageRenderer.armq = fetch;
                    Image image = imageRenderer.arnj();
                    iProtocol.Add(image);
                    // Adds an empty location so that each image appended here also has a matching
                    // entry in locations.
                    locations.Add(default(RectangleF));
                }
            }
        }

        if (iProtocol == null || iProtocol.Count <= 0)
        {
            return null;
        }

        return iProtocol.ToArray();
    }

    /// <summary>
    /// Loads content if it is missing or empty; returns false if loading left pageLayers null,
    /// otherwise true only when xhr() is at most 2.
    /// </summary>
    public bool IsReady()
    {
        if (PageLayers == null || PageLayers.xhr() == 0)
        {
            this.LoadPage(this.m_pPdfPage, true);
        }

        if (this.pageLayers == null)
        {
            return false;
        }

        return this.pageLayers.xhr() <= 2;
    }

    #endregion

    #region Distroy
    public void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases owned objects only when disposing is true; the finalizer path just marks the
    /// instance as disposed, and any later call does nothing.
    /// </summary>
    public void ReleaseResources(bool disposing)
    {
        if (!this.m_disposed)
        {
            if (disposing)
            {
                if (this.m_pImageSafari != null)
                {
                    this.m_pImageSafari.Dispose();
                    this.m_pImageSafari = null;
                }

                if (m_semaphore != null)
                {
                    m_semaphore.Close();
                    m_semaphore = null;
                }

                this.m_pPdfPage = null;

                if (this.resources != null)
                {
                    // Disposes each resource entry's swv object before clearing the store, so
                    // nothing is dropped while still holding resources.
                    foreach (object value in this.resources.anes().Values)
                    {
                        DisposableEntry entry = value as DisposableEntry;
                        if (entry != null && entry.swv != null)
                        {
                            entry.swv.Dispose();
                        }
                    }
                    this.resources.anes().Clear();
                    this.resources = null;
                }

                if (this.pageLayers != null)
                {
                    // Each parsed operation is disposed before the list itself is cleared.
                    foreach (ContentOperation operation in this.pageLayers)
                    {
                        operation.Dispose();
                    }
                    this.pageLayers.xhq();
                    this.pageLayers = null;
                }

                if (this.renderedImage != null)
                {
                    this.renderedImage.Dispose();
                    this.renderedImage = null;
                }

                if (this.m_g != null)
                {
                    this.m_g.Dispose();
                }
            }

            this.m_disposed = true;
        }
    }

    /// <summary>
    /// The finalizer passes false, so managed objects are not touched during finalization.
    /// </summary>
    ~PageRenderer()
    {
        ReleaseResources(false);
    }
    #endregion
}
