/*
 * Mirrors System.Drawing drawing calls onto a PdfCanvas, pairing GDI+ Graphics operations with
 * matching canvas calls. Most pen and image methods validate their arguments, call FlushPending,
 * convert the GDI pen or image to its PDF form, draw on the canvas and then call ResetState.
 * Opening a container saves the canvas state and records it in containerStates against the new GDI
 * container. Transform, page scale and page unit setters update the GDI Graphics first and then
 * the canvas. Rendering options arrive through chained constructors, and some collections and the
 * registry data are created lazily and cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.Win32;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class FontResolver : IDisposable
{
    /// <summary>
    /// ThreadStatic gives each thread its own image, shared by every instance on that thread.
    /// </summary>
    [ThreadStatic]
    private static System.Drawing.Image sharedImage;
    private PdfCanvas canvas;
    private Graphics graphics;
    private BrushMatrix brushMatrix;
    private bool isModified;
    private bool isInitial = true;
    /// <summary>
    /// Keys are GraphicsContainer objects from BeginContainer; values are the canvas states saved
    /// when each container was opened.
    /// </summary>
    private Hashtable containerStates = new Hashtable();
    private bool needsStateSync = true;
    /// <summary>
    /// Quality assigned to each PdfBitmap made from a Bitmap source; defaults to 100.
    /// </summary>
    private long imageQuality = 100L;
    private PdfUnitConvertor horizontalConvertor;
    private PdfUnitConvertor verticalConvertor;
    private PdfGraphicsState savedState;
    private bool transparent;
    private bool hasClip;
    private bool textAsPath;
    private List<string> excludedNames = new List<string>();
    private bool flattened;
    private Dictionary<string, CachedFontEntry> resourceMap;
    private bool caching;
    private Hashtable stateTable = new Hashtable();
    /// <summary>
    /// Scale factors start at 1, so nothing is scaled until they are set.
    /// </summary>
    private float scaleX = 1f;
    private float scaleY = 1f;
    private bool locked;
    private PdfBlendMode blendMode;
    private bool hasTransform;
    private bool isClipped;
    private object contextObject;
    private RectangleF savedRect;
    private RegistryKey localMachineKey;
    private string[] registryValueNames;
    private bool isDisposed;
    private RectangleF bounds;

    /// <summary>
    /// Every other constructor chains to this one, so a null canvas always throws and each instance
    /// holds a canvas.
    /// </summary>
    public FontResolver(PdfCanvas canvas)
    {
        if (canvas == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("禍", 14));
        }
        this.canvas = canvas;
    }
    public FontResolver(PdfCanvas canvas, long quality, bool textAsPath) : this(canvas)
    {
        imageQuality = quality;
        this.textAsPath = textAsPath;
    }
    /// <summary>
    /// A null list may be stored here; ExcludedNames() replaces it with an empty list when first
    /// read.
    /// </summary>
    public FontResolver(PdfCanvas canvas, long quality, bool textAsPath, List<string> excludedNames) : this(canvas, quality, textAsPath)
    {
        this.excludedNames = excludedNames;
    }
    public FontResolver(PdfCanvas canvas, long quality, bool textAsPath, List<string> excludedNames, bool flattened) : this(canvas, quality, textAsPath, excludedNames)
    {
        this.flattened = flattened;
    }
    public FontResolver(PdfCanvas canvas, long quality, bool textAsPath, List<string> excludedNames, bool flattened, Dictionary<string, CachedFontEntry> resourceMap) : this(canvas, quality, textAsPath, excludedNames, flattened)
    {
        this.resourceMap = resourceMap;
    }

    /// <summary>
    /// Clears local state, saves the canvas state and opens a GDI container, then records the pair
    /// so the container can later be matched to its saved canvas state.
    /// </summary>
    public GraphicsContainer OpenSavedContainer()
    {
        ClearState();
        Dispose3();
        Canvas().cff(PdfNamedAction.b("缷", 6));
        PdfGraphicsState item = Canvas().Save();
        GraphicsContainer graphicsContainer = GdiGraphics().BeginContainer();
        // The Hashtable indexer overwrites an existing entry, so a repeated container key keeps
        // only the latest saved state.
        containerStates[graphicsContainer] = item;
        // Marks state as needing synchronisation; OpenContainerWithRects does not set this flag.
        needsStateSync = true;
        return graphicsContainer;
    }
    /// <summary>
    /// Works like OpenSavedContainer, except the GDI container maps srcRect, given in unit, onto
    /// dstRect.
    /// </summary>
    public GraphicsContainer OpenContainerWithRects(RectangleF dstRect, RectangleF srcRect, GraphicsUnit unit)
    {
        ClearState();
        Dispose3();
        Canvas().cff(PdfNamedAction.b("缾", 0));
        PdfGraphicsState item = Canvas().Save();
        GraphicsContainer graphicsContainer = GdiGraphics().BeginContainer(dstRect, srcRect, unit);
        containerStates[graphicsContainer] = item;
        return graphicsContainer;
    }
    public void ClearWithColor(Color color)
    {
        // The GDI surface is cleared directly, but the canvas has no clear call, so the same
        // colour is painted over the current clip bounds instead.
        GdiGraphics().Clear(color);
        Brush brush = new SolidBrush(color);
        try
        {
            // The whole clip region becomes one rectangle, so only the currently visible area is
            // filled.
            RectangleF[] rects = new RectangleF[1] { GdiGraphics().ClipBounds };
            FillRectangles(brush, rects);
        }
        finally
        {
            if (brush != null)
            {
                brush.Dispose();
            }
        }
    }
    public void DrawPenArc(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
    {
        if (pen == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("禀", 11));
        }
        FlushPending();
        PdfPen pdfPen = ConvertPen(pen);
        Canvas().DrawArc(pdfPen, rect, startAngle, sweepAngle);
        ResetState();
    }
    public void DrawBezierCurve(Pen pen, PointF[] points)
    {
        if (pen == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("禂", 3));
        }
        if (points == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("禇", 3));
        }
        if (points.Length < 4)
        {
            throw new ArgumentException(PdfNamedAction.b("禊", 3), PdfNamedAction.b("禍", 3));
        }
        FlushPending();
        PdfPen pdfPen = ConvertPen(pen);
        int num = 0;
        int num2 = 3;
        PointF point = points[num];
        num++;
        // After the first point, each segment takes three more points, and the end of one segment
        // starts the next. With 7 points, num goes 1, 4, 7, giving two segments. With 6 points
        // only one segment is drawn and the last two points are ignored.
        while (num + num2 <= points.Length)
        {
            PointF point2 = points[num];
            num++;
            PointF point3 = points[num];
            num++;
            PointF point4 = points[num];
            num++;
            Canvas().DrawBezier(pdfPen, point, point2, point3, point4);
            point = point4;
        }
        ResetState();
    }
    public void DrawPolygonOutline(Pen pen, PointF[] points, float tension, PdfFillMode fillMode)
    {
        if (pen == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("乕", 1));
        }
        PdfPen pdfPen = ConvertPen(pen);
        Canvas().DrawPolygon(pdfPen, points);
    }
    public void DrawCurveLines(Pen pen, PointF[] points, PointF[] decorationPoints, int offset, int numberOfSegments, float tension)
    {
        GraphicsPath path = new GraphicsPath();
        // When IsAxisAlignedRun is true the points are joined with straight lines; otherwise a
        // cardinal curve with the given tension runs through them.
        bool isLine = IsAxisAlignedRun(points);
        if (isLine)
        {
            path.AddLines(points);
        }
        else
        {
            path.AddCurve(points, tension);
        }
        DrawPath2(pen, path);
        // The decorations are drawn after the main path, so they are painted on top of it.
        DrawDecoratedPath(pen, points, decorationPoints, false);
    }

    public void DrawEllipseShape(Pen pen, RectangleF rect)
    {
        if (pen == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("禓", 19));
        }
        FlushPending();
        PdfPen pdfPen = ConvertPen(pen);
        Canvas().DrawEllipse(pdfPen, rect);
        ResetState();
    }
    public void DrawImageRegion(System.Drawing.Image image, RectangleF destRect, RectangleF srcRect, GraphicsUnit srcUnit)
    {
        if (image == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("禎", 18));
        }
        FlushPending();
        PdfImage pdfImage = PdfImage.FromImage(image);
        // Quality only applies to Bitmap sources; other image types keep the default from
        // PdfImage.FromImage.
        if (image is Bitmap)
        {
            ((PdfBitmap)pdfImage).Quality = imageQuality;
        }
        Canvas().DrawImage(pdfImage, destRect);
        ResetState();
    }
    public void DrawImageParallelogram(System.Drawing.Image image, PointF[] points, RectangleF srcRect, GraphicsUnit srcUnit)
    {
        if (image == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("福", 8));
        }
        // Exactly three points are required: upper-left, upper-right and lower-left.
        if (points.Length != 3)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("禍", 8), points, PdfNamedAction.b("禍", 8));
        }
        FlushPending();
        PdfImage pdfImage = PdfImage.FromImage(image);
        if (image is Bitmap)
        {
            ((PdfBitmap)pdfImage).Quality = imageQuality;
        }
        // The parallelogram is reduced to an axis-aligned rectangle. For (10,20), (110,20),
        // (10,70): x = 10, y = 20, width = 110 − 10 = 100, height = 70 − 20 = 50.
        float x = Math.Min(points[0].X, points[2].X);
        float y = points[0].Y;
        float width = points[1].X - points[0].X;
        float height = points[2].Y - points[0].Y;
        RectangleF destRect = new RectangleF(x, y, width, height);
        Canvas().DrawImage(pdfImage, destRect);
        ResetState();
    }

    public bool IsTransparent()
    {
        return transparent;
    }
    public void SetTransparent(bool value)
    {
        transparent = value;
    }
    internal bool IsTextAsPath()
    {
        return textAsPath;
    }
    internal List<string> ExcludedNames()
    {
        // Created on demand, so callers always get a non-null list even after a constructor stored
        // null.
        if (excludedNames == null)
        {
            excludedNames = new List<string>();
        }
        return excludedNames;
    }
    internal bool IsFlattened()
    {
        return flattened;
    }
    internal Dictionary<string, CachedFontEntry> ResourceMap()
    {
        if (resourceMap == null)
        {
            // Created on demand so lookups never see null; entries added to it persist in this
            // instance.
            resourceMap = new Dictionary<string, CachedFontEntry>();
        }
        return resourceMap;
    }
    internal bool IsCaching()
    {
        return caching;
    }
    internal void SetCaching(bool value)
    {
        caching = value;
    }
    private ItemCollection2 GetItemCollection()
    {
        return ContextObject() as ItemCollection2;
    }
    internal object ContextObject()
    {
        return contextObject;
    }
    internal void SetContextObject(object value)
    {
        // Compares references, so assigning the same object again leaves the field untouched.
        if (contextObject != value)
        {
            contextObject = value;
        }
    }
    private RectangleF GetSavedRect()
    {
        return savedRect;
    }
    private void SetSavedRect(RectangleF value)
    {
        savedRect = value;
    }
    internal bool IsLocked()
    {
        return locked;
    }
    internal void SetLocked(bool value)
    {
        locked = value;
    }
    internal RegistryKey LocalMachineKey()
    {
        if (localMachineKey == null)
        {
            // Opened once, read-only, and cached for later calls.
            localMachineKey = Registry.LocalMachine.OpenSubKey(PdfNamedAction.b("禛", 8), writable: false);
        }
        return localMachineKey;
    }
    internal string[] RegistryValueNames()
    {
        if (registryValueNames == null)
        {
            // Value names are lowercased, sorted and cached on the first call, so later changes to
            // the registry are not seen by this instance.
            List<string> list = new List<string>();
            string[] array = LocalMachineKey().GetValueNames();
            foreach (string text in array)
            {
                list.Add(text.ToLower());
            }
            list.Sort();
            registryValueNames = list.ToArray();
            list.Clear();
            list = null;
        }
        return registryValueNames;
    }
    internal float GetScaleX()
    {
        return scaleX;
    }
    internal void SetScaleX(float value)
    {
        scaleX = value;
    }
    internal float GetScaleY()
    {
        return scaleY;
    }
    internal void SetScaleY(float value)
    {
        scaleY = value;
    }
    internal PdfBlendMode GetBlendMode()
    {
        return blendMode;
    }
    internal void SetBlendMode(PdfBlendMode value)
    {
        blendMode = value;
    }
    public PdfCanvas Canvas()
    {
        return canvas;
    }
    public Graphics GdiGraphics()
    {
        return graphics;
    }
    internal RectangleF GetBounds()
    {
        return bounds;
    }
    internal void SetBounds(RectangleF value)
    {
        bounds = value;
    }
    public Matrix GetTransform()
    {
        return GdiGraphics().Transform;
    }
    public void SetTransform(Matrix matrix)
    {
        ClearState();
        GdiGraphics().Transform = matrix;
        // The canvas matrix is built from the new GDI transform combined with the current page
        // scale, so the canvas stays consistent with GDI page scaling.
        BrushMatrix state = CreateScaledMatrix(matrix, GetPageScale());
        // The cff call and SyncTransformState run before the new matrix is applied through cfe.
        Canvas().cff(PdfNamedAction.b("禜", 2));
        SyncTransformState();
        Canvas().cfe(state);
    }
    public float GetPageScale()
    {
        return GdiGraphics().PageScale;
    }
    public void SetPageScale(float value)
    {
        GdiGraphics().PageScale = value;
        Canvas().cff(PdfNamedAction.b("禝", 10));
        SyncTransformState();
        // The canvas is scaled by the same factor on both axes, matching the single GDI PageScale
        // value.
        Canvas().ScaleTransform(value, value);
    }
    public GraphicsUnit GetPageUnit()
    {
        return GdiGraphics().PageUnit;
    }
    public void SetPageUnit(GraphicsUnit unit)
    {
        GdiGraphics().PageUnit = unit;
        float s = 1f;
        float s2 = 1f;
        // Display keeps a scale of 1 on both axes. Other units convert one unit of that kind to
        // pixels, once per axis, and the canvas is scaled by those amounts.
        if (unit != GraphicsUnit.Display)
        {
            s = GetHorizontalConvertor().ConvertUnits(s, ConvertUnit(unit), PdfGraphicsUnit.Pixel);
            s2 = GetVerticalConvertor().ConvertUnits(s2, ConvertUnit(unit), PdfGraphicsUnit.Pixel);
        }
        Canvas().cff(PdfNamedAction.b("禠", 3));
        Canvas().ScaleTransform(s, s2);
    }
    /// <summary>
    /// Built from the GDI Graphics on first use and cached; the vertical convertor is built and
    /// cached the same way.
    /// </summary>
    private PdfUnitConvertor GetHorizontalConvertor()
    {
        if (horizontalConvertor == null)
        {
            horizontalConvertor = new PdfUnitConvertor(GdiGraphics());
        }
        return horizontalConvertor;
    }
    private PdfUnitConvertor GetVerticalConvertor()
    {
        if (verticalConvertor == null)
        {
            verticalConvertor = new PdfUnitConvertor(GdiGraphics());
        }
        return verticalConvertor;
    }
}
