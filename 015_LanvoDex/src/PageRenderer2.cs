/*
 * Turns one PDF page into WPF drawing content and keeps that drawing for reuse. The constructor
 * sizes the page in pixels and reads its box rectangle. LoadPageContent then serialises the page
 * layers and parses them into an operator list (resources), builds a resource map (imageCache) and
 * recomputes pixel and point sizes for the rotation in use. Render or EnsureDrawing hands those
 * operators to an AppearanceWriter over a PdfGraphicsCanvas. ScaleDrawing scales the result from
 * points to pixels, and it is cached in cachedDrawing, which Render draws at the Bounds offset
 * under any search highlights. Render and LoadPageContent catch exceptions and record the stack
 * trace in lastError.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.General.Find;
using LanvoDex.General.Render.Graphics;

/// <summary>
/// The finalizer calls Release(false), which only sets the disposed flag, so the cached fonts,
/// operators and bitmap wrapper are released only through Dispose.
/// </summary>
internal class PageRenderer2 : IDisposable
{
    /// <summary>
    /// 异常
    /// </summary>
    private string lastError;

    private Semaphore semaphore = new Semaphore(1, 1);//信号灯

    /// <summary>
    /// 显示比例
    /// </summary>
    private double renderScale = 1;
    /// <summary>
    /// 文档源页面
    /// </summary>
    private PdfPageBase page;
    /// <summary>
    /// Parsed content-stream operators for the page. A null or empty collection makes
    /// LoadPageContent parse again, and Release disposes each operator.
    /// </summary>
    internal OperatorCollection resources;
    /// <summary>
    /// Resource map built by PageResourceCache for the page and passed to every AppearanceWriter;
    /// Release disposes the FontViewer of its FontLoader2 entries.
    /// </summary>
    internal PropertyBag3 imageCache;

    private string searchText = System.String.Empty;

    /// <summary>
    /// Starts as the page's own rotation; LoadPageContent uses this value instead of Page.Rotation
    /// only when includeAnnotations is true.
    /// </summary>
    private PdfPageRotateAngle rotation;

    private double zoom;

    private System.Windows.Media.Color backgroundColor;
    /// <summary>
    /// Passed to ShowBorder by EnsureDrawing, whereas Render always passes false.
    /// </summary>
    private bool useTransparency = true;
    /// <summary>
    /// Rect.Empty means the box has not been read yet; ReadCropBox fills it in the constructor and
    /// again lazily if it is reset.
    /// </summary>
    private System.Windows.Rect cropBox;
    /// <summary>
    /// Canvas the page operators are drawn onto; Render ends it and sets it to null once the
    /// drawing is cached, while EnsureDrawing keeps it.
    /// </summary>
    internal PdfGraphicsCanvas renderTarget;
    private static Pen borderPen = new Pen(new SolidColorBrush(Colors.Black), 1);
    /// <summary>
    /// Pixel placement of the page: X and Y are the offset Render translates by, Width and Height
    /// the pixel size the drawing is scaled to.
    /// </summary>
    private System.Windows.Rect bounds;
    /// <summary>
    /// Page size in points, the source size ScaleDrawing and FitDrawing divide the pixel size by.
    /// </summary>
    private double pageHeight;
    private double pageWidth;
    private bool contentLoaded;
    /// <summary>
    /// Pixel-scaled drawing of the whole page, built once and reused by every later Render.
    /// </summary>
    private System.Windows.Media.DrawingGroup cachedDrawing;
    private BitmapWrapper2 bitmapWrapper;
    private bool includeAnnotations;
    private bool disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="PageRenderer2"/> class.
    /// </summary>
    /// <param name="A_0">The PDF page.</param>
    public PageRenderer2(LanvoDex.PdfPageBase A_0)
    {
        page = A_0;
        this.Rotation = A_0.Rotation;
        contentLoaded = false;
        // Sizes are converted from points to pixels and truncated to int, so a converted width of
        // 816.7 becomes 816.
        var _pc = new PdfUnitConvertor();
        var _size = new Size(
            (int)_pc.ConvertToPixels(page.Size.Width, PdfGraphicsUnit.Point),
            (int)_pc.ConvertToPixels(page.Size.Height, PdfGraphicsUnit.Point)
            );
        this.Width = _size.Width;
        this.Height = _size.Height;
        pageWidth = page.Size.Width;
        pageHeight = page.Size.Height;
        // LoadPageContent later replaces Width, Height, pageWidth and pageHeight with values taken
        // from this box and the rotation.
        cropBox = ReadCropBox(Page);
    }

    /// <summary>
    /// Gets or sets the zoom.
    /// </summary>
    /// <value>The zoom.</value>
    internal double Zoom
    {
        get { return zoom; }
        set { zoom = value; }
    }

    /// <summary>
    /// Gets or sets the highlight string.
    /// </summary>
    /// <value>The highlight string.</value>
    internal string SearchText
    {
        get { return searchText; }
        set { searchText = value; }
    }

    /// <summary>
    /// Gets or sets the color of the Highlight.
    /// </summary>
    /// <value>The color of the Highlight.</value>
    internal System.Windows.Media.Color BackgroundColor
    {
        get { return backgroundColor; }
        set { backgroundColor = value; }
    }

    /// <summary>
    /// 渲染
    /// </summary>
    /// <param name="_dc">The _dc.</param>
    /// <param name="_text">The text to highlight.</param>
    /// <param name="_x">The x offset.</param>
    /// <param name="_y">The y offset.</param>
    private void DrawSearchHighlights(System.Windows.Media.DrawingContext _dc, string _text, float _x, float _y)
    {
        // FindText returns every match of the text on the page; each match's point position and
        // size are converted to pixels and traced as a closed rectangle.
        var find = Page.FindText(_text);

        PdfTextFind f = null;
        var _con = new PdfUnitConvertor();
        var _color = new System.Windows.Media.SolidColorBrush(this.BackgroundColor);
        float iX = 0;
        float iY = 0;
        float iWidth;
        float iHeight = 0;
        for (var i = 0; i < find.Finds.Length; ++i)
        {
            f = find.Finds[i];
            iX = _con.ConvertToPixels(f.Position.X, PdfGraphicsUnit.Point);
            iY = _con.ConvertToPixels(f.Position.Y, PdfGraphicsUnit.Point);
            iWidth = _con.ConvertToPixels(f.Size.Width, PdfGraphicsUnit.Point);
            iHeight = _con.ConvertToPixels(f.Size.Height, PdfGraphicsUnit.Point);
            var _path = new WPFGraphicsPath();
            _path.StartFigure();
            _path.AddLine(iX, iY, iX + iWidth, iY);
            _path.AddLine(iX + iWidth, iY, iX + iWidth, iY + iHeight);
            _path.AddLine(iX + iWidth, iY + iHeight, iX, iY + iHeight);
            _path.CloseFigure();
            // Each rectangle is shifted by the page offset plus 3 pixels down, and the transform
            // is popped after each fill so the offsets do not pile up.
            _dc.PushTransform(new TranslateTransform(_x, _y + 3));
            _dc.DrawGeometry(_color, null, _path.ciw);
            _dc.Pop();
        }

    }

    public bool IncludeAnnotations
    {
        get { return includeAnnotations; }
        set { includeAnnotations = value; }
    }

    /// <summary>
    /// Gets the height.
    /// </summary>
    /// <value>The height.</value>
    public double PageHeight
    {
        get { return pageHeight; }
    }

    /// <summary>
    /// Gets the width.
    /// </summary>
    /// <value>The width.</value>
    public double PageWidth
    {
        get { return pageWidth; }
    }

    public System.Windows.Rect Bounds
    {
        get { return bounds; }
        set
        {
            // A negative height is normalised by moving Y up by that height; for example (10, 50,
            // 100, -40) is stored as (10, 10, 100, 40).
            if (value.Height < 0)
            {
                this.bounds = new Rect(value.X, value.Y + value.Height, value.Width, -value.Height);
            }
            else
            {
                this.bounds = value;
            }
        }
    }

    /// <summary>
    /// Gets the content.
    /// </summary>
    /// <value>The content.</value>
    public PdfGraphicsCanvas RenderTarget
    {
        get
        {
            // Either missing piece triggers a rebuild; because Render sets renderTarget to null,
            // reading this after Render makes EnsureDrawing draw the operators again.
            if (renderTarget == null || CachedDrawing == null)
            {
                this.EnsureDrawing();
            }

            return renderTarget;
        }
    }

    internal bool UseTransparency
    {
        set { useTransparency = value; }
    }

    internal System.Windows.Media.DrawingGroup CachedDrawing
    {
        get { return cachedDrawing; }
        set { cachedDrawing = value; }
    }

    internal OperatorCollection Resources
    {
        get { return resources; }
    }

    internal PropertyBag3 ImageCache
    {
        get { return imageCache; }
    }

    /// <summary>
    /// Gets or sets the width.
    /// </summary>
    /// <value>The width.</value>
    public double Width
    {
        get { return bounds.Width; }
        set { bounds.Width = value; }
    }

    /// <summary>
    /// Gets or sets the height.
    /// </summary>
    /// <value>The height.</value>
    public double Height
    {
        get { return bounds.Height; }
        set { bounds.Height = value; }

    }
    /// <summary>
    /// 源文档页
    /// </summary>
    internal PdfPageBase Page
    {
        get { return page; }
    }

    /// <summary>
    /// 源文档页尺寸
    /// </summary>
    internal Rect CropBox
    {
        get
        {
            // Rect.Empty marks an unread box; a box once read is kept.
            if (cropBox == Rect.Empty)
                cropBox = ReadCropBox(Page);
            return cropBox;
        }
    }
    /// <summary>
    /// Gets or sets the rotate angle.
    /// </summary>
    /// <value>The rotate angle.</value>
    public PdfPageRotateAngle Rotation
    {
        get { return rotation; }
        set { rotation = value; }
    }

    #region 渲染

    /// <summary>
    /// A_1 is stored in renderScale only after the page has been drawn.
    /// </summary>
    public void Render(System.Windows.Media.DrawingContext _dc, double A_1, bool A_2)
    {
        // The thread culture is captured here and restored after the try/catch, so culture changes
        // made while drawing do not reach the caller.
        var _culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        try
        {
            if (!contentLoaded)
            {
                LoadPageContent(page, true);
            }
            // A canvas is built only when there is neither a cached drawing nor a canvas, so after
            // the first call this step is skipped; the border is always hidden here.
            if (cachedDrawing == null && renderTarget == null)
            {
                renderTarget = new PdfGraphicsCanvas();
                renderTarget.ShowBorder(false);
                renderTarget.Resize(pageWidth, pageHeight, true);
                // The AppearanceWriter is given the operators, resource map and canvas and Reset
                // is called on it; RestoreState and Commit then finish the canvas so
                // DrawCachedDrawing can read CurrentDrawing.
                new AppearanceWriter(resources, imageCache, renderTarget, this, true, null).Reset();
                renderTarget.RestoreState();
                renderTarget.Commit();
            }
            // The cached drawing is placed at the origin in pixel space; this transform moves it
            // to Bounds.X, Bounds.Y.
            System.Windows.Media.TranslateTransform translateTransform = new System.Windows.Media.TranslateTransform(Bounds.X, Bounds.Y);
            _dc.PushTransform(translateTransform);
            this.DrawCachedDrawing(_dc);
            _dc.Pop();
            // Once the drawing is cached the canvas is ended and dropped, leaving cachedDrawing as
            // the only copy of the page.
            if (renderTarget != null)
            {
                renderTarget.EndRender();
                renderTarget = null;
            }
            renderScale = A_1;
            // Highlights are drawn after the page so they lie on top of its content.
            if (!string.IsNullOrEmpty(this.SearchText))
            {
                this.DrawSearchHighlights(_dc, this.SearchText, (float)this.Bounds.X, (float)this.Bounds.Y);
            }
        }
        catch (Exception ex)
        {
            // Any failure is recorded and not rethrown; the culture is restored either way.
            lastError = ex.StackTrace;
        }
        System.Threading.Thread.CurrentThread.CurrentCulture = _culture;
    }

    public void DrawRotatedLabel()
    {
        var _menuFont = PdfNamedAction.b("#4F", 13);
        var _rotateAngle = Rotation;
        // The upward shift is the page height, or the page width for 90 and 270 degree rotation; 0
        // and 180 degrees keep the height.
        var _angle = PageHeight;
        switch (_rotateAngle)
        {
            case PdfPageRotateAngle.RotateAngle90:
                _angle = pageWidth;
                break;
            case PdfPageRotateAngle.RotateAngle180:
                break;
            case PdfPageRotateAngle.RotateAngle270:
                _angle = pageWidth;
                break;
        }

        // renderTarget must be non-null here; Render sets it to null after drawing, so call
        // EnsureDrawing or read RenderTarget first.
        renderTarget.Translate(0, -_angle);
        renderTarget.DrawString(_menuFont, new WpfFont(_menuFont, 10), Brushes.Red, new System.Windows.Point(0, 0), StringFormatFactory.BaseLineFormat());
    }

    public void EnsureDrawing()
    {
        if (!contentLoaded)
        {
            LoadPageContent(page, true);
        }
        // Unlike Render, this rebuilds the canvas whenever either the drawing or the canvas is
        // missing, and leaves the canvas alive so RenderTarget can return it.
        if (cachedDrawing == null || renderTarget == null)
        {
            renderTarget = new PdfGraphicsCanvas();
            renderTarget.ShowBorder(useTransparency);
            renderTarget.Resize(pageWidth, pageHeight, true);
            var D = new AppearanceWriter(resources, imageCache, renderTarget, this, true, null);
            D.Reset();

            renderTarget.RestoreState();
            renderTarget.Commit();
            // An existing cachedDrawing is kept; only the canvas is rebuilt.
            if (cachedDrawing == null)
            {
                cachedDrawing = ScaleDrawing(renderTarget.CurrentDrawing());
            }
        }
    }

    private void DrawPageBorder(System.Windows.Media.DrawingContext dc)
    {
        // Fills the page area white and outlines it with the 1-pixel black pen; nothing is drawn
        // when either size is zero or negative.
        if (Width > 0 && Height > 0)
        {
            var _width = Width;
            var _height = Height;
            dc.DrawRectangle(Brushes.White, null, new Rect(0, 0, _width, _height));
            dc.DrawLine(borderPen, new System.Windows.Point(0, 0), new System.Windows.Point(0, _height));
            dc.DrawLine(borderPen, new System.Windows.Point(0, 0), new System.Windows.Point(_width, 0));
            dc.DrawLine(borderPen, new System.Windows.Point(0, _height), new System.Windows.Point(_width, _height));
            dc.DrawLine(borderPen, new System.Windows.Point(_width, _height), new System.Windows.Point(_width, 0));
        }
    }

    internal void LoadPageContent(LanvoDex.PdfPageBase A_0, bool A_1)
    {
        var _pStream = default(System.IO.MemoryStream);
        var _canvasSize = default(Size);
        try
        {
            // Parsing runs only when A_1 is true and no operators exist yet, so repeated calls
            // reuse the parsed list; otherwise only the box and sizes are recalculated.
            if (A_1 && (resources == null || resources.GetCount() == 0))
            {
                // PdfNewPage pages of a PdfNewDocument get AddLayers before their layers are
                // written out.
                if (A_0 is PdfNewPage && A_0.Document is PdfNewDocument)
                {
                    (A_0 as PdfNewPage).AddLayers(A_0.Document as PdfNewDocument);
                }
                imageCache = PageResourceCache.Instance().BuildResourceMap(A_0);
                _pStream = new MemoryStream();
                try
                {
                    // dch writes the page layers into the stream, which is rewound and copied to a
                    // byte array for ContentStreamParser.
                    A_0.PageLayers.dch(_pStream);
                    _pStream.Position = 0;
                    var file = new ContentStreamParser(_pStream.ToArray());
                    resources = file.ParseOperations();
                }
                finally
                {
                    // The stream is disposed even when parsing throws.
                    if (_pStream != null) _pStream.Dispose();
                }
                // contentLoaded becomes true only after a parse that completed; a failed parse
                // leaves it false so Render and EnsureDrawing try again.
                contentLoaded = true;
            }
            if (cropBox == Rect.Empty)
            {
                cropBox = ReadCropBox(A_0);
            }

            var _con = new PdfUnitConvertor();
            _canvasSize = new Size(_con.ConvertToPixels((float)cropBox.Width, PdfGraphicsUnit.Point),
                                  _con.ConvertToPixels((float)cropBox.Height, PdfGraphicsUnit.Point));
            PdfPageRotateAngle _angleSetting;
            // With includeAnnotations the Rotation property decides the size layout, otherwise the
            // page's own rotation does.
            if (includeAnnotations)
            {
                _angleSetting = Rotation;
            }
            else
            {
                _angleSetting = Page.Rotation;
            }
            switch (_angleSetting)
            {
                case PdfPageRotateAngle.RotateAngle0:
                case PdfPageRotateAngle.RotateAngle180:
                    // For 0 and 180 degrees the box is used as it is; Abs guards against a box
                    // whose converted height comes out negative.
                    Width = _canvasSize.Width;
                    Height = System.Math.Abs(_canvasSize.Height);
                    pageWidth = cropBox.Width;
                    pageHeight = cropBox.Height;
                    break;
                case PdfPageRotateAngle.RotateAngle90:
                case PdfPageRotateAngle.RotateAngle270:
                    // For 90 and 270 degrees the axes swap; a 612 by 792 point box gives pageWidth
                    // 792 and pageHeight 612, and the pixel sizes swap the same way.
                    Width = _canvasSize.Height;
                    Height = _canvasSize.Width;
                    pageWidth = cropBox.Height;
                    pageHeight = cropBox.Width;
                    break;
            }
        }
        catch (Exception ex)
        {
            // A failure leaves sizes and operators as they were and is only recorded.
            lastError = ex.StackTrace;
        }
        return;
    }

    public System.Windows.Media.Imaging.BitmapSource[] GetBitmaps()
    {
        return RenderBitmaps(false);
    }

    /// <summary>
    /// Uses a separate canvas, so the cached drawing and renderTarget are untouched; A_0 is passed
    /// straight to CollectImages and imageCache is given to the writer twice.
    /// </summary>
    public System.Windows.Media.Imaging.BitmapSource[] RenderBitmaps(bool A_0)
    {
        var _content = new PdfGraphicsCanvas();
        _content.BeginDrawing();
        var D = new AppearanceWriter(resources, imageCache, _content, this, true, imageCache);
        var _ilst = default(List<System.Windows.Media.Imaging.BitmapSource>);
        _ilst = D.CollectImages(A_0);
        _content.EndRender();
        return _ilst.ToArray();
    }
    #region 辅助方法

    private System.Windows.Rect ReadCropBox(LanvoDex.PdfPageBase A_0)
    {
        // izx looks up an array with the page's cross table and two values from PdfNamedAction.b;
        // a missing array or a non-number entry throws, which LoadPageContent catches but the
        // constructor does not.
        var _arry = A_0.Dictionary.izx(A_0.CrossTable, PdfNamedAction.b("#43", 5), PdfNamedAction.b("#42", 5)) as PdfArray2;
        var _left = (_arry.akro(0) as PdfNumber).FloatValue();
        var _top = (_arry.akro(1) as PdfNumber).FloatValue();
        // The first pair is the origin and the second pair minus the first is the size; for
        // example [10 20 110 220] gives (10, 20, 100, 200).
        var _right = (_arry.akro(2) as PdfNumber).FloatValue() - _left;
        var _bottom = (_arry.akro(3) as PdfNumber).FloatValue() - _top;
        return new Rect(_left, _top, _right, _bottom);
    }

    #endregion

    #region Image

    /// <summary>
    /// Loads the content if needed, then returns true when no operators were parsed, including when
    /// loading left resources null; a page with at least one operator gives false.
    /// </summary>
    public bool IsRenderable()
    {
        var _obj = true;
        if (Resources == null)
        {
            this.LoadPageContent(page, true);
        }
        if (resources != null)
        {
            _obj = resources.GetCount() == 0;
        }
        return _obj;
    }


    #endregion

    #endregion

    #region IDisposable 成员

    public void Dispose()
    {
        Release(true);
        GC.SuppressFinalize(this);
    }

    public void Release(bool disposing)
    {

        // The disposed flag makes a second call do nothing; with disposing false only the flag is
        // set.
        if (!disposed)
        {
            if (disposing)
            {
                if (semaphore != null)
                {
                    semaphore.Close();
                    semaphore = null;
                }
                if (page != null)
                {
                    page = null;
                }
                if (imageCache != null)
                {
                    // Only FontLoader2 entries get their FontViewer disposed; other entries are
                    // just dropped by Clear.
                    foreach (var _ccc in imageCache.GetEntries().Values)
                    {
                        var fontLoader = default(FontLoader2);
                        if (_ccc is FontLoader2)
                        {
                            fontLoader = _ccc as FontLoader2;
                            if (fontLoader.FontViewer != null)
                            {
                                fontLoader.FontViewer.Dispose();
                            }
                        }
                    }
                    imageCache.GetEntries().Clear();
                    imageCache = null;
                }
                if (resources != null)
                {
                    foreach (ContentOperator item in resources)
                    {
                        item.Dispose();
                    }
                    resources.Clear();
                    resources = null;
                }
                if (bitmapWrapper != null)
                {
                    bitmapWrapper.Dispose();
                    bitmapWrapper = null;
                }
                if (renderTarget != null)
                {
                    renderTarget.EndRender();
                }
            }
            disposed = true;

        }

    }

    #endregion

    #region Finalizer

    ~PageRenderer2()
    {
        Release(false);
    }

    #endregion

    internal System.Windows.Media.DrawingGroup ScaleDrawing(System.Windows.Media.DrawingGroup _dc)
    {
        var _pageHeight = this.pageHeight;
        var _pageWidth = this.pageWidth;
        // Scale maps points to pixels per axis; a Width of 816 over a pageWidth of 612 gives 1.333
        // horizontally, and a zero page size gives an infinite or NaN scale.
        var _partsPerPixelX = this.Width / _pageWidth;
        var _partsPerPixelY = this.Height / _pageHeight;
        var _visual = new DrawingVisual();
        DrawingContext _svgRenderer = _visual.RenderOpen();
        _svgRenderer.PushTransform(new TransformGroup
        {
            Children = {
                new TranslateTransform(0, 0),
                new ScaleTransform(_partsPerPixelX, _partsPerPixelY)
            }
        });
        _svgRenderer.DrawDrawing(_dc);
        _svgRenderer.Close();
        return _visual.Drawing;
    }
    internal System.Windows.Media.DrawingGroup FitDrawing(System.Windows.Media.DrawingGroup _dc, bool A_1)
    {
        var cc = this.pageHeight;
        var _width = this.pageWidth;
        var _partsPerPixelX = this.Width / _width;
        var _partsPerPixelY = this.Height / cc;
        var visual = new DrawingVisual();
        DrawingContext _svgRenderer = visual.RenderOpen();
        // The clip is pushed before the scale transform, so its rectangle is in pixels and is one
        // pixel smaller than the page on each axis.
        if (A_1)
        {
            //修复显示页面区域时标题栏选字框显示异常的问题
            var _shaperect = CreateRectGeometry(
            new System.Windows.Rect
            {
                X = 0,
                Y = 0,
                Width = Width - 1,
                Height = Height - 1
            }
            );
            _svgRenderer.PushClip(_shaperect);
        }
        var _transformGroup = new TransformGroup
        {
            Children = {
                new TranslateTransform(0, 0),
                new ScaleTransform(_partsPerPixelX, _partsPerPixelY)
            }
        };

        _svgRenderer.PushTransform(_transformGroup);
        _svgRenderer.DrawDrawing(_dc);
        _svgRenderer.Close();
        return visual.Drawing;
    }

    /// <summary>
    /// Builds a filled, closed figure from the top-left corner through three edges; IsClosed
    /// supplies the fourth edge back to the start.
    /// </summary>
    internal System.Windows.Media.PathGeometry CreateRectGeometry(System.Windows.Rect A_0)
    {
        var _figure = new PathFigure();
        _figure.StartPoint = new System.Windows.Point(A_0.X, A_0.Y);
        var _top = new LineSegment(new System.Windows.Point(A_0.X + A_0.Width, A_0.Y), true);
        var _right = new LineSegment(new System.Windows.Point(A_0.X + A_0.Width, A_0.Y + A_0.Height), true);
        var _bottom = new LineSegment(new System.Windows.Point(A_0.X, A_0.Y + A_0.Height), true);
        _figure.Segments.Add(_top);
        _figure.Segments.Add(_right);
        _figure.Segments.Add(_bottom);
        _figure.IsFilled = true;
        _figure.IsClosed = true;
        var _geometry = new PathGeometry();
        _geometry.Figures.Add(_figure);
        return _geometry;
    }

    #region 绘制页

    private void DrawCachedDrawing(System.Windows.Media.DrawingContext _dc)
    {
        // On first use the drawing is taken from the current canvas, so renderTarget must exist
        // then; Render ensures this by building the canvas when both are missing.
        if (cachedDrawing == null)
            cachedDrawing = ScaleDrawing(renderTarget.CurrentDrawing());

        _dc.DrawDrawing(cachedDrawing);
    }

    #endregion
}
