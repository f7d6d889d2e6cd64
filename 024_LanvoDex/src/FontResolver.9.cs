/*
 * Mirrors GDI+ style drawing and transform calls onto a PdfCanvas while keeping a System.Drawing
 * Graphics surface in step. Transform setters update the surface, then write a labelled comment
 * and the matching operator to the canvas. Most draw methods convert the GDI+ pen with ToPdfPen
 * and bracket their canvas call with FlushPending before and Reset after. Opening a container
 * pairs a canvas Save with Surface.BeginContainer and keeps the saved state keyed by that
 * container. Registry value names are read once and cached lower-cased and sorted, and the unit
 * convertors are built lazily from the surface.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using Microsoft.Win32;

using LanvoDex.Graphics;
using LanvoDex;

internal partial class FontResolver
    : IDisposable
{
    /// <summary>
    /// Each thread sees its own copy of this field, and it starts as null on every thread because
    /// field initializers do not run per thread.
    /// </summary>
    [ThreadStatic]
    private static Image cachedImage;
    private PdfCanvas canvas;
    private Graphics surface;
    private TransformMatrix2 transformMatrix;
    private bool disposed;
    private bool needsInit = true;
    /// <summary>
    /// Maps each GraphicsContainer returned by the open-container methods to the canvas state saved
    /// just before it was opened.
    /// </summary>
    private Hashtable containerStates = new Hashtable();
    private bool containerOpened = true;
    /// <summary>
    /// Quality applied to Bitmap sources in the image drawing methods; 100 unless a constructor
    /// supplies another value.
    /// </summary>
    private long imageQuality = 100L;
    private PdfUnitConvertor horizontalConvertor;
    private PdfUnitConvertor verticalConvertor;
    private PdfGraphicsState savedState;
    private bool useCompression;
    private bool hasPending;
    private bool cacheEnabled;
    private List<string> nameList = new List<string>();
    private bool keepOriginal;
    private Dictionary<string, CachedFont> resourceMap;
    private bool isPrinting;
    private Hashtable stateCache = new Hashtable();
    private bool isClipped;
    private PdfBlendMode blendMode;
    private bool needsRestore;
    private bool stateDirty;
    private object owner;
    /// <summary>
    /// Both scales start at 1, which leaves coordinates unscaled.
    /// </summary>
    private float horizontalScale = 1f;
    private float verticalScale = 1f;
    private RectangleF clipRectangle;
    private RegistryKey settingsKey;
    private string[] sortedNames;
    private bool namesLoaded;
    private RectangleF bounds;

    internal bool IsClipped
    {
        get { return isClipped; }
        set { isClipped = value; }
    }
    /// <summary>
    /// Opens the key read-only on first call and returns the same key afterwards; if the subkey is
    /// absent the field stays null, so the next call tries again.
    /// </summary>
    internal RegistryKey OpenSettingsKey() { if (settingsKey == null) settingsKey = Registry.LocalMachine.OpenSubKey("SETTINGS_KEY_PATH", false); return settingsKey; }
    /// <summary>
    /// Built once and cached, so registry changes made after the first call are not seen; for
    /// example, value names "Verdana" and "Arial" come back as "arial", "verdana".
    /// </summary>
    internal string[] GetSortedNames()
    {
        if (sortedNames == null)
        {
            List<string> fonts = new List<string>();
            string[] valueNames = OpenSettingsKey().GetValueNames();
            foreach (string key in valueNames) fonts.Add(key.ToLower());
            fonts.Sort();
            sortedNames = fonts.ToArray();
            fonts.Clear();
            fonts = null;
        }
        return sortedNames;
    }
    internal float HorizontalScale
    {
        get { return horizontalScale; }
        set { horizontalScale = value; }
    }
    internal float VerticalScale
    {
        get { return verticalScale; }
        set { verticalScale = value; }
    }
    internal PdfBlendMode BlendMode
    {
        get { return blendMode; }
        set { blendMode = value; }
    }
    /// <summary>
    /// Every other constructor chains down to this one, so a null canvas is always rejected before
    /// any option is stored.
    /// </summary>
    public FontResolver(PdfCanvas graphics)
    {
        if (graphics == null) throw new ArgumentNullException("graphics");
        this.canvas = graphics;
    }
    public FontResolver(PdfCanvas graphics, long quality, bool cacheEnabled) : this(graphics) { this.imageQuality = quality; this.cacheEnabled = cacheEnabled; }
    /// <summary>
    /// The caller's list is kept by reference and may be null; NameList then replaces it with an
    /// empty list on first access.
    /// </summary>
    public FontResolver(PdfCanvas graphics, long quality, bool cacheEnabled, List<string> names) : this(graphics, quality, cacheEnabled) { this.nameList = names; }
    public FontResolver(PdfCanvas graphics, long quality, bool cacheEnabled, List<string> names, bool keepOriginal) : this(graphics, quality, cacheEnabled, names) { this.keepOriginal = keepOriginal; }
    /// <summary>
    /// A null dictionary is allowed here; ResourceMap creates an empty one when first read.
    /// </summary>
    public FontResolver(PdfCanvas graphics, long quality, bool cacheEnabled, List<string> names, bool keepOriginal, Dictionary<string, CachedFont> resources) : this(graphics, quality, cacheEnabled, names, keepOriginal) { this.resourceMap = resources; }
    public PdfCanvas Canvas { get { return canvas; } }
    public Graphics Surface { get { return surface; } }
    internal RectangleF Bounds
    {
        get { return bounds; }
        set { bounds = value; }
    }
    public Matrix Transform
    {
        get { return Surface.Transform; }
        // The surface is updated first so that CreateScaledFlipMatrix combines the new matrix with
        // the surface's current PageScale before the result is concatenated onto the canvas.
        set
        {
            Noop();
            Surface.Transform = value;
            TransformMatrix2 matrix = CreateScaledFlipMatrix(value, PageScale);
            Canvas.WriteComment("Transform");
            PrepareCanvasState();
            Canvas.ConcatenateMatrix(matrix);
        }
    }
    public float PageScale
    {
        get { return Surface.PageScale; }
        set
        {
            Surface.PageScale = value;
            Canvas.WriteComment("PageScale");
            PrepareCanvasState();
            // The canvas scale is uniform, e.g. a PageScale of 2 issues ScaleTransform(2, 2).
            Canvas.ScaleTransform(value, value);
        }
    }
    public GraphicsUnit PageUnit
    {
        get { return Surface.PageUnit; }
        set
        {
            // Display leaves both factors at 1; any other unit converts one unit into pixels per
            // axis using the surface-based convertors, and those factors become the canvas scale.
            float scaleX = 1f, scaleY = 1f;
            Surface.PageUnit = value;
            if (value != GraphicsUnit.Display)
            {
                scaleX = HorizontalConvertor.ConvertUnits(scaleX, ConvertUnit(value), PdfGraphicsUnit.Pixel);
                scaleY = VerticalConvertor.ConvertUnits(scaleY, ConvertUnit(value), PdfGraphicsUnit.Pixel);
            }
            Canvas.WriteComment("PageUnit");
            Canvas.ScaleTransform(scaleX, scaleY);
        }
    }
    /// <summary>
    /// Each convertor is created from Surface on first use, so Surface must be available by then.
    /// </summary>
    private PdfUnitConvertor HorizontalConvertor { get { if (horizontalConvertor == null) horizontalConvertor = new PdfUnitConvertor(Surface); return horizontalConvertor; } }
    private PdfUnitConvertor VerticalConvertor { get { if (verticalConvertor == null) verticalConvertor = new PdfUnitConvertor(Surface); return verticalConvertor; } }
    public bool UseCompression
    {
        get { return useCompression; }
        set { useCompression = value; }
    }
    internal bool CacheEnabled { get { return cacheEnabled; } }
    internal List<string> NameList { get { if (nameList == null) nameList = new List<string>(); return nameList; } }
    internal bool KeepOriginal { get { return keepOriginal; } }
    internal Dictionary<string, CachedFont> ResourceMap
    {
        get
        {
            if (resourceMap == null) resourceMap = new Dictionary<string, CachedFont>();
            return resourceMap;
        }
    }
    internal bool IsPrinting
    {
        get { return isPrinting; }
        set { isPrinting = value; }
    }
    private Pen2 OwnerPen { get { return Owner as Pen2; } }
    internal object Owner
    {
        get { return owner; }
        set
        {
            // The field is written only when a different reference is supplied.
            if (owner != value)
            {
                owner = value;
            }
        }
    }
    private RectangleF ClipRectangle
    {
        get { return clipRectangle; }
        set { clipRectangle = value; }
    }
    /// <summary>
    /// The canvas state is saved before the surface container begins, and the pair is recorded so
    /// the state can later be looked up by the container.
    /// </summary>
    public GraphicsContainer OpenContainer()
    {
        Noop();
        MarkDisposed();
        Canvas.WriteComment("StartContainer");
        PdfGraphicsState state = Canvas.Save();
        GraphicsContainer container = Surface.BeginContainer();
        containerStates[container] = state;
        containerOpened = true;
        return container;
    }
    /// <summary>
    /// Same save-then-begin pairing as OpenContainer, but the surface container maps srcRect in the
    /// given unit onto dstRect, and containerOpened is left unchanged.
    /// </summary>
    public GraphicsContainer OpenClippedContainer(RectangleF dstRect, RectangleF srcRect, GraphicsUnit unit)
    {
        GraphicsContainer retVal = null;
        Noop();
        MarkDisposed();
        Canvas.WriteComment("BeginScope");
        PdfGraphicsState state = Canvas.Save();
        retVal = Surface.BeginContainer(dstRect, srcRect, unit);
        containerStates[retVal] = state;
        return retVal;
    }
    public void ClearSurface(Color color)
    {
        // The surface is cleared, then the canvas gets a fill of the surface clip bounds in the
        // same colour; the brush is disposed when the fill returns.
        Surface.Clear(color);
        using (Brush brush = new SolidBrush(color)) this.FillRectangles(brush, new RectangleF[] { Surface.ClipBounds });
    }
    public void DrawArc2(Pen pen, RectangleF rect, float startAngle, float sweepAngle)
    {
        if (pen == null) throw new ArgumentNullException("pen");
        FlushPending();
        PdfPen pdfPen = ToPdfPen(pen);
        Canvas.DrawArc(pdfPen, rect, startAngle, sweepAngle);
        Reset();
    }
    public void DrawBezier2(Pen pen, PointF[] points)
    {
        if (pen == null) throw new ArgumentNullException("pen");
        if (points == null) throw new ArgumentNullException("points");
        // A cubic Bezier needs a start point plus three more, so fewer than four points is
        // rejected.
        if (points.Length < 4)
        {
            throw new ArgumentException("Invalid number of points.", "points");
        }
        FlushPending();
        PdfPen pdfPen = ToPdfPen(pen);
        // The first point starts the chain and each segment takes three more, with its end
        // becoming the next start; for 7 points the segments are p0-p3 and p3-p6, then i = 7 and 7
        // + 3 > 7 stops the loop, while for 5 points p4 is left over.
        int i = 0, j = 3;
        PointF curPoint = points[i++];
        while (true)
        {
            if (i + j > points.Length) break;
            PointF crtl1 = points[i++];
            PointF crtl2 = points[i++];
            PointF target = points[i++];
            Canvas.DrawBezier(pdfPen, curPoint, crtl1, crtl2, target);
            curPoint = target;
        }
        Reset();
    }
    public void DrawPolygon3(Pen pen, PointF[] points, float tension, PdfFillMode fillMode)
    {
        if (pen == null) throw new ArgumentNullException("pen");
        // The points go straight to the canvas polygon call.
        PdfPen pdfPen = ToPdfPen(pen);
        Canvas.DrawPolygon(pdfPen, points);
    }
    public void DrawCurvePath(Pen pen, PointF[] points, PointF[] capPoints, int offset, int numberOfSegments, float tension)
    {
        GraphicsPath path = new GraphicsPath();
        // Points that IsMonotonicPath accepts are joined with straight lines; otherwise a cardinal
        // spline with the given tension is added.
        bool isMonotonic = this.IsMonotonicPath(points);
        if (isMonotonic)
        {
            path.AddLines(points);
        }
        else
        {
            path.AddCurve(points, tension);
        }
        this.DrawGraphicsPath(pen, path);
        // Caps are drawn after the path so they sit on top of the stroked line.
        this.DrawCustomCap(pen, points, capPoints, false);
    }
    public void DrawEllipse2(Pen pen, RectangleF rect)
    {
        if (pen == null) throw new ArgumentNullException("pen");
        FlushPending();
        PdfPen pdfPen = ToPdfPen(pen);
        Canvas.DrawEllipse(pdfPen, rect);
        Reset();
    }
    public void DrawImage2(Image image, RectangleF destRect, RectangleF srcRect, GraphicsUnit srcUnit)
    {
        PdfImage pdfImage;
        if (image == null)
        {
            throw new ArgumentNullException("image");
        }
        FlushPending();
        // The conversion returns a PdfBitmap for Bitmap sources, which is why the cast below is
        // applied only in that case.
        pdfImage = PdfImage.FromImage(image);
        if (image is Bitmap)
        {
            (pdfImage as PdfBitmap).Quality = this.imageQuality;
        }
        // Only destRect positions the image on the canvas.
        Canvas.DrawImage(pdfImage, destRect);
        Reset();
    }
    public void DrawImageQuad(Image image, PointF[] destPoints, RectangleF srcRect, GraphicsUnit srcUnit)
    {
        PdfImage pdfImage;
        if (image == null)
        {
            throw new ArgumentNullException("image");
        }
        else if (destPoints.Length < 3)
        {
            throw new ArgumentOutOfRangeException("destPoints", destPoints, "Invalid number of points.");
        }
        else if (destPoints.Length > 3)
        {
            throw new ArgumentOutOfRangeException("destPoints", destPoints, "Invalid number of points.");
        }
        FlushPending();
        pdfImage = PdfImage.FromImage(image);
        if (image is Bitmap)
        {
            (pdfImage as PdfBitmap).Quality = this.imageQuality;
        }
        // The points are read as upper-left, upper-right and lower-left corners; for (10,20),
        // (110,20), (10,70) the rectangle is x 10, y 20, width 100, height 50.
        float x = Math.Min(destPoints[0].X, destPoints[2].X);
        float y = destPoints[0].Y;
        float width = destPoints[1].X - destPoints[0].X;
        float height = destPoints[2].Y - destPoints[0].Y;
        RectangleF rectangle = new RectangleF(x, y, width, height);
        Canvas.DrawImage(pdfImage, rectangle);
        Reset();
    }
}
