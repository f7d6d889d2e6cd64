using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.Win32;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal partial class FontResolver3 : IDisposable
{
    [ThreadStaticAttribute]
    static Image sharedBitmap;

    private PdfCanvas canvas;

    /// <summary>
    /// Graphics context to emulate graphics methods on the PdfCanvas.
    /// </summary>
    private Graphics gdiGraphics ;

    private TransformMatrix savedTransform ;

    private bool hasPendingState;

    /// <summary>
    /// Unit converter for horizontal units.
    /// </summary>
    private PdfUnitConvertor xUnitConvertor;

    /// <summary>
    /// Unit converter for vertical units.
    /// </summary>
    private PdfUnitConvertor yUnitConvertor;

    /// <summary>
    /// Save state.
    /// </summary>
    private PdfGraphicsState savedState;

    private bool disposed = true;

    private bool isLayered = false;

    private bool isPrinting = false;

    private bool skipCache = false;

    private Hashtable containerStates = new Hashtable();

    private bool hasContainer = true;

    private long ImageQuality = 100L;

    private bool isStrokeOnly = false;

    private List<string> excludedNames = new List<string>();

    private Dictionary<string, CachedFont> resourceMap = new Dictionary<string, CachedFont>();

    Hashtable cache = new Hashtable();

    private float scaleX = 1;
    private float scaleY = 1;

    private bool isSuspended = false;

    bool isRecording;

    PdfBlendMode blendMode;

    bool CompoundMode = false;

    bool isTextMode = false;
    private object currentTag;
    private RectangleF pendingBounds;

    private RegistryKey registry;
    private string[] cachedValueNames;
    private bool clipEmpty;
    RectangleF boundsRect;

    internal bool GetRecording()
    {
        return isRecording;
    }

    internal void SetRecording(bool value)
    {
        isRecording = value;
    }

    internal RegistryKey OpenLocalMachineKey()
    {
        if (registry == null)
            this.registry = Registry.LocalMachine.OpenSubKey(PdfNamedAction.b("", 0), false);
        return this.registry;
    }

    internal string[] ListRegistryValueNames()
    {
        if (cachedValueNames == null)
        {
            List<string> origin = new List<string>();
            string[] names = OpenLocalMachineKey().GetValueNames();
            foreach (string name in names)
            {
                origin.Add(name.ToLower());
            }
            origin.Sort();
            cachedValueNames = origin.ToArray();
            origin.Clear();
            origin = null;
        }
        return cachedValueNames;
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
        return this.blendMode;
    }

    internal void SetBlendMode(PdfBlendMode value)
    {
        this.blendMode = value;
    }

    /// <summary>
    /// Gets the PdfCanvas.
    /// </summary>
    public PdfCanvas Canvas()
    {
        return canvas;
    }

    /// <summary>
    /// Gets graphics context.
    /// </summary>
    public Graphics GetGraphics()
    {
        return gdiGraphics;
    }

    internal RectangleF GetBounds()
    {
        return boundsRect;
    }

    internal void SetBounds2(RectangleF value)
    {
        boundsRect = value;
    }

    public Matrix GetTransform()
    {
        return this.GetGraphics().Transform;
    }

    public void SetTransform(Matrix value)
    {
        this.ResetState();
        this.GetGraphics().Transform = value;

        TransformMatrix newRectStorage = CreateScaledMatrix(value, this.GetPageScale());

        this.Canvas().Restore(PdfNamedAction.b("", 14));
        this.RefreshGraphicsState();
        this.Canvas().SetTransformationMatrix(newRectStorage);
    }

    public float GetPageScale()
    {
        return this.GetGraphics().PageScale;
    }

    public void SetPageScale(float value)
    {
        this.GetGraphics().PageScale = value;
        this.Canvas().Restore(PdfNamedAction.b("", 4));
        this.RefreshGraphicsState();
        this.Canvas().ScaleTransform(value, value);
    }

    public GraphicsUnit GetPageUnit()
    {
        return this.GetGraphics().PageUnit;
    }

    public void SetPageUnit(GraphicsUnit value)
    {
        this.GetGraphics().PageUnit = value;
        float scaleX = 1f;
        float scaleY = 1f;

        if (value != GraphicsUnit.Display)
        {
            scaleX = this.GetXUnitConvertor().ConvertUnits(scaleX, ConvertUnit(value),
                PdfGraphicsUnit.Pixel);
            scaleY = this.GetYUnitConvertor().ConvertUnits(scaleY, ConvertUnit(value),
                PdfGraphicsUnit.Pixel);
        }

        this.Canvas().Restore(PdfNamedAction.b("", 11));
        this.Canvas().ScaleTransform(scaleX, scaleY);
    }

    /// <summary>
    /// Horizontal unit converter.
    /// </summary>
    private PdfUnitConvertor GetXUnitConvertor()
    {
        if (xUnitConvertor == null)
            this.xUnitConvertor = new PdfUnitConvertor(this.GetGraphics());
        return this.xUnitConvertor;
    }

    /// <summary>
    /// Vertical unit converter.
    /// </summary>
    private PdfUnitConvertor GetYUnitConvertor()
    {
        if (yUnitConvertor == null)
            this.yUnitConvertor = new PdfUnitConvertor(this.GetGraphics());
        return this.yUnitConvertor;
    }

    public bool GetIsLayered()
    {
        return isLayered;
    }

    public void SetIsLayered(bool value)
    {
        isLayered = value;
    }

    internal bool GetSkipCache()
    {
        return this.skipCache;
    }

    internal List<string> GetExcludedNames()
    {
        if (this.excludedNames == null)
            this.excludedNames = new List<string>();
        return this.excludedNames;
    }

    internal bool GetIsStrokeOnly()
    {
        return this.isStrokeOnly;
    }

    internal Dictionary<string, CachedFont> GetResourceMap()
    {
        if (this.resourceMap == null)
            this.resourceMap = new Dictionary<string, CachedFont>();
        return this.resourceMap;
    }

    internal bool GetIsSuspended()
    {
        return isSuspended;
    }

    internal void SetIsSuspended(bool value)
    {
        isSuspended = value;
    }

    private ImageResource2 GetImageResource()
    {
        return GetTag() as ImageResource2;
    }

    internal object GetTag()
    {
        return this.currentTag;
    }

    internal void SetTag(object value)
    {
        if (this.currentTag != value)
        {
            this.currentTag = value;
        }
    }

    private RectangleF GetPendingBounds()
    {
        return this.pendingBounds;
    }

    private void SetPendingBounds(RectangleF value)
    {
        this.pendingBounds = value;
    }

    public FontResolver3(PdfCanvas canvas)
    {
        if (canvas == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 1));
        this.canvas = canvas;
    }

    public FontResolver3(PdfCanvas canvas, long photoQuality, bool highSpeed)
        :this(canvas)
    {            
        ImageQuality = photoQuality;
        skipCache = highSpeed;

    }

    public FontResolver3(PdfCanvas canvas, long photoQuality, bool highSpeed, List<string> printableAreas)
        : this(canvas, photoQuality, highSpeed)
    {
        excludedNames = printableAreas;
    } 
   
    public FontResolver3(PdfCanvas canvas,long photoQuality,bool highSpeed,List<string> printableAreas,bool exportStyle)
        : this(canvas,photoQuality,highSpeed,printableAreas)
    {
        this.isStrokeOnly = exportStyle;
    }

    public FontResolver3(PdfCanvas canvas, long photoQuality, bool highSpeed, List<string> printableAreas, bool exportStyle, Dictionary<string, CachedFont> formWidgets)
        : this(canvas, photoQuality, highSpeed, printableAreas, exportStyle)
    {
        this.resourceMap = formWidgets;
    }

    /// <summary>
    /// Saves the graphics context.
    /// </summary>
    /// <returns></returns>
    public GraphicsContainer BeginContainer2()
    {
        this.ResetState();
        this.MarkDisposed();

        this.Canvas().Restore(PdfNamedAction.b("", 16));
        PdfGraphicsState s = canvas.Save();
        GraphicsContainer g = this.GetGraphics().BeginContainer();
        containerStates[g] = s;
        this.hasContainer = true;
        return g;        
    }

    /// <summary>
    /// Saves the graphics context.
    /// </summary>
    /// <returns></returns>
    public GraphicsContainer BeginRegionContainer(RectangleF dstRect, RectangleF srcRect,
        GraphicsUnit srcUnit)
    {
        this.ResetState();
        this.MarkDisposed();

        this.Canvas().Restore(PdfNamedAction.b("", 13));
        PdfGraphicsState s = canvas.Save();
        GraphicsContainer g = this.GetGraphics().BeginContainer(dstRect, srcRect,
            srcUnit);
        containerStates[g] = s;
        return g;        
    }

    /// <summary>
    /// Clears the entire drawing surface and fills it with an opaque color.
    /// </summary>
    /// <param name="color">The color to fill the current drawing surface with.</param>
    public void ClearWithColor(Color color)
    {
         this.GetGraphics().Clear(color);
         using (Brush b = new SolidBrush(color))
         {
             RectangleF[] rects = new RectangleF[1];
             rects[0] = this.GetGraphics().ClipBounds;
             this.FillRectangles(b, rects);
         }
    }

    /// <summary>
    /// Draws an arc representing a portion of an ellipse specified by a pair
    /// of coordinates, a width, and a height.
    /// </summary>
    /// <param name="pen">System.Drawing.Pen that determines the
    /// color, width, and style of the arc. </param>
    /// <param name="rect">Necessary.
    /// The rectangle that defines the boundaries of the ellipse.</param>
    /// <param name="startAngle">Necessary.
    /// Start angle for the current arc, in degrees clockwisely</param>
    /// <param name="sweepAngle">Necessary.
    /// Sweep angle of the arc, in degrees clockwisely</param>
    public void DrawArc2(Pen pen, RectangleF rect,
        float startAngle, float sweepAngle)
    {
        // Check parameter..
        if (pen == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 15));

        this.FlushPending();

        PdfPen pen1 = ToPdfPen(pen);

        this.Canvas().DrawArc(pen1, rect, startAngle, sweepAngle);
        ResetState2();
    }

    /// <summary>
    /// Draws a Bezier spline defined by four System.Drawing.PointF structures.
    /// </summary>
    /// <param name="pen">Necessary.
    /// System.Drawing.Pen that determines the color, width, and style of the curve. </param>
    /// <param name="points">Necessary. Corresponding to points of the spline.</param>
    public void DrawBezierSegments(Pen pen, PointF[] points)
    {
        PdfPen pdfPen = null;
        int cnt = 3;
        int i = 0;
        PointF start;
        if (pen == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));

        if (points == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        if (points.Length < 4)
            throw new ArgumentException(PdfNamedAction.b("", 4),
                PdfNamedAction.b("", 4));
        this.FlushPending();

        pdfPen = ToPdfPen(pen);

        start = points[i++];
        while (i + cnt <= points.Length)
        {
            PointF pt1 = points[i++];
            PointF pt2 = points[i++];
            PointF end = points[i++];
            this.Canvas().DrawBezier(pdfPen, start, pt1, pt2, end);
            start = end;
        }
        ResetState2();
    }

    /// <summary>
    /// Draws a polygon defined by an array of System.Drawing.Point structures.
    /// </summary>
    /// <param name="pen">Necessary.
    /// System.Drawing.Pen that determines the color, width, and style of the curve. </param>
    /// <param name="points">Necessary.
    /// Supposed to be an array of System.Drawing.PointF
    /// structures that represent the polygon to draw.</param>
    /// <param name="tension">Not used.
    /// A value greater than or equal to 0.0F that specifies
    /// the tension of the curve.</param>
    /// <param name="fillMode">Not used.
    /// Member of the System.Drawing.Drawing2D.FillMode that specifies
    /// the fill mode of the curve.</param>
    public void DrawPolygon2(Pen pen, PointF[] points,
        float tension, PdfFillMode fillMode)
    {
        if (pen == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 16));
        PdfPen pdfPen = ToPdfPen(pen);
        this.Canvas().DrawPolygon(pdfPen, points);
    }

    /// <summary>
    /// Draws a curve defined by an array of System.Drawing.PointF structures.
    /// </summary>
    /// <param name="pen">Necessary.
    /// System.Drawing.Pen that determines the color, width, and style of the curve. </param>
    /// <param name="points">Necessary. Corresponding to points of the curve.</param>
    /// <param name="origins">Necessary. Corresponding to the actual
    /// curve to be drawn.</param>
    /// <param name="offset">Not used.</param>
    /// <param name="numberOfSegments">Not used.</param>
    /// <param name="tension">Necessary.
    /// A value greater than or equal to 0.0F that specifies the tension of the curve.</param>
    public void DrawPathSegments(Pen pen, PointF[] points, PointF[] origins,
        int offset, int numberOfSegments, float tension)
    {
        GraphicsPath p = new GraphicsPath();
        bool isLine = HasCrossingSegments(points);
        if (isLine)
        {
            p.AddLines(points);              
        }
        else
        {
            p.AddCurve(points, tension); 
        }
        DrawPathWithPen(pen, p);

        DrawCustomLineEnd(pen, points,origins,false);
    }


    /// <summary>
    /// Draws an ellipse specified by a bounding System.Drawing.Rectangle.
    /// </summary>
    /// <param name="pen">Necessary.
    /// System.Drawing.Pen that determines the color, width, and
    /// style of the ellipse.</param>
    /// <param name="rect">Necessary.
    /// System.Drawing.RectangleF structure that represents the
    /// bounding rectangle that defines the ellipse.</param>
    public void DrawEllipse2(Pen pen, RectangleF rect)
    {
        PdfPen pdfPen = null;
        if (pen == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 13));

        this.FlushPending();
        pdfPen = ToPdfPen(pen);
        this.Canvas().DrawEllipse(pdfPen, rect);
        ResetState2();
    }

    /// <summary>
    /// Draws an System.Drawing.Image into the specified rectangle.
    /// </summary>
    /// <param name="image">Necessary.
    /// System.Drawing.Image to draw.</param>
    /// <param name="rect">Necessary. Rectangle to draw the image.</param>
    /// <param name="srcRect">Not used.</param>
    /// <param name="srcUnit">Not used.</param>
    public void DrawImageRect(Image image, RectangleF rect,
        RectangleF srcRect, GraphicsUnit srcUnit)
    {
        PdfImage pdfImage = null;
        if (image == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 4));
        this.FlushPending();
        pdfImage = PdfImage.FromImage(image);
        if (image is Bitmap)
        {
            ((PdfBitmap)pdfImage).Quality = ImageQuality;
        }
        this.Canvas().DrawImage(pdfImage, rect);
        ResetState2();
    }
    /// <summary>
    /// Draws the System.Drawing.Image within the rectangle given by the points.
    /// </summary>
    /// <param name="image">Necessary.
    /// The System.Drawing.Image to draw.</param>
    /// <param name="points">Necessary.
    /// An array of three System.Drawing.PointF structures that defines the
    /// destination quadrangle</param>
    /// <param name="srcRect">Not used.</param>
    /// <param name="srcUnit">Not used.</param>
    public void DrawImageParallelogram(Image image, PointF[] points,
        RectangleF srcRect, GraphicsUnit srcUnit)
    {
        PdfImage pdfImage = null;
        if (image == null)
            throw new ArgumentNullException(PdfNamedAction.b("", 17));
        if (points.Length < 0 || points.Length > 3)
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 17),
                points, PdfNamedAction.b("", 17));
        this.FlushPending();
        pdfImage = PdfImage.FromImage(image);
        if (image is Bitmap)
        {
            ((PdfBitmap)pdfImage).Quality = ImageQuality;
        }

        float x = Math.Min(points[0].X, points[2].X);
        float y = points[0].Y;
        float width = points[1].X - points[0].X;
        float height = points[2].Y - points[0].Y;
        RectangleF destRect = new RectangleF(x,y,width,height);
        this.Canvas().DrawImage(pdfImage, destRect);

        ResetState2();
    }

}
