/*
 * Keeps one PDF page's parsed content and a cached rendered picture of it, and draws that picture
 * onto a caller's graphics. The constructor stores the page and its rotation. LoadPage parses the
 * page content into Layers and the form resources into Resources, works out the page box, and
 * sizes the pixel bounds, swapping width and height for 90 and 270 degree rotations.
 * ComputeScaleFactor, CreateThumbnail and GenerateImage each return at once when RenderedImage is
 * already set; otherwise they load the page if needed, render it, and store the result there. Both
 * draw methods call ComputeScaleFactor before drawing, so a picture exists by the time DrawImage
 * runs.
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
using LanvoDex.Actions;
using LanvoDex.General.Find;
using LanvoDex.Graphics;

/// <summary>
/// Renders a PDF page into an image.
/// </summary>
internal class PageImage : IDisposable
{
    /// <summary>
    /// Starts with one free slot out of a maximum of one; Dispose closes it and sets the field to
    /// null.
    /// </summary>
    private System.Threading.Semaphore semaphore = new Semaphore(1, 1);
    /// <summary>
    /// Holds the stack trace of the last exception caught by a draw method or LoadPage; no method
    /// here sets it back to null, so after one failure every later draw call ends by resetting the
    /// caller's transform.
    /// </summary>
    private string lastError;
    private PdfPageBase page;
    /// <summary>
    /// Parsed content operations of the page; null until LoadPage parses them, which the render
    /// methods trigger on demand.
    /// </summary>
    internal ClipRegion Layers;
    /// <summary>
    /// Form-field resources read by LoadPage; Dispose disposes the font entries it holds and clears
    /// it.
    /// </summary>
    internal PropertyDictionary Resources;
    /// <summary>
    /// Passed to FindText as its third argument when search hits are looked up.
    /// </summary>
    private bool mirrored = false;
    /// <summary>
    /// An empty value turns off highlighting in DrawPageWithOffset.
    /// </summary>
    private string searchText = string.Empty;
    private double pageScale = 1.0;
    /// <summary>
    /// Set from page.Rotation by the constructor; LoadPage uses it only when useCropBox is true and
    /// otherwise reads the page's own rotation.
    /// </summary>
    private PdfPageRotateAngle rotation;
    /// <summary>
    /// Records the zoom passed to the render call that last built RenderedImage.
    /// </summary>
    private float zoom;
    private Color highlightColor;
    private System.Drawing.Graphics graphics;
    /// <summary>
    /// One pen shared by all instances; its width is the x position of the drawn image and the
    /// margin taken off backgrounds and frames.
    /// </summary>
    private static System.Drawing.Pen borderPen;
    /// <summary>
    /// Page box in points; RectangleF.Empty means it has not been computed yet, and GetPageBounds
    /// and LoadPage fill it once.
    /// </summary>
    private RectangleF pageBounds;
    /// <summary>
    /// Page height in points after the rotation swap done in LoadPage.
    /// </summary>
    private float pageHeight;
    private float pageWidth;
    /// <summary>
    /// Pixel rectangle of the page picture; its width and height are the image size, its X shifts
    /// the drawing and its Y is the vertical draw position.
    /// </summary>
    private System.Drawing.Rectangle bounds;
    /// <summary>
    /// Bitmap created by CreateGraphics; Dispose releases it.
    /// </summary>
    private System.Drawing.Bitmap bitmap;
    /// <summary>
    /// Cache of the rendered page; while it is non-null the render methods do no work.
    /// </summary>
    internal System.Drawing.Image RenderedImage;
    private bool useCropBox;
    private bool disposed;

    internal void SetMirrored(bool value)
    {
        mirrored = value;
    }

    internal bool GetMirrored()
    {
        return mirrored;
    }

    internal void SetSearchText(string value)
    {
        searchText = value;
    }

    internal string GetSearchText()
    {
        return searchText;
    }

    internal void SetHighlightColor(Color value)
    {
        highlightColor = value;
    }

    internal Color GetHighlightColor()
    {
        return highlightColor;
    }

    /// <summary>
    /// Draws the page image scaled to the given factor.
    /// </summary>
    /// <param name="graphics">Graphics to draw the image on.</param>
    /// <param name="scale">Scale factor.</param>
    /// <param name="offset">Whether to shift the drawing by one pixel.</param>
    /// <param name="targetWidth">Width used to center the image.</param>
    public void DrawPageImage(System.Drawing.Graphics graphics, float scale, bool offset, int targetWidth)
    {
        // The thread culture is switched to invariant for the whole draw, and the finally block
        // puts the caller's culture back even when drawing throws.
        CultureInfo o = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            // The one-pixel shift is applied before Save, so it is not undone by Restore and stays
            // on the caller's graphics.
            if (offset)
            {
                graphics.TranslateTransform(1f, 1f);
            }
            // Draw the image on the graphics context.
            ComputeScaleFactor(false, scale, false);
            System.Drawing.Drawing2D.GraphicsState ct = graphics.Save();
            graphics.ScaleTransform(scale, scale);
            graphics.TranslateTransform((float)GetBounds().Left, 0);
            // Centers the picture in targetWidth. Because ScaleTransform is already in effect, the
            // shift is scaled again: target 800, image 600 and scale 0.5 give cu = 50, which moves
            // the picture 25 device pixels. A target narrower than the image gives a negative
            // value, and no shift is applied.
            float cu = (float)(targetWidth - GetImageWidth()) * scale / 2f;
            if (cu > 0f)
            {
                graphics.TranslateTransform(cu, 0f);
            }
            // Drawn at its own size, so only the scale transform sets how big it appears.
            graphics.DrawImage(RenderedImage, borderPen.Width, GetBounds().Y);
            graphics.Restore(ct);
        }
        catch (Exception ex)
        {
            lastError = ex.StackTrace;
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = o;
        }
        // After a caught error the caller's transform is cleared and replaced by a plain one-pixel
        // shift, whatever offset was.
        if (lastError != null)
        {
            graphics.ResetTransform();
            graphics.TranslateTransform(1f, 1f);
        }
    }

    /// <summary>
    /// Draws the page image and highlights the search text.
    /// </summary>
    /// <param name="graphics">Graphics to draw the image on.</param>
    /// <param name="zoom">Zoom of the view.</param>
    /// <param name="scale">Scale factor used to render the image.</param>
    /// <param name="offset">Whether to shift the drawing by one pixel.</param>
    /// <param name="targetWidth">Width of the target area.</param>
    /// <param name="highQuality">Whether to render in high quality.</param>
    public void DrawPageWithOffset(System.Drawing.Graphics graphics, float zoom, float scale, bool offset, int targetWidth, bool highQuality)
    {
        CultureInfo o = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            if (offset)
            {
                graphics.TranslateTransform(1f, 1f);
            }
            // Draw the image on the graphics context.
            ComputeScaleFactor(false, scale, highQuality);
            System.Drawing.Drawing2D.GraphicsState savedState = graphics.Save();
            graphics.TranslateTransform((float)GetBounds().Left, 0);
            // Unlike DrawPageImage, no scale transform is set; the picture is stretched to the
            // bounds width and height instead.
            graphics.DrawImage(RenderedImage, borderPen.Width, GetBounds().Y, GetBounds().Width, GetBounds().Height);
            if (!string.IsNullOrEmpty(GetSearchText()))
            {
                // Highlights are drawn inside the saved state with the same offsets as the
                // picture, so they line up with it.
                DrawSearchHighlights(graphics, GetSearchText(), borderPen.Width, GetBounds().Y);
            }
            graphics.Restore(savedState);
        }
        catch (Exception ex)
        {
            lastError = ex.StackTrace;
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = o;
        }
        if (lastError != null)
        {
            graphics.ResetTransform();
            graphics.TranslateTransform(1f, 1f);
        }
    }

    private void DrawSearchHighlights(System.Drawing.Graphics graphics, string text, float offsetX, float offsetY)
    {
        // Searches the page for the text, with the mirrored flag passed as the third argument.
        PdfTextFindCollection pdfTextFindCollection = GetPage().FindText(text, false, GetMirrored());
        PdfTextFind pdfTextFind = null;

        PdfUnitConvertor pdfUnitConvertor = new PdfUnitConvertor();
        SolidBrush brush = new SolidBrush(GetHighlightColor());
        float x;
        float y;
        float width;
        float height = 0.0f;

        // Each hit's position and size are converted from points to pixels and filled as one
        // rectangle in the highlight color.
        for (int index = 0; index < pdfTextFindCollection.Finds.Length; ++index)
        {
            pdfTextFind = pdfTextFindCollection.Finds[index];

            System.Drawing.Drawing2D.GraphicsState state = graphics.Save();

            x = pdfUnitConvertor.ConvertToPixels(pdfTextFind.Position.X, PdfGraphicsUnit.Point);
            y = pdfUnitConvertor.ConvertToPixels(pdfTextFind.Position.Y, PdfGraphicsUnit.Point);
            width = pdfUnitConvertor.ConvertToPixels(pdfTextFind.Size.Width, PdfGraphicsUnit.Point);
            height = pdfUnitConvertor.ConvertToPixels(pdfTextFind.Size.Height, PdfGraphicsUnit.Point);

            // Each translation happens inside its own Save and Restore, so the offsets do not add
            // up from one hit to the next; the extra 3 pixels move every box down.
            graphics.TranslateTransform(offsetX, offsetY + 3.0f);
            graphics.FillRectangles(brush, new RectangleF[1] { new RectangleF(x, y, width, height) });

            graphics.Restore(state);
        }
    }

    public bool GetUseCropBox()
    {
        return this.useCropBox;
    }

    public void SetUseCropBox(bool value)
    {
        this.useCropBox = value;
    }

    public float GetPageHeight()
    {
        return pageHeight;
    }

    public float GetPageWidth()
    {
        return pageWidth;
    }

    public System.Drawing.Rectangle GetBounds()
    {
        return bounds;
    }

    public void SetBounds(System.Drawing.Rectangle value)
    {
        // A negative height is turned into a positive one with the top edge moved up: (0, 100, 50,
        // -30) becomes (0, 70, 50, 30).
        if (value.Height < 0)
            bounds = new System.Drawing.Rectangle(value.X, value.Y + value.Height, value.Width, -value.Height);
        else
            bounds = value;
    }

    public int GetBoundsWidth()
    {
        return bounds.Width;
    }

    public void SetBoundsWidth(int value)
    {
        bounds.Width = value;
    }

    /// <summary>
    /// Creates a bitmap of the image size and returns its graphics.
    /// </summary>
    /// <returns>Graphics of the new bitmap.</returns>
    public System.Drawing.Graphics CreateGraphics()
    {
        // The bitmap takes its size from the current bounds, so those must be nonzero; each call
        // replaces the stored bitmap and graphics, and Dispose releases only the last ones.
        bitmap = new System.Drawing.Bitmap(GetImageWidth(), GetImageHeight());
        graphics = System.Drawing.Graphics.FromImage(bitmap);
        return graphics;
    }

    internal ClipRegion GetLayers()
    {
        return Layers;
    }

    internal PropertyDictionary GetResources()
    {
        return Resources;
    }

    internal RectangleF GetPageBounds()
    {
        // Computed on first use; ComputePageBounds throws if the page has no usable box, and this
        // method does not catch it.
        if (pageBounds == RectangleF.Empty)
        {
            pageBounds = ComputePageBounds(GetPage());
        }
        return pageBounds;
    }

    /// <summary>
    /// Gets the rotation of the page.
    /// </summary>
    public PdfPageRotateAngle GetRotation()
    {
        return rotation;
    }

    /// <summary>
    /// Sets the rotation of the page.
    /// </summary>
    public void SetRotation(PdfPageRotateAngle value)
    {
        rotation = value;
    }

    public int GetImageWidth()
    {
        // Reads the same field as GetBoundsWidth.
        return bounds.Width;
    }

    /// <summary>
    /// Sets the width of the image.
    /// </summary>
    public void SetImageWidth(int value)
    {
        this.bounds.Width = value;
    }

    public int GetImageHeight()
    {
        return bounds.Height;
    }

    /// <summary>
    /// Sets the height of the image.
    /// </summary>
    public void SetImageHeight(int value)
    {
        this.bounds.Height = value;
    }

    internal PdfPageBase GetPage()
    {
        return page;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PageImage"/> class.
    /// </summary>
    /// <param name="page">The page to render.</param>
    public PageImage(PdfPageBase page)
    {
        // Sizes stay zero until LoadPage or SetBounds runs; the constructor only copies the page
        // rotation.
        this.page = page;
        SetRotation(page.Rotation);
    }

    /// <summary>
    /// Renders the page into a metafile image.
    /// </summary>
    /// <returns>The scale divisor, always 0.</returns>
    internal int CreateThumbnail()
    {
        // A cached picture is kept; this method always returns 0.
        if (RenderedImage != null)
        {
            return 0;
        }
        // The size is read before the on-demand LoadPage below, so bounds must already have been
        // set by an earlier LoadPage or SetBounds call.
        int height = GetBounds().Height;
        int width = GetBounds().Width;
        RectangleF cropArea = new RectangleF(0f, 0f, width, height);
        // The metafile records into a new memory stream that the image keeps.
        System.Drawing.Image image = CreateMetafile(new MemoryStream(), (int)cropArea.Width, (int)cropArea.Height);
        using (var canvas = System.Drawing.Graphics.FromImage(image))
        {
            canvas.SmoothingMode = SmoothingMode.AntiAlias;
            FillBackground(canvas, cropArea);
            // Clipping to the frame keeps drawing from spilling outside the page area.
            canvas.SetClip(cropArea, CombineMode.Replace);
            if (Layers == null)
            {
                LoadPage(page, true);
            }
            // render
            using (var operation = new ImageDrawOperation(Layers, Resources, canvas, this, true))
            {
                operation.xeq();
            }
        }
        // Stored only after drawing is done, so a failed render leaves the cache empty and the
        // next call tries again.
        RenderedImage = image;
        return 0;
    }

    /// <summary>
    /// Renders the page into a metafile image, shrinking pages that are too large.
    /// </summary>
    /// <returns>The scale divisor that was applied, or 0.</returns>
    internal int ComputeScaleFactor(bool drawWatermark, float zoom, bool highQuality)
    {
        int scale = 0;
        if (RenderedImage != null)
        {
            return scale;
        }
        int height = GetBounds().Height;
        int width = GetBounds().Width;
        // Pages wider or taller than 10000 pixels are shrunk by an integer divisor: 12000 by 8000
        // gives max(2, 1) = 2, so the metafile is 6000 by 4000. A side of exactly 10000 is not
        // shrunk.
        if (width > 10000 || height > 10000)
        {
            scale = Math.Max(width / 5000, height / 5000);
        }
        if (scale > 0)
        {
            width /= scale;
            height /= scale;
        }
        RectangleF cropArea = new RectangleF(0f, 0f, width, height);
        System.Drawing.Image image = CreateMetafile(new MemoryStream(), (int)cropArea.Width, (int)cropArea.Height);
        using (var canvas = System.Drawing.Graphics.FromImage(image))
        {
            canvas.SmoothingMode = SmoothingMode.AntiAlias;
            FillBackground(canvas, cropArea);
            canvas.SetClip(cropArea, CombineMode.Replace);
            if (scale > 0)
            {
                // Content is still drawn in full-size coordinates; this transform shrinks it into
                // the smaller metafile.
                canvas.ScaleTransform(1f / scale, 1f / scale);
            }
            if (Layers == null)
            {
                LoadPage(page, true);
            }
            // render
            using (var operation = new ImageDrawOperation(Layers, Resources, canvas, this, true))
            {
                // The quality flag is applied to the operation before it runs.
                operation.xcz(highQuality);
                operation.xeq();
            }
            // The watermark is drawn after the content, so it lies on top.
            if (drawWatermark)
            {
                DrawWatermark(canvas);
            }
        }
        this.zoom = zoom;
        RenderedImage = image;
        return scale;
    }

    /// <summary>
    /// Renders the page into a bitmap with the given resolution.
    /// </summary>
    internal void GenerateImage(bool drawWatermark, float zoom, int dpiX, int dpiY)
    {
        if (RenderedImage != null)
        {
            return;
        }
        // Pixel sizes are converted from 96 dpi to the requested resolution. With bounds 600 wide,
        // pen width 1 and 192 dpi, the filled and clipped width is (600 - 2) * 2 = 1196, while the
        // bitmap is 600 * 2 = 1200 wide. Columns beyond cropArea get no white fill and no content.
        RectangleF cropArea = new RectangleF(
            0f,
            0f,
            (int)((GetBounds().Width - (int)borderPen.Width * 2) * dpiX / 96.0),
            (int)(GetBounds().Height * dpiY / 96.0));
        // The bitmap height is converted the same way, with nothing taken off for the pen.
        System.Drawing.Bitmap image = CreateBitmap((int)(GetBounds().Width * dpiX / 96.0),
                                                  (int)(GetBounds().Height * dpiY / 96.0), dpiX, dpiY);
        using (var canvas = System.Drawing.Graphics.FromImage(image))
        {
            canvas.SmoothingMode = SmoothingMode.AntiAlias;
            FillBackground(canvas, cropArea);
            canvas.SetClip(cropArea, CombineMode.Replace);
            if (Layers == null)
            {
                LoadPage(page, true);
            }
            // render
            using (var operation = new ImageDrawOperation(Layers, Resources, canvas, this, true))
            {
                operation.xeq();
            }
            if (drawWatermark)
            {
                DrawWatermark(canvas);
            }
        }
        this.zoom = zoom;
        // Stored as the cache, so later calls with another resolution return without rendering
        // again.
        RenderedImage = image;
    }

    /// <summary>
    /// Creates an empty metafile of the given size at 96 dpi.
    /// </summary>
    public static System.Drawing.Image CreateMetafile(Stream stream, int width, int height)
    {
        System.Drawing.Image image;
        // A temporary 96-dpi bitmap supplies the device context the metafile needs. The handle is
        // released before that bitmap and its graphics are disposed, and the metafile records in
        // pixels over the given frame.
        using (var reference = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb))
        {
            reference.SetResolution(96f, 96f);
            using (var referenceGraphics = System.Drawing.Graphics.FromImage(reference))
            {
                IntPtr hdc = referenceGraphics.GetHdc();
                RectangleF frame = new RectangleF(0f, 0f, width, height);
                // EmfPlusDual makes the metafile hold both EMF+ and plain EMF records.
                image = new Metafile(stream, hdc, frame, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                referenceGraphics.ReleaseHdc(hdc);
            }
        }
        return image;
    }

    /// <summary>
    /// Creates a bitmap with the given size and resolution.
    /// </summary>
    public static System.Drawing.Bitmap CreateBitmap(int width, int height, int dpiX, int dpiY)
    {
        // 32-bit premultiplied ARGB; the resolution set here is what the returned bitmap reports.
        System.Drawing.Bitmap image = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
        image.SetResolution(dpiX, dpiY);
        return image;
    }

    /// <summary>
    /// Creates an empty metafile of the given size and resolution.
    /// </summary>
    public static System.Drawing.Image CreateMetafileWithResolution(Stream stream, int width, int height, int dpiX, int dpiY)
    {
        System.Drawing.Image image = null;
        // Same steps as CreateMetafile, except the reference bitmap takes the given resolution
        // instead of 96 dpi.
        using (var reference = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb))
        {
            reference.SetResolution(dpiX, dpiY);
            using (var referenceGraphics = System.Drawing.Graphics.FromImage(reference))
            {
                IntPtr hdc = referenceGraphics.GetHdc();
                RectangleF frame = new RectangleF(0f, 0f, width, height);
                image = new Metafile(stream, hdc, frame, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                referenceGraphics.ReleaseHdc(hdc);
            }
        }
        return image;
    }

    #region Helpers

    private void DrawWatermark(System.Drawing.Graphics graphics)
    {
        // Resetting to the identity matrix places the watermark at a fixed device position,
        // unaffected by any shrink transform set on the canvas.
        graphics.Transform = new Matrix();
        string text = PdfNamedAction.b("狂䵞䕠呢橤唦熨", 17);
        float fontSize = 10;
        float x = 10;
        float y = 00;
        PointF point = new PointF(x, y);
        // The same PdfNamedAction.b call gives both the drawn text and the font family name, drawn
        // at 10 points in red.
        graphics.DrawString(text, new System.Drawing.Font(PdfNamedAction.b("狂䵞䕠呢橤唦熨", 17), fontSize), Brushes.Red, point);
    }

    private void DrawPageFrame(System.Drawing.Graphics graphics)
    {
        Rectangle frame = GetBounds();
        // The frame is shrunk by the pen width so its outline stays inside the bounds.
        frame.Width -= (int)borderPen.Width;
        frame.Height -= (int)borderPen.Width;
        System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
        // Shifting by minus Left cancels the bounds X, and the saved state keeps that shift from
        // reaching the caller.
        graphics.TranslateTransform(-GetBounds().Left, 0);
        graphics.FillRectangle(Brushes.White, frame);
        graphics.DrawRectangle(borderPen, frame);
        graphics.Restore(state);
        return;
    }

    private void DrawShadow(System.Drawing.Graphics graphics, RectangleF area)
    {
        System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
        graphics.InterpolationMode = InterpolationMode.Low;
        graphics.SmoothingMode = SmoothingMode.None;
        graphics.CompositingQuality = CompositingQuality.HighSpeed;
        graphics.TranslateTransform(-GetBounds().Left, 0);
        // Two 4-pixel black strips, one along the right edge and one along the bottom, each set 4
        // pixels in from the top or left corner.
        RectangleF shadow = new RectangleF(area.Right, area.Top + 4, 4, area.Height - 4);
        graphics.FillRectangle(Brushes.Black, shadow);
        shadow = new RectangleF(area.Left + 4, area.Bottom, area.Width, 4);
        graphics.FillRectangle(Brushes.Black, shadow);
        graphics.Restore(state);
    }

    private void FillBackground(System.Drawing.Graphics graphics, RectangleF area)
    {
        // area is a copy, so the caller's rectangle does not change. Width loses the pen width
        // plus Left and height loses the pen width: (0, 0, 600, 800) with pen width 1 fills 599 by
        // 799.
        area.Width -= (int)borderPen.Width + area.Left;
        area.Height -= (int)borderPen.Width;
        graphics.FillRectangle(Brushes.White, area);
    }

    private void RenderToBitmap()
    {
        // Each CreateGraphics call allocates a fresh bitmap from the current bounds and stores it
        // in the bitmap field.
        DrawPageFrame(CreateGraphics());
        ImageDrawOperation operation = new ImageDrawOperation(Layers, Resources, CreateGraphics(), this, true);
        operation.xeq();
    }

    /// <summary>
    /// Calculates the box of the page.
    /// </summary>
    /// <param name="page">The page.</param>
    /// <returns>The page box.</returns>
    internal RectangleF ComputePageBounds(PdfPageBase page)
    {
        int i = 2;
        PdfArray box = null;
        // This first lookup is outside the try, so its exceptions propagate; the second lookup's
        // exceptions are swallowed, and its result is used when non-null.
        PdfArray fallback = page.Dictionary.jrl(page.CrossTable, PdfNamedAction.b("？┩暳捵湧", i), PdfNamedAction.b("？┩暳捵湧", i)) as PdfArray;
        try
        {
            box = page.Dictionary.jrl(page.CrossTable, PdfNamedAction.b("？┩暳捵湧", i), PdfNamedAction.b("？┩暳捵湧", i)) as PdfArray;
        }
        catch
        {
        }
        PdfArray array = box != null ? box : fallback;
        PdfUnitConvertor unitCvtr = new PdfUnitConvertor();
        // The four entries are read as two corners, and width and height are the differences: [0,
        // 0, 612, 792] gives (0, 0, 612, 792). If neither lookup gave an array, reading the
        // entries throws.
        float left = ContentTextUtil.AsPdfAction(array.aown(0)).admg();
        float top = ContentTextUtil.AsPdfAction(array.aown(1)).admg();
        float width = ContentTextUtil.AsPdfAction(array.aown(2)).admg() - left;
        float height = ContentTextUtil.AsPdfAction(array.aown(3)).admg() - top;
        return new RectangleF(left, top, width, height);
    }

    internal void LoadPage(PdfPageBase pdfPage, bool reload)
    {
        try
        {
            // Content is parsed only on a reload when Layers is null or Layers.xih() returns zero,
            // so a page that is already parsed is not parsed again.
            if (reload && (Layers == null || Layers.xih() == 0))
            {
                if (pdfPage is PdfNewPage && pdfPage.Document is PdfNewDocument)
                {
                    (pdfPage as PdfNewPage).dmp(pdfPage.Document as PdfNewDocument);
                }
                // Resources are replaced on every parse, before the content stream is read.
                Resources = FormFieldAppearanceBuilder.GetInstance().ReadFormFields(pdfPage);
                using (var stream = new MemoryStream())
                {
                    // The page layers are written to a memory stream and rewound, and the stream
                    // bytes are handed to ContentStreamParser.
                    pdfPage.PageLayers.dkk(stream);
                    stream.Position = 0;
                    var content = new ContentStreamParser(stream.ToArray());
                    Layers = content.ParseOperations();
                }
            }

            // The page box is computed once, and later calls reuse it.
            if (pageBounds == RectangleF.Empty)
            {
                pageBounds = ComputePageBounds(pdfPage);
            }
            PdfUnitConvertor convertor = new PdfUnitConvertor();
            // Converted sizes are rounded up, so a width of 816.2 pixels becomes 817.
            System.Drawing.Size size = new System.Drawing.Size(
                (int)Math.Ceiling(convertor.ConvertToPixels(pageBounds.Width, PdfGraphicsUnit.Point)),
                (int)Math.Ceiling(convertor.ConvertToPixels(pageBounds.Height, PdfGraphicsUnit.Point)));
            // Which rotation is used depends on useCropBox; both come from the page unless
            // SetRotation changed the stored one.
            PdfPageRotateAngle angle = useCropBox ? this.GetRotation() : GetPage().Rotation;

            switch (angle)
            {
                case PdfPageRotateAngle.RotateAngle0:
                case PdfPageRotateAngle.RotateAngle180:
                    SetImageWidth(size.Width);
                    // Math.Abs keeps a page box with negative height from giving a negative image
                    // height.
                    SetImageHeight(Math.Abs(size.Height));
                    pageWidth = pageBounds.Width;
                    pageHeight = Math.Abs(pageBounds.Height);
                    break;
                case PdfPageRotateAngle.RotateAngle90:
                case PdfPageRotateAngle.RotateAngle270:
                    // For quarter turns, width and height are swapped in both the pixel size and
                    // the point size.
                    SetImageWidth(size.Height);
                    SetImageHeight(size.Width);
                    pageWidth = pageBounds.Height;
                    pageHeight = pageBounds.Width;
                    break;
            }
        }
        catch (Exception ex)
        {
            // On failure the error is recorded and the sizes keep their earlier values.
            lastError = ex.StackTrace;
        }
    }

    /// <summary>
    /// Renders the images of the page.
    /// </summary>
    /// <returns>Rendered images, or null when there are none.</returns>
    public System.Drawing.Image[] RenderImages(bool flag, ref System.Collections.Generic.List<RectangleF> imageBounds)
    {
        // Same as RenderImagesWithFlags with the first flag false.
        return RenderImagesWithFlags(false, flag, ref imageBounds);
    }

    /// <summary>
    /// Renders the images of the page.
    /// </summary>
    /// <returns>Rendered images, or null when there are none.</returns>
    public Image[] RenderImagesWithFlags(bool primaryFlag, bool secondaryFlag, ref List<RectangleF> imageBounds)
    {
        // The 1-by-1 bitmap only gives the operation a graphics object to work with; it is not
        // part of the result.
        Image dummyImage = new Bitmap(1, 1);
        var dummyGr = System.Drawing.Graphics.FromImage(dummyImage);
        var operation = new ImageDrawOperation(Layers, Resources, dummyGr, this, true);
        List<Image> returnList = operation.xdd(primaryFlag, secondaryFlag, ref imageBounds);
        dummyGr.Dispose();
        if (page != null)
        {
            ResourceTable resourceTable = page.Canvas.ceb.Invoke();
            Dictionary<IVisibility, PdfName> entries = resourceTable.jsi();
            System.Drawing.Image image = null;
            foreach (IVisibility reference in entries.Keys)
            {
                // Each PdfStream key in the page's resource table is decoded into a preview image,
                // with the second flag setting transparency.
                if (reference is PdfStream)
                {
                    ImageDecoder2 decoder = new ImageDecoder2(operation, reference);
                    decoder.SetTransparent(secondaryFlag);
                    image = decoder.RenderPreview();
                    returnList.Add(image);
                    // An empty rectangle is added for each decoded image, so every image added
                    // here has a matching entry in imageBounds.
                    imageBounds.Add(default(RectangleF));
                }
            }
        }
        // An empty result gives null rather than an empty array.
        if (returnList == null || returnList.Count <= 0)
        {
            return null;
        }
        return returnList.ToArray();
    }

    public bool HasFewLayers()
    {
        // Loads the content on demand, the same way the render methods do.
        if (GetLayers() == null || GetLayers().xih() == 0)
        {
            LoadPage(page, true);
        }
        // Layers can still be null if loading failed, and that counts as false.
        if (Layers == null)
        {
            return false;
        }
        return Layers.xih() <= 2;
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Releases all resources used by the <see cref="PageImage"/>.
    /// </summary> 
    public void Dispose()
    {
        // Suppressing finalization is safe here because the managed cleanup has already run.
        this.Dispose4(true);

        // Request the system not to call the finalizer method for the current object.
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases the unmanaged resources and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposeManagedResources">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    public void Dispose4(bool disposeManagedResources)
    {
        // Cleanup runs only on the first call; the flag is set afterwards whichever argument was
        // passed.
        if (!this.disposed)
        {
            if (disposeManagedResources)
            {
                if (this.bitmap != null)
                {
                    this.bitmap.Dispose();
                    bitmap = null;
                }
                if (semaphore != null)
                {
                    semaphore.Close();
                    semaphore = null;
                }
                page = null;
                if (Resources != null)
                {
                    // Dispose all cached fonts
                    foreach (object entry in Resources.Entries().Values)
                    {
                        FontResolver2 font = entry as FontResolver2;
                        if (font != null && font.sxl != null)
                        {
                            font.sxl.Dispose();
                        }
                    }
                    Resources.Entries().Clear();
                    Resources = null;
                }
                if (Layers != null)
                {
                    // Dispose all content commands
                    foreach (ContentOperation2 command in Layers)
                    {
                        command.Dispose();
                    }
                    Layers.xig();
                    Layers = null;
                }
                if (this.RenderedImage != null)
                {
                    RenderedImage.Dispose();
                    RenderedImage = null;
                }
                if (this.graphics != null)
                {
                    this.graphics.Dispose();
                }
            }
        }
        disposed = true;
    }

    /// <summary>
    /// Releases unmanaged resources before the <see cref="PageImage"/> is reclaimed.
    /// </summary>
    ~PageImage()
    {
        // With false, the managed branch is skipped, so the finalizer only marks the object as
        // disposed.
        Dispose4(false);
    }

    #endregion

    static PageImage()
    {
        // Runs once per process; Pen(Color) has a width of 1, the value that all pen-width offsets
        // and margins use.
        borderPen = new System.Drawing.Pen(Color.Black);
    }
}
