/*
 * Collects GDI+-style drawing calls into a tree of vector shape objects rather than drawing
 * pixels, and leaves output, images, text and clipping to subclasses through the abstract Core
 * members. The supported Draw and Fill overloads turn their arguments into floats and end in a
 * private Add* builder. That builder converts coordinates with ConvertUnit, copies the current
 * matrix out of transformState, attaches a pen and/or a solid-colour brush, and appends a ClipPath
 * to recordedContent, which sits under pathRoot. Pens with a custom start or end cap go to
 * drawingSink instead. Transform calls change transformState in place, Save and Restore push and
 * pop copies of it on stateStack, and text measurement is delegated to the renderer given to
 * SetRenderer.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;

internal abstract class EmfGraphicsBase : Canvas
{
    // Fields
    protected readonly int resolutionScale = 1;
    /// <summary>
    /// Holds the current matrix, clip and render origin. Each recorded shape copies the matrix's
    /// six values when it is added, so later transform calls don't reach shapes already recorded.
    /// </summary>
    protected GraphicsState2 transformState;
    /// <summary>
    /// Copies pushed by Save and popped by Restore, last in first out.
    /// </summary>
    protected Stack stateStack;
    protected Stack pathStack;
    /// <summary>
    /// Root of the recording tree: it carries the 1/resolutionScale scale and has recordedContent
    /// as its only child.
    /// </summary>
    protected ShapeGroup pathRoot;
    /// <summary>
    /// Every Add* builder appends its shape here, so the child order follows the order of the
    /// drawing calls.
    /// </summary>
    protected ShapeGroup recordedContent;
    protected System.Drawing.Drawing2D.SmoothingMode smoothingMode;
    protected System.Drawing.GraphicsUnit pageUnit;
    protected float pageScale;
    protected int miterLimit;
    protected System.Drawing.Drawing2D.CompositingQuality compositingQuality;
    protected System.Drawing.Text.TextRenderingHint textRenderingHint;
    protected int pixelWidth;
    protected int pixelHeight;
    protected System.Drawing.Imaging.ImageFormat imageFormat;
    protected MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting;
    protected System.IO.Stream outputStream;
    protected IObjectReference parentSurface;
    /// <summary>
    /// Stays 96 when the constructor gets no converter setting; otherwise the constructor replaces
    /// it with the setting's XDpi (and dpiY with YDpi).
    /// </summary>
    protected float dpiX = 96f;
    protected float dpiY = 96f;
    /// <summary>
    /// Target for text measurement, region bounds and resource release. The constructor doesn't set
    /// it, so SetRenderer has to run before MeasureString, MeasureCharacterRanges, ClipBounds or
    /// ReleaseRenderer.
    /// </summary>
    protected IGraphicsContext renderer;
    /// <summary>
    /// Receives the lines, arcs, curves and paths whose pen has a custom cap, together with the cap
    /// objects split off by SplitCustomCaps.
    /// </summary>
    protected ICappedLineRenderer drawingSink = new CappedPenRenderer();

    // Abstract members
    public abstract void Prepare();

    public abstract System.Drawing.Bitmap CreateBitmap();

    public abstract void DrawImage(System.Drawing.Image image, System.Drawing.Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, System.Drawing.GraphicsUnit srcUnit);

    /// <summary>
    /// DrawString passes PositiveInfinity for width and height when the caller gives only a point,
    /// and the caller's rectangle size otherwise.
    /// </summary>
    protected abstract void DrawStringCore(string text, System.Drawing.Font font, System.Drawing.Brush brush, float x, float y, float width, float height, System.Drawing.StringFormat format);

    public abstract void FillRegion(System.Drawing.Brush brush, System.Drawing.Region region);

    public abstract ShapeGroup GetTransform();

    protected abstract void SetClipCore(System.Drawing.Region region, System.Drawing.Drawing2D.CombineMode combineMode);

    protected abstract void DrawImageCore(float x, float y, float width, float height, System.Drawing.Image image);

    /// <summary>
    /// Same conversion as the one-argument form, with the dots-per-inch value given explicitly.
    /// </summary>
    internal abstract float ConvertUnit(float value, float dpi);

    /// <summary>
    /// Applied to each coordinate and size before it is stored in a shape by the Add* builders
    /// other than AddPath; AddCurve applies it to its computed control points as well.
    /// </summary>
    internal abstract float ConvertUnit(float value);

    /// <summary>
    /// Fixes the output size, format and stream, applies the converter's DPI, resets quality
    /// settings to their defaults, builds the empty recording tree and finally registers with the
    /// parent surface.
    /// </summary>
    public EmfGraphicsBase(
        int width,
        int height,
        System.Drawing.Imaging.ImageFormat imageFormat,
        MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting,
        System.IO.Stream stream,
        IObjectReference parentSurface)
    {
        this.converterSetting = converterSetting;

        // With no converter setting the 96 dpi field defaults stay in effect.
        if (this.converterSetting != null)
        {
            this.dpiX = this.converterSetting.XDpi;
            this.dpiY = this.converterSetting.YDpi;
        }

        this.pixelWidth = width;
        this.pixelHeight = height;
        this.imageFormat = imageFormat;
        this.outputStream = stream;
        this.parentSurface = parentSurface;
        this.textRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
        this.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.None);
        this.pageUnit = System.Drawing.GraphicsUnit.Pixel;
        this.pageScale = 1f;
        // Default miter limit of 4, also returned by ClipDepth.
        this.miterLimit = 4;
        this.compositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
        this.stateStack = new Stack();
        this.transformState = new GraphicsState2();
        // Runs before Register so the recording tree already exists when the parent surface
        // receives this canvas.
        this.InitializeRecording();
        // A null parent surface is allowed; the canvas is then simply not registered.
        if (this.parentSurface != null)
            this.parentSurface.Register(this);
    }

    // Methods
    public int PixelWidth()
    {
        return this.pixelWidth;
    }

    public int PixelHeight()
    {
        return this.pixelHeight;
    }

    /// <summary>
    /// Builds the two-level tree. pathRoot gets a matrix scaled by 1/resolutionScale in both axes
    /// and holds recordedContent, which then collects every shape. With resolutionScale 1 the scale
    /// is 1/1 = 1.
    /// </summary>
    private void InitializeRecording()
    {
        this.pathStack = new Stack();
        this.pathRoot = new ShapeGroup();
        System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
        // The division is done in double and narrowed to float, once for x and once for y.
        matrix.Scale((float)(1d / resolutionScale), (float)(1d / resolutionScale));
        this.pathRoot.SetTransform(ToTransformMatrix(matrix));
        this.recordedContent = new ShapeGroup();
        this.pathRoot.Add(this.recordedContent);
    }

    /// <summary>
    /// Copies the six affine values in Matrix.Elements order (m11, m12, m21, m22, dx, dy), so a
    /// matrix translated by (10, 20) becomes (1, 0, 0, 1, 10, 20). The result holds plain floats,
    /// so later changes to m don't affect it.
    /// </summary>
    public static TransformMatrix ToTransformMatrix(System.Drawing.Drawing2D.Matrix m)
    {
        return new TransformMatrix(m.Elements[0], m.Elements[1], m.Elements[2], m.Elements[3], m.Elements[4], m.Elements[5]);
    }

    public IGraphicsContext Renderer()
    {
        return this.renderer;
    }

    // Canvas's names for two of these values (the interface names them otherwise, in the same order).
    IGraphicsContext Canvas.Context()
    {
        return this.Renderer();
    }

    float Canvas.DpiY()
    {
        return this.PageScaleFactor();
    }

    /// <summary>
    /// Must be called before any member that delegates to the renderer.
    /// </summary>
    public void SetRenderer(IGraphicsContext value)
    {
        this.renderer = value;
    }

    public void Clear(System.Drawing.Color color)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Calls ReleaseResources on the renderer; Paint does nothing more than this.
    /// </summary>
    public void ReleaseRenderer()
    {
        this.renderer.ReleaseResources();
    }

    public void Paint()
    {
        this.ReleaseRenderer();
    }

    /// <summary>
    /// The integer, Rectangle and RectangleF overloads all widen their values to float and reuse
    /// the float overload.
    /// </summary>
    public void DrawArc(System.Drawing.Pen pen, System.Drawing.Rectangle rect, float startAngle, float sweepAngle)
    {
        this.DrawArc(pen, (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height, startAngle, sweepAngle);
    }

    public void DrawArc(System.Drawing.Pen pen, System.Drawing.RectangleF rect, float startAngle, float sweepAngle)
    {
        this.DrawArc(pen, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    public void DrawArc(System.Drawing.Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle)
    {
        this.DrawArc(pen, (float)x, (float)y, (float)width, (float)height, (float)startAngle, (float)sweepAngle);
    }

    /// <summary>
    /// An arc whose pen has a custom cap on either end goes to drawingSink with the caps split off.
    /// Any other arc is recorded by AddArc with the pen and no brush.
    /// </summary>
    public void DrawArc(System.Drawing.Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
        if (this.HasCustomCap(pen))
        {
            // SplitCustomCaps sets the caller's pen caps to Flat, so the pen passed in stays
            // changed after this call.
            PenWithCaps caps = this.SplitCustomCaps(pen);
            this.drawingSink.DrawArc(this, caps.Pen, caps.StartCap, caps.EndCap, x, y, width, height, startAngle, sweepAngle);
            return;
        }
        this.AddArc(pen, null, x, y, width, height, startAngle, sweepAngle);
    }

    public void DrawBezier(System.Drawing.Pen pen, System.Drawing.Point pt1, System.Drawing.Point pt2, System.Drawing.Point pt3, System.Drawing.Point pt4)
    {
        throw new NotSupportedException();
    }

    public void DrawBezier(System.Drawing.Pen pen, System.Drawing.PointF pt1, System.Drawing.PointF pt2, System.Drawing.PointF pt3, System.Drawing.PointF pt4)
    {
        throw new NotSupportedException();
    }

    public void DrawBezier(System.Drawing.Pen pen, float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
    {
        throw new NotSupportedException();
    }

    public void DrawBeziers(System.Drawing.Pen pen, System.Drawing.Point[] points)
    {
        throw new NotSupportedException();
    }

    public void DrawBeziers(System.Drawing.Pen pen, System.Drawing.PointF[] points)
    {
        throw new NotSupportedException();
    }

    public void DrawLines(System.Drawing.Pen pen, System.Drawing.Point[] points)
    {
        throw new NotSupportedException();
    }

    public void DrawLines(System.Drawing.Pen pen, System.Drawing.PointF[] points)
    {
        throw new NotSupportedException();
    }

    public void DrawClosedCurve(System.Drawing.Pen pen, System.Drawing.Point[] points, float tension, System.Drawing.Drawing2D.FillMode fillMode)
    {
        throw new NotSupportedException();
    }

    public void DrawClosedCurve(System.Drawing.Pen pen, System.Drawing.PointF[] points, float tension, System.Drawing.Drawing2D.FillMode fillMode)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Uses the default tension 0.5; the point-array overloads that take no tension pass this
    /// value.
    /// </summary>
    public void DrawCurve(System.Drawing.Pen pen, System.Drawing.Point[] points)
    {
        this.DrawCurve(pen, points, 0.5f);
    }

    public void DrawCurve(System.Drawing.Pen pen, System.Drawing.PointF[] points)
    {
        this.DrawCurve(pen, points, 0.5f);
    }

    /// <summary>
    /// Covers the whole array: offset 0 and one segment fewer than points, so 4 points give 3
    /// segments.
    /// </summary>
    public void DrawCurve(System.Drawing.Pen pen, System.Drawing.Point[] points, float tension)
    {
        this.DrawCurve(pen, points, 0, points.Length - 1, tension);
    }

    public void DrawCurve(System.Drawing.Pen pen, System.Drawing.PointF[] points, float tension)
    {
        this.DrawCurve(pen, points, 0, points.Length - 1, tension);
    }

    public void DrawCurve(System.Drawing.Pen pen, System.Drawing.PointF[] points, int offset, int numberOfSegments)
    {
        this.DrawCurve(pen, points, offset, numberOfSegments, 0.5f);
    }

    /// <summary>
    /// Copies the integer points into PointF values one by one and forwards them. A null or empty
    /// array draws nothing.
    /// </summary>
    public void DrawCurve(System.Drawing.Pen pen, System.Drawing.Point[] points, int offset, int numberOfSegments, float tension)
    {
        if (points == null || points.Length == 0)
        {
            return;
        }
        System.Drawing.PointF[] pointsF = new System.Drawing.PointF[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            pointsF[i] = new System.Drawing.PointF();
            pointsF[i].X = points[i].X;
            pointsF[i].Y = points[i].Y;
        }
        this.DrawCurve(pen, pointsF, offset, numberOfSegments, tension);
    }

    /// <summary>
    /// The custom-cap check works as in DrawArc. Otherwise AddCurvePoints records an unfilled
    /// curve, with false for the filled flag.
    /// </summary>
    public void DrawCurve(System.Drawing.Pen pen, System.Drawing.PointF[] points, int offset, int numberOfSegments, float tension)
    {
        if (this.HasCustomCap(pen))
        {
            PenWithCaps caps = this.SplitCustomCaps(pen);
            this.drawingSink.DrawCurve(this, caps.Pen, caps.StartCap, caps.EndCap, points, offset, numberOfSegments, tension);
            return;
        }
        this.AddCurvePoints(pen, points, offset, numberOfSegments, tension, false);
    }

    /// <summary>
    /// The Draw/Fill ellipse overloads differ only in passing a pen or a brush to AddEllipse; the
    /// unused one stays null.
    /// </summary>
    public void DrawEllipse(System.Drawing.Pen pen, System.Drawing.Rectangle rect)
    {
        this.AddEllipse(pen, null, (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
    }

    public void DrawEllipse(System.Drawing.Pen pen, System.Drawing.RectangleF rect)
    {
        this.AddEllipse(pen, null, rect.X, rect.Y, rect.Width, rect.Height);
    }

    public void DrawOval(System.Drawing.Pen pen, int x, int y, int width, int height)
    {
        this.AddEllipse(pen, null, (float)x, (float)y, (float)width, (float)height);
    }

    public void DrawEllipse(System.Drawing.Pen pen, float x, float y, float width, float height)
    {
        this.AddEllipse(pen, null, x, y, width, height);
    }

    /// <summary>
    /// Point-only overloads draw the image at its own Width and Height.
    /// </summary>
    public void DrawImage(System.Drawing.Image image, System.Drawing.Point point)
    {
        this.DrawImage(image, point.X, point.Y, image.Width, image.Height);
    }

    public void DrawImage(System.Drawing.Image image, System.Drawing.PointF point)
    {
        this.DrawImage(image, point.X, point.Y, (float)image.Width, (float)image.Height);
    }

    public void DrawImage(System.Drawing.Image image, System.Drawing.Rectangle rect)
    {
        this.DrawImage(image, rect.X, rect.Y, rect.Width, rect.Height);
    }

    public void DrawImage(System.Drawing.Image image, System.Drawing.RectangleF rect)
    {
        this.DrawImage(image, rect.X, rect.Y, rect.Width, rect.Height);
    }

    public void DrawImage(System.Drawing.Image image, int x, int y)
    {
        this.DrawImage(image, x, y, image.Width, image.Height);
    }

    public void DrawImage(System.Drawing.Image image, float x, float y)
    {
        this.DrawImage(image, x, y, (float)image.Width, (float)image.Height);
    }

    /// <summary>
    /// The int casts truncate toward zero, so a source x of 2.9 becomes 2.
    /// </summary>
    public void DrawImage(System.Drawing.Image image, System.Drawing.Rectangle destRect, float srcX, float srcY, float srcWidth, float srcHeight, System.Drawing.GraphicsUnit srcUnit)
    {
        this.DrawImage(image, destRect, (int)srcX, (int)srcY, (int)srcWidth, (int)srcHeight, srcUnit);
    }

    public void DrawImage(System.Drawing.Image image, System.Drawing.Rectangle destRect, System.Drawing.Rectangle srcRect, System.Drawing.GraphicsUnit srcUnit)
    {
        this.DrawImage(image, destRect, srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height, srcUnit);
    }

    public void DrawImage(System.Drawing.Image image, System.Drawing.RectangleF destRect, System.Drawing.RectangleF srcRect, System.Drawing.GraphicsUnit srcUnit)
    {
        // The destination rectangle is truncated to integers in the same way, e.g. a width of 10.7
        // becomes 10; the source values are truncated in the overload it calls.
        this.DrawImage(image, new System.Drawing.Rectangle((int)destRect.X, (int)destRect.Y, (int)destRect.Width, (int)destRect.Height), srcRect.X, srcRect.Y, srcRect.Width, srcRect.Height, srcUnit);
    }

    public void DrawImage(System.Drawing.Image image, System.Drawing.Rectangle destRect, int srcX, int srcY, int srcWidth, int srcHeight, System.Drawing.GraphicsUnit srcUnit, System.Drawing.Imaging.ImageAttributes imageAttributes)
    {
    }

    /// <summary>
    /// The integer and float overloads both end in DrawImageCore with float arguments in (x, y,
    /// width, height, image) order.
    /// </summary>
    public void DrawImage(System.Drawing.Image image, int x, int y, int width, int height)
    {
        this.DrawImageCore((float)x, (float)y, (float)width, (float)height, image);
    }

    public void DrawImage(System.Drawing.Image image, float x, float y, float width, float height)
    {
        this.DrawImageCore(x, y, width, height, image);
    }

    public void DrawLine(System.Drawing.Pen pen, System.Drawing.Point pt1, System.Drawing.Point pt2)
    {
        this.DrawLine(pen, pt1.X, pt1.Y, pt2.X, pt2.Y);
    }

    public void DrawLine(System.Drawing.Pen pen, System.Drawing.PointF pt1, System.Drawing.PointF pt2)
    {
        this.DrawLine(pen, pt1.X, pt1.Y, pt2.X, pt2.Y);
    }

    public void DrawLine(System.Drawing.Pen pen, int x1, int y1, int x2, int y2)
    {
        this.DrawLine(pen, (float)x1, (float)y1, (float)x2, (float)y2);
    }

    /// <summary>
    /// DrawLine reads the pen's caps first, so the pen must not be null. Custom-capped lines go to
    /// drawingSink, and all others become a line shape through AddLine.
    /// </summary>
    public void DrawLine(System.Drawing.Pen pen, float x1, float y1, float x2, float y2)
    {
        if (this.HasCustomCap(pen))
        {
            PenWithCaps caps = this.SplitCustomCaps(pen);
            this.drawingSink.DrawLine(this, caps.Pen, caps.StartCap, caps.EndCap, x1, y1, x2, y2);
            return;
        }
        this.AddLine(pen, x1, y1, x2, y2);
    }

    public void DrawPolygon(System.Drawing.Pen pen, System.Drawing.Point[] points)
    {
        throw new NotSupportedException();
    }

    public void DrawPolygon(System.Drawing.Pen pen, System.Drawing.PointF[] points)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Custom-capped pens are routed as in DrawLine; otherwise the path is converted by AddPath and
    /// stroked with no brush.
    /// </summary>
    public void DrawPath(System.Drawing.Pen pen, System.Drawing.Drawing2D.GraphicsPath path)
    {
        if (this.HasCustomCap(pen))
        {
            PenWithCaps caps = this.SplitCustomCaps(pen);
            this.drawingSink.DrawPath(this, caps.Pen, caps.StartCap, caps.EndCap, path);
            return;
        }
        this.AddPath(pen, null, path);
    }

    public void DrawPie(System.Drawing.Pen pen, System.Drawing.Rectangle rect, float startAngle, float sweepAngle)
    {
        this.DrawPie(pen, (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height, startAngle, sweepAngle);
    }

    public void DrawPie(System.Drawing.Pen pen, System.Drawing.RectangleF rect, float startAngle, float sweepAngle)
    {
        this.DrawPie(pen, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);
    }

    public void DrawPie(System.Drawing.Pen pen, int x, int y, int width, int height, int startAngle, int sweepAngle)
    {
        this.DrawPie(pen, (float)x, (float)y, (float)width, (float)height, (float)startAngle, (float)sweepAngle);
    }

    /// <summary>
    /// The pen is passed to AddPie with its caps unchanged; pies don't go through drawingSink.
    /// </summary>
    public void DrawPie(System.Drawing.Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
        this.AddPie(pen, null, x, y, width, height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Flattens the points into x,y pairs, so (1,2),(3,4) becomes [1, 2, 3, 4], and records them
    /// through AddPolygon with the pen only. A null or empty array draws nothing.
    /// </summary>
    public void DrawPolyline(System.Drawing.Pen pen, System.Drawing.Point[] points)
    {
        if (points == null || points.Length == 0)
        {
            return;
        }
        float[] coords = new float[points.Length * 2];
        for (int i = 0; i < points.Length; i++)
        {
            coords[i * 2] = points[i].X;
            coords[(i * 2) + 1] = points[i].Y;
        }
        this.AddPolygon(pen, null, coords, System.Drawing.Drawing2D.FillMode.Alternate);
    }

    public void DrawPolyline(System.Drawing.Pen pen, System.Drawing.PointF[] points)
    {
        if (points == null || points.Length == 0)
        {
            return;
        }
        float[] coords = new float[points.Length * 2];
        for (int i = 0; i < points.Length; i++)
        {
            coords[i * 2] = points[i].X;
            coords[(i * 2) + 1] = points[i].Y;
        }
        this.AddPolygon(pen, null, coords, System.Drawing.Drawing2D.FillMode.Alternate);
    }

    public void DrawRectangle(System.Drawing.Pen pen, System.Drawing.Rectangle rect)
    {
        this.AddRectangle(pen, null, (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
    }

    public void DrawEllipse(System.Drawing.Pen pen, int x, int y, int width, int height)
    {
        this.AddRectangle(pen, null, (float)x, (float)y, (float)width, (float)height);
    }

    public void DrawRectangle(System.Drawing.Pen pen, float x, float y, float width, float height)
    {
        this.AddRectangle(pen, null, x, y, width, height);
    }

    public void DrawRectangles(System.Drawing.Pen pen, System.Drawing.Rectangle[] rects)
    {
        throw new NotSupportedException();
    }

    public void DrawRectangles(System.Drawing.Pen pen, System.Drawing.RectangleF[] rects)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// With only a point there is no layout box, so PositiveInfinity is passed for width and
    /// height.
    /// </summary>
    public void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.PointF point)
    {
        this.DrawStringCore(text, font, brush, point.X, point.Y, float.PositiveInfinity, float.PositiveInfinity, null);
    }

    public void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.RectangleF layoutRect)
    {
        this.DrawStringCore(text, font, brush, layoutRect.X, layoutRect.Y, layoutRect.Width, layoutRect.Height, null);
    }

    public void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.PointF point, System.Drawing.StringFormat format)
    {
        this.DrawStringCore(text, font, brush, point.X, point.Y, float.PositiveInfinity, float.PositiveInfinity, format);
    }

    public void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.RectangleF layoutRect, System.Drawing.StringFormat format)
    {
        this.DrawStringCore(text, font, brush, layoutRect.X, layoutRect.Y, layoutRect.Width, layoutRect.Height, format);
    }

    public void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, float x, float y)
    {
        this.DrawStringCore(text, font, brush, x, y, float.PositiveInfinity, float.PositiveInfinity, null);
    }

    public void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, float x, float y, System.Drawing.StringFormat format)
    {
        this.DrawStringCore(text, font, brush, x, y, float.PositiveInfinity, float.PositiveInfinity, format);
    }

    /// <summary>
    /// Widens the integer rectangle to RectangleF and reuses the float overload, passing no format.
    /// </summary>
    public void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.Rectangle layoutRect)
    {
        System.Drawing.RectangleF rectF = new System.Drawing.RectangleF((float)layoutRect.X, (float)layoutRect.Y, (float)layoutRect.Width, (float)layoutRect.Height);
        this.DrawString(text, font, brush, rectF);
    }

    public void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.Rectangle layoutRect, System.Drawing.StringFormat format)
    {
        System.Drawing.RectangleF rectF = new System.Drawing.RectangleF((float)layoutRect.X, (float)layoutRect.Y, (float)layoutRect.Width, (float)layoutRect.Height);
        this.DrawString(text, font, brush, rectF, format);
    }

    public void ExcludeClip(System.Drawing.Rectangle rect)
    {
        throw new NotSupportedException();
    }

    public void ExcludeClip(System.Drawing.Region region)
    {
        throw new NotSupportedException();
    }

    public void FillClosedCurve(System.Drawing.Brush brush, System.Drawing.Point[] points)
    {
        throw new NotSupportedException();
    }

    public void FillClosedCurve(System.Drawing.Brush brush, System.Drawing.PointF[] points)
    {
        throw new NotSupportedException();
    }

    public void FillClosedCurve(System.Drawing.Brush brush, System.Drawing.Point[] points, System.Drawing.Drawing2D.FillMode fillMode)
    {
        throw new NotSupportedException();
    }

    public void FillClosedCurve(System.Drawing.Brush brush, System.Drawing.PointF[] points, System.Drawing.Drawing2D.FillMode fillMode)
    {
        throw new NotSupportedException();
    }

    public void FillClosedCurve(System.Drawing.Brush brush, System.Drawing.Point[] points, System.Drawing.Drawing2D.FillMode fillMode, float tension)
    {
        throw new NotSupportedException();
    }

    public void FillClosedCurve(System.Drawing.Brush brush, System.Drawing.PointF[] points, System.Drawing.Drawing2D.FillMode fillMode, float tension)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Fill overloads pass a null pen and the brush, so the shape gets a fill colour and no
    /// outline.
    /// </summary>
    public void FillEllipse(System.Drawing.Brush brush, System.Drawing.Rectangle rect)
    {
        this.AddEllipse(null, brush, (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
    }

    public void FillEllipse(System.Drawing.Brush brush, System.Drawing.RectangleF rect)
    {
        this.AddEllipse(null, brush, rect.X, rect.Y, rect.Width, rect.Height);
    }

    public void FillEllipse(System.Drawing.Brush brush, int x, int y, int width, int height)
    {
        this.AddEllipse(null, brush, (float)x, (float)y, (float)width, (float)height);
    }

    public void FillEllipse(System.Drawing.Brush brush, float x, float y, float width, float height)
    {
        this.AddEllipse(null, brush, x, y, width, height);
    }

    public void FillPath(System.Drawing.Brush brush, System.Drawing.Drawing2D.GraphicsPath path)
    {
        this.AddPath(null, brush, path);
    }

    public void FillPie(System.Drawing.Brush brush, System.Drawing.Rectangle rect, float startAngle, float sweepAngle)
    {
        this.FillPie(brush, (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height, startAngle, sweepAngle);
    }

    public void FillPie(System.Drawing.Brush brush, int x, int y, int width, int height, int startAngle, int sweepAngle)
    {
        this.FillPie(brush, (float)x, (float)y, (float)width, (float)height, (float)startAngle, (float)sweepAngle);
    }

    public void FillPie(System.Drawing.Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
        this.AddPie(null, brush, x, y, width, height, startAngle, sweepAngle);
    }

    /// <summary>
    /// Without an explicit fill mode the polygon is filled with Alternate.
    /// </summary>
    public void FillPolygon(System.Drawing.Brush brush, System.Drawing.Point[] points)
    {
        this.FillPolygon(brush, points, System.Drawing.Drawing2D.FillMode.Alternate);
    }

    public void FillPolygon(System.Drawing.Brush brush, System.Drawing.PointF[] points)
    {
        this.FillPolygon(brush, points, System.Drawing.Drawing2D.FillMode.Alternate);
    }

    /// <summary>
    /// Flattens the points into x,y pairs as DrawPolyline does, then records a brush-only shape
    /// that uses the given fill mode. Null or empty input draws nothing.
    /// </summary>
    public void FillPolygon(System.Drawing.Brush brush, System.Drawing.Point[] points, System.Drawing.Drawing2D.FillMode fillMode)
    {
        if (points == null || points.Length == 0)
        {
            return;
        }
        float[] coords = new float[points.Length * 2];
        for (int i = 0; i < points.Length; i++)
        {
            coords[i * 2] = points[i].X;
            coords[(i * 2) + 1] = points[i].Y;
        }
        this.AddPolygon(null, brush, coords, fillMode);
    }

    public void FillPolygon(System.Drawing.Brush brush, System.Drawing.PointF[] points, System.Drawing.Drawing2D.FillMode fillMode)
    {
        if (points == null || points.Length == 0)
        {
            return;
        }
        float[] coords = new float[points.Length * 2];
        for (int i = 0; i < points.Length; i++)
        {
            coords[i * 2] = points[i].X;
            coords[(i * 2) + 1] = points[i].Y;
        }
        this.AddPolygon(null, brush, coords, fillMode);
    }

    public void FillRectangle(System.Drawing.Brush brush, System.Drawing.Rectangle rect)
    {
        this.AddRectangle(null, brush, (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
    }

    public void FillRectangle(System.Drawing.Brush brush, System.Drawing.RectangleF rect)
    {
        this.AddRectangle(null, brush, rect.X, rect.Y, rect.Width, rect.Height);
    }

    public void FillRectangle(System.Drawing.Brush brush, int x, int y, int width, int height)
    {
        this.AddRectangle(null, brush, (float)x, (float)y, (float)width, (float)height);
    }

    public void FillRectangle(System.Drawing.Brush brush, float x, float y, float width, float height)
    {
        this.AddRectangle(null, brush, x, y, width, height);
    }

    public void FillRectangles(System.Drawing.Brush brush, System.Drawing.Rectangle[] rects)
    {
        throw new NotSupportedException();
    }

    public void FillRectangles(System.Drawing.Brush brush, System.Drawing.RectangleF[] rects)
    {
        throw new NotSupportedException();
    }

    public void Flush()
    {
        throw new NotSupportedException();
    }

    public void Flush(System.Drawing.Drawing2D.FlushIntention intention)
    {
        throw new NotSupportedException();
    }

    public System.Drawing.Color GetNearestColor(System.Drawing.Color color)
    {
        throw new NotSupportedException();
    }

    public void IntersectClip(System.Drawing.Rectangle rect)
    {
        throw new NotSupportedException();
    }

    public void IntersectClip(System.Drawing.RectangleF rect)
    {
        throw new NotSupportedException();
    }

    public void IntersectClip(System.Drawing.Region region)
    {
        throw new NotSupportedException();
    }

    public bool IsVisible(System.Drawing.Point point)
    {
        throw new NotSupportedException();
    }

    public bool IsVisible(System.Drawing.PointF point)
    {
        throw new NotSupportedException();
    }

    public bool IsVisible(System.Drawing.Rectangle rect)
    {
        throw new NotSupportedException();
    }

    public bool IsVisible(System.Drawing.RectangleF rect)
    {
        throw new NotSupportedException();
    }

    public bool IsVisible(int x, int y)
    {
        throw new NotSupportedException();
    }

    public bool IsVisible(float x, float y)
    {
        throw new NotSupportedException();
    }

    public bool IsVisible(int x, int y, int width, int height)
    {
        throw new NotSupportedException();
    }

    public bool IsVisible(float x, float y, float width, float height)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// All measuring members pass their arguments to the renderer unchanged, so they need
    /// SetRenderer to have been called.
    /// </summary>
    public System.Drawing.Region[] MeasureCharacterRanges(string text, System.Drawing.Font font, System.Drawing.RectangleF layoutRect, System.Drawing.StringFormat stringFormat)
    {
        return this.renderer.MeasureCharacterRanges(text, font, layoutRect, stringFormat);
    }

    public System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font)
    {
        return this.renderer.MeasureString(text, font);
    }

    public System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, System.Drawing.SizeF layoutArea)
    {
        return this.renderer.MeasureString(text, font, layoutArea);
    }

    public System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, int width)
    {
        return this.renderer.MeasureString(text, font, width);
    }

    public System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, System.Drawing.PointF origin, System.Drawing.StringFormat stringFormat)
    {
        return this.renderer.MeasureString(text, font, origin, stringFormat);
    }

    public System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, System.Drawing.SizeF layoutArea, System.Drawing.StringFormat stringFormat)
    {
        return this.renderer.MeasureString(text, font, layoutArea, stringFormat);
    }

    public System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, int width, System.Drawing.StringFormat format)
    {
        return this.renderer.MeasureString(text, font, width, format);
    }

    public System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, System.Drawing.SizeF layoutArea, System.Drawing.StringFormat stringFormat, out int charactersFitted, out int linesFilled)
    {
        return this.renderer.MeasureString(text, font, layoutArea, stringFormat, out charactersFitted, out linesFilled);
    }

    /// <summary>
    /// Changes the current matrix in place; shapes already recorded keep the values they copied.
    /// </summary>
    public void MultiplyTransform(System.Drawing.Drawing2D.Matrix matrix)
    {
        this.transformState.Transform().Multiply(matrix);
    }

    public void MultiplyTransform(System.Drawing.Drawing2D.Matrix matrix, System.Drawing.Drawing2D.MatrixOrder order)
    {
        this.transformState.Transform().Multiply(matrix, order);
    }

    public void ResetClip()
    {
        throw new NotSupportedException();
    }

    public void ResetTransform()
    {
        this.transformState.Transform().Reset();
    }

    /// <summary>
    /// Pops the most recent copy pushed by Save and copies it back into transformState, so Save and
    /// Restore pair up in stack order. An empty stack throws InvalidOperationException.
    /// </summary>
    public void Restore(System.Drawing.Drawing2D.GraphicsState gstate)
    {
        if (this.stateStack.Count == 0)
        {
            throw new InvalidOperationException();
        }
        GraphicsState2 saved = (GraphicsState2)this.stateStack.Pop();
        this.transformState.CopyFrom(saved);
    }

    /// <summary>
    /// Defaults to Prepend, so the rotation is applied to a shape's points before the existing
    /// transform.
    /// </summary>
    public void RotateTransform(float angle)
    {
        this.RotateTransform(angle, System.Drawing.Drawing2D.MatrixOrder.Prepend);
    }

    public void RotateTransform(float angle, System.Drawing.Drawing2D.MatrixOrder order)
    {
        this.transformState.Transform().Rotate(angle, order);
    }

    public System.Drawing.Drawing2D.GraphicsState Save()
    {
        // Pushes a clone of the current state for Restore to pop.
        this.stateStack.Push(this.transformState.Clone());
        return null;
    }

    /// <summary>
    /// Matrix.Scale without an order argument prepends, as the rotation and translation defaults
    /// do.
    /// </summary>
    public void ScaleTransform(float sx, float sy)
    {
        this.transformState.Transform().Scale(sx, sy);
    }

    public void ScaleTransform(float sx, float sy, System.Drawing.Drawing2D.MatrixOrder order)
    {
        this.transformState.Transform().Scale(sx, sy, order);
    }

    public void SetClip(System.Drawing.Drawing2D.GraphicsPath path)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Copies the other canvas's clip region and replaces this canvas's clip with it.
    /// </summary>
    public void SetClip(Canvas graphics)
    {
        this.SetClip(graphics.Clip(), System.Drawing.Drawing2D.CombineMode.Replace);
    }

    public void SetClip(System.Drawing.Rectangle rect)
    {
        this.SetClip(new System.Drawing.Region(rect), System.Drawing.Drawing2D.CombineMode.Replace);
    }

    public void SetClip(System.Drawing.RectangleF rect)
    {
        this.SetClip(new System.Drawing.Region(rect), System.Drawing.Drawing2D.CombineMode.Replace);
    }

    public void SetClip(System.Drawing.Drawing2D.GraphicsPath path, System.Drawing.Drawing2D.CombineMode combineMode)
    {
        this.SetClip(new System.Drawing.Region(path), combineMode);
    }

    public void SetClip(Canvas graphics, System.Drawing.Drawing2D.CombineMode combineMode)
    {
        this.SetClip(graphics.Clip(), combineMode);
    }

    public void SetClip(System.Drawing.Rectangle rect, System.Drawing.Drawing2D.CombineMode combineMode)
    {
        this.SetClip(new System.Drawing.Region(rect), combineMode);
    }

    public void SetClip(System.Drawing.RectangleF rect, System.Drawing.Drawing2D.CombineMode combineMode)
    {
        this.SetClip(new System.Drawing.Region(rect), combineMode);
    }

    /// <summary>
    /// Every SetClip overload wraps its input in a Region and ends here; overloads that take no
    /// mode use Replace.
    /// </summary>
    public void SetClip(System.Drawing.Region region, System.Drawing.Drawing2D.CombineMode combineMode)
    {
        this.SetClipCore(region, combineMode);
    }

    public void TransformPoints(System.Drawing.Drawing2D.CoordinateSpace destSpace, System.Drawing.Drawing2D.CoordinateSpace srcSpace, System.Drawing.Point[] points)
    {
        throw new NotSupportedException();
    }

    public void TransformPoints(System.Drawing.Drawing2D.CoordinateSpace destSpace, System.Drawing.Drawing2D.CoordinateSpace srcSpace, System.Drawing.PointF[] points)
    {
        throw new NotSupportedException();
    }

    public void Translate2(int dx, int dy)
    {
        throw new NotSupportedException();
    }

    public void TranslateClip(float dx, float dy)
    {
        throw new NotSupportedException();
    }

    public void TranslateTransform(float dx, float dy)
    {
        this.TranslateTransform(dx, dy, System.Drawing.Drawing2D.MatrixOrder.Prepend);
    }

    public void TranslateTransform(float dx, float dy, System.Drawing.Drawing2D.MatrixOrder order)
    {
        this.transformState.Transform().Translate(this.ConvertUnit(dx, this.PageScale()), this.ConvertUnit(dy, this.DpiX()), order);
    }

    // Properties
    public System.Drawing.Region Clip()
    {
        return this.transformState.Clip();
    }

    public void SetClip(System.Drawing.Region region)
    {
        this.SetClip(region, System.Drawing.Drawing2D.CombineMode.Replace);
    }

    /// <summary>
    /// The renderer computes the bounds of the current clip region, so a renderer must be set.
    /// </summary>
    public System.Drawing.RectangleF ClipBounds()
    {
        return this.renderer.GetRegionBounds(this.transformState.Clip());
    }

    public float PageScale()
    {
        return this.dpiX;
    }

    public float DpiX()
    {
        return this.dpiY;
    }

    public bool IsClipEmpty()
    {
        throw new NotSupportedException();
    }

    public bool IsVisibleClipEmpty()
    {
        throw new NotSupportedException();
    }

    public System.Drawing.GraphicsUnit PageUnit()
    {
        return this.pageUnit;
    }

    /// <summary>
    /// Accepts only Display, Point and Pixel; any other unit throws ArgumentException and leaves
    /// the current unit unchanged.
    /// </summary>
    public void SetPageUnit(System.Drawing.GraphicsUnit value)
    {
        switch (value)
        {
            case System.Drawing.GraphicsUnit.Display:
            case System.Drawing.GraphicsUnit.Point:
            case System.Drawing.GraphicsUnit.Pixel:
                this.pageUnit = value;
                break;
            default:
                throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 0));
        }
    }

    public float PageScaleFactor()
    {
        return this.pageScale;
    }

    /// <summary>
    /// Stored as given, with no range check.
    /// </summary>
    public void SetPageScale(float value)
    {
        this.pageScale = value;
    }

    /// <summary>
    /// Kept in transformState together with the matrix and the clip.
    /// </summary>
    public System.Drawing.Point RenderOrigin()
    {
        return this.transformState.Origin();
    }

    public void SetRenderOrigin(System.Drawing.Point value)
    {
        this.transformState.SetOrigin(value);
    }

    public System.Drawing.Drawing2D.SmoothingMode SmoothingMode()
    {
        return this.smoothingMode;
    }

    public void SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode value)
    {
        this.smoothingMode = value;
    }

    public System.Drawing.Text.TextRenderingHint TextRenderingHint()
    {
        return this.textRenderingHint;
    }

    public void SetTextRenderingHint(System.Drawing.Text.TextRenderingHint value)
    {
        this.textRenderingHint = value;
    }

    /// <summary>
    /// Returns a clone, so changing the returned matrix doesn't change the canvas; SetTransform has
    /// to be used for that.
    /// </summary>
    public System.Drawing.Drawing2D.Matrix Transform()
    {
        return this.transformState.Transform().Clone();
    }

    public void SetTransform(System.Drawing.Drawing2D.Matrix value)
    {
        this.transformState.SetTransform(value);
    }

    public System.Drawing.RectangleF VisibleClipBounds()
    {
        throw new NotSupportedException();
    }

    public System.Drawing.Drawing2D.CompositingQuality CompositingQuality()
    {
        return this.compositingQuality;
    }

    public void SetCompositingQuality(System.Drawing.Drawing2D.CompositingQuality value)
    {
        this.compositingQuality = value;
    }

    public int ClipDepth()
    {
        return this.miterLimit;
    }

    public void SetClipDepth(int value)
    {
        this.miterLimit = value;
    }

    #region private class function

    /// <summary>
    /// Builds a one-figure ClipPath holding a single arc segment. Position and size go through
    /// ConvertUnit, while the start and sweep angles are stored as given. Either the pen or the
    /// brush may be null, and the finished shape is appended to recordedContent.
    /// </summary>
    private void AddArc(System.Drawing.Pen pen, System.Drawing.Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
        ClipPath shape = new ClipPath();
        // Copies the current matrix at this moment; later transform calls leave this shape
        // unchanged.
        shape.SetTransform(ToTransformMatrix(this.transformState.Transform().Clone()));
        PathSegmentGroup figure = new PathSegmentGroup();
        RecordedSegment arc = new RecordedSegment();
        arc.SetLocation(new System.Drawing.PointF(this.ConvertUnit(x), this.ConvertUnit(y)));
        arc.SetSize(new System.Drawing.SizeF(this.ConvertUnit(width), this.ConvertUnit(height)));
        arc.SetStartAngle(startAngle);
        arc.SetSweepAngle(sweepAngle);
        // The figure starts where the arc starts, so the outline begins on the curve itself.
        figure.SetStartPoint(arc.GetArcStart());
        figure.Add(arc);
        shape.Add(figure);
        if (pen != null)
        {
            shape.SetPen(CreatePen(pen));
        }
        if (brush != null)
        {
            // The brush must be a SolidBrush, because the cast requires it; only its colour is
            // kept, as a ColorBrush.
            shape.SetBrush(new ColorBrush(ColorConverter.FromColor(((System.Drawing.SolidBrush)brush.Clone()).Color)));
        }
        this.recordedContent.Add(shape);
    }

    /// <summary>
    /// Builds an arc like AddArc and adds a straight LineSegment from the four floats [startX,
    /// startY, endX, endY], taken from arc.GetStartPoint and arc.GetEndPoint. Pen and brush are
    /// optional, as in AddArc.
    /// </summary>
    private void AddPie(System.Drawing.Pen pen, System.Drawing.Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle)
    {
        ClipPath shape = new ClipPath();
        shape.SetTransform(ToTransformMatrix(this.transformState.Transform().Clone()));
        PathSegmentGroup figure = new PathSegmentGroup();
        RecordedSegment arc = new RecordedSegment();
        arc.SetLocation(new System.Drawing.PointF(this.ConvertUnit(x), this.ConvertUnit(y)));
        arc.SetSize(new System.Drawing.SizeF(this.ConvertUnit(width), this.ConvertUnit(height)));
        arc.SetStartAngle(startAngle);
        arc.SetSweepAngle(sweepAngle);
        figure.Add(arc);
        float[] chord = new float[4];
        chord[0] = arc.GetStartPoint().X;
        chord[1] = arc.GetStartPoint().Y;
        chord[2] = arc.GetEndPoint().X;
        chord[3] = arc.GetEndPoint().Y;
        LineSegment line = new LineSegment(chord);
        figure.Add(line);
        // The start point is set after both segments are added; it comes from GetArcStart, as in
        // AddArc.
        figure.SetStartPoint(arc.GetArcStart());
        shape.Add(figure);
        if (pen != null)
        {
            shape.SetPen(CreatePen(pen));
        }
        if (brush != null)
        {
            shape.SetBrush(new ColorBrush(ColorConverter.FromColor(((System.Drawing.SolidBrush)brush.Clone()).Color)));
        }
        this.recordedContent.Add(shape);
    }

    /// <summary>
    /// Always sets a pen, since only DrawLine calls this and it has already read the pen's caps.
    /// </summary>
    private void AddLine(System.Drawing.Pen pen, float x1, float y1, float x2, float y2)
    {
        ClipPath shape = ClipPath.CreateLine(new System.Drawing.PointF(this.ConvertUnit(x1), this.ConvertUnit(y1)), new System.Drawing.PointF(this.ConvertUnit(x2), this.ConvertUnit(y2)));
        shape.SetTransform(ToTransformMatrix(this.transformState.Transform().Clone()));
        shape.SetPen(CreatePen(pen));
        this.recordedContent.Add(shape);
    }

    /// <summary>
    /// The bounding rectangle is converted field by field, then the ellipse gets the copied matrix
    /// and an optional pen and brush.
    /// </summary>
    private void AddEllipse(System.Drawing.Pen pen, System.Drawing.Brush brush, float x, float y, float width, float height)
    {
        ClipPath shape = ClipPath.CreateEllipse(new System.Drawing.RectangleF(this.ConvertUnit(x), this.ConvertUnit(y), this.ConvertUnit(width), this.ConvertUnit(height)));
        shape.SetTransform(ToTransformMatrix(this.transformState.Transform().Clone()));
        if (pen != null)
        {
            shape.SetPen(CreatePen(pen));
        }
        if (brush != null)
        {
            shape.SetBrush(new ColorBrush(ColorConverter.FromColor(((System.Drawing.SolidBrush)brush.Clone()).Color)));
        }
        this.recordedContent.Add(shape);
    }

    /// <summary>
    /// PathConverter turns the GraphicsPath into a shape, and it receives this canvas as an
    /// argument. The current matrix and the optional pen and brush are then set here, as in the
    /// other builders.
    /// </summary>
    private void AddPath(System.Drawing.Pen pen, System.Drawing.Brush brush, System.Drawing.Drawing2D.GraphicsPath path)
    {
        ClipPath shape = PathConverter.ConvertPath(path, this);
        shape.SetTransform(ToTransformMatrix(this.transformState.Transform().Clone()));
        if (pen != null)
        {
            shape.SetPen(CreatePen(pen));
        }
        if (brush != null)
        {
            shape.SetBrush(new ColorBrush(ColorConverter.FromColor(((System.Drawing.SolidBrush)brush.Clone()).Color)));
        }
        this.recordedContent.Add(shape);
    }

    /// <summary>
    /// Expects flat x,y pairs. Fewer than two floats records nothing, while a single pair still
    /// records a shape. The array is converted in place; the callers shown pass arrays they have
    /// just built, so their own point arrays stay untouched.
    /// </summary>
    private void AddPolygon(System.Drawing.Pen pen, System.Drawing.Brush brush, float[] points, System.Drawing.Drawing2D.FillMode fillMode)
    {
        if (points == null || points.Length < 2)
        {
            return;
        }
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = this.ConvertUnit(points[i]);
        }
        ClipPath shape = new ClipPath();
        shape.SetTransform(ToTransformMatrix(this.transformState.Transform().Clone()));
        if (pen != null)
        {
            shape.SetPen(CreatePen(pen));
        }
        if (brush != null)
        {
            shape.SetBrush(new ColorBrush(ColorConverter.FromColor(((System.Drawing.SolidBrush)brush.Clone()).Color)));
            // The fill mode is set only when a brush is present; a pen-only shape keeps whatever
            // default ClipPath has.
            shape.SetFillMode(fillMode);
        }
        PathSegmentGroup figure = new PathSegmentGroup();
        // The figure starts at the first pair, and the LineSegment below still receives the whole
        // array, first pair included.
        figure.SetStartPoint(new System.Drawing.PointF(points[0], points[1]));
        figure.SetFilled(true);
        LineSegment lines = new LineSegment(points);
        figure.Add(lines);
        shape.Add(figure);
        this.recordedContent.Add(shape);
    }

    /// <summary>
    /// Same pattern as AddEllipse, using a rectangle shape from ClipPath.CreateRectangle.
    /// </summary>
    private void AddRectangle(System.Drawing.Pen pen, System.Drawing.Brush brush, float x, float y, float width, float height)
    {
        ClipPath shape = ClipPath.CreateRectangle(new System.Drawing.RectangleF(this.ConvertUnit(x), this.ConvertUnit(y), this.ConvertUnit(width), this.ConvertUnit(height)));
        shape.SetTransform(ToTransformMatrix(this.transformState.Transform().Clone()));
        if (pen != null)
        {
            shape.SetPen(CreatePen(pen));
        }
        if (brush != null)
        {
            shape.SetBrush(new ColorBrush(ColorConverter.FromColor(((System.Drawing.SolidBrush)brush.Clone()).Color)));
        }
        this.recordedContent.Add(shape);
    }

    /// <summary>
    /// Builds a coordinate array of the chosen points with one extra neighbour on each side, which
    /// AddCurve needs to compute end tangents. Where no real neighbour exists, the end point is
    /// repeated. Example: 3 points, offset 0, 2 segments gives pointCount 3, index 10, and coords
    /// p0,p0,p1,p2,p2. With 4 points, offset 1 and 1 segment, coords is p0,p1,p2,p3, so both
    /// neighbours are real.
    /// </summary>
    private void AddCurvePoints(System.Drawing.Pen pen, System.Drawing.PointF[] points, int offset, int numberOfSegments, float tension, bool filled)
    {
        int pointCount = numberOfSegments + 1;
        // Two floats per point for pointCount points plus two neighbours: 3 points need 3*2+4 = 10
        // floats.
        int index = pointCount * 2 + 4;
        float[] coords = new float[index];
        // Index of the point just after the range, which is the trailing neighbour when it exists.
        int source = offset + pointCount;
        // No point follows the range, so the last point is written into the trailing slot and is
        // copied again by the loop below.
        if (source == points.Length)
        {
            source--;
            coords[--index] = points[source].Y;
            coords[--index] = points[source].X;
        }
        // Fills coords from the back toward the front. It stops when the array is full or when it
        // runs out of source points.
        while (index > 0 && source >= 0)
        {
            coords[--index] = points[source].Y;
            coords[--index] = points[source].X;
            source--;
        }
        // The source points ran out before slot 0, which happens when the range starts at the
        // first point, so that point fills the leading neighbour slot too.
        if (index > 0)
        {
            coords[1] = points[0].Y;
            coords[0] = points[0].X;
        }
        this.AddCurve(pen, coords, tension, filled);
    }

    /// <summary>
    /// Converts a cardinal spline to cubic Bezier segments, one per pair of adjacent real points;
    /// coords holds one padding neighbour at each end. For the segment from P[i] to P[i+1],
    /// control1 = P[i] + t*(P[i+1]-P[i-1]) and control2 = P[i+1] - t*(P[i+2]-P[i]), with t =
    /// tension/3. Example with tension 0.5 and coords (0,0),(0,0),(30,0),(60,30),(60,30): the
    /// curves are (0,0),(5,0),(20,-5),(30,0) and (30,0),(40,5),(55,25),(60,30).
    /// </summary>
    protected void AddCurve(System.Drawing.Pen pen, float[] coords, float tension, bool filled)
    {
        ClipPath shape = new ClipPath();
        shape.SetTransform(ToTransformMatrix(this.transformState.Transform().Clone()));
        if (pen != null)
        {
            shape.SetPen(CreatePen(pen));
        }
        // The shape is appended before its figure and curves are built and attached to it.
        this.recordedContent.Add(shape);

        PathSegmentGroup figure = new PathSegmentGroup();
        figure.SetFilled(filled);
        // The figure starts at the first real point, skipping the leading padding pair.
        figure.SetStartPoint(new System.Drawing.PointF(this.ConvertUnit(coords[2]), this.ConvertUnit(coords[3])));
        shape.Add(figure);
        CurveGroup curves = new CurveGroup();
        figure.Add(curves);

        float startX = coords[2];
        float startY = coords[3];
        // Dividing by 3 turns tension into the Bezier factor t; 0.5 becomes about 0.1667.
        tension /= 3f;
        float dx = coords[4] - coords[0];
        float dy = coords[5] - coords[1];
        // First control point of the first segment, using the leading neighbour in coords[0] and
        // [1] for the tangent.
        float control1X = coords[2] + tension * dx;
        float control1Y = coords[3] + tension * dy;
        // Keeps i on a start point that has a following point and a neighbour after that. With 10
        // floats, i takes 2 and 4, which gives 2 curves.
        int last = coords.Length - 4;
        for (int i = 2; i < last; i += 2)
        {
            dx = coords[i + 4] - coords[i];
            dy = coords[i + 5] - coords[i + 1];
            // Second control point, pulled back from the segment's end along the tangent from its
            // two neighbours.
            float control2X = coords[i + 2] - tension * dx;
            float control2Y = coords[i + 3] - tension * dy;
            BezierCurve curve = default(BezierCurve);
            curve.SetStart(new System.Drawing.PointF(this.ConvertUnit(startX), this.ConvertUnit(startY)));
            curve.SetControl1(new System.Drawing.PointF(this.ConvertUnit(control1X), this.ConvertUnit(control1Y)));
            curve.SetControl2(new System.Drawing.PointF(this.ConvertUnit(control2X), this.ConvertUnit(control2Y)));
            curve.SetEnd(new System.Drawing.PointF(this.ConvertUnit(coords[i + 2]), this.ConvertUnit(coords[i + 3])));
            curves.Add(curve);
            startX = coords[i + 2];
            startY = coords[i + 3];
            // The next segment's first control point uses the same dx and dy, so the tangent is
            // continuous where two segments meet.
            control1X = coords[i + 2] + tension * dx;
            control1Y = coords[i + 3] + tension * dy;
        }
    }

    /// <summary>
    /// Copies a System.Drawing pen into a DashedPen: colour or brush, width, caps, dash settings,
    /// line join, miter limit and pen type. A null pen gives null.
    /// </summary>
    public static DashedPen CreatePen(System.Drawing.Pen pen)
    {
        DashedPen result = null;
        if (pen == null)
        {
            return null;
        }
        try
        {
            // Solid-colour pens are built from their colour; other pen types are built from their
            // brush.
            if (pen.PenType == PenType.SolidColor)
            {
                result = new DashedPen(pen.Color, pen.Width);
            }
            else
            {
                result = new DashedPen(pen.Brush, pen.Width);
            }
            // The cast keeps only a SolidBrush's colour; for any other brush type the cast throws
            // and the catch below returns the pen built so far.
            if (pen.Brush != null)
            {
                result.SetBrush(new ColorBrush(ColorConverter.FromColor(((System.Drawing.SolidBrush)pen.Brush.Clone()).Color)));
            }
            result.SetStartCap(pen.StartCap);
            result.SetEndCap(pen.EndCap);
            result.SetDashCap(pen.DashCap);
            result.SetDashOffset(pen.DashOffset);
            // The dash pattern is read only for styles other than Solid.
            if (pen.DashStyle != DashStyle.Solid)
            {
                result.SetDashPattern(pen.DashPattern);
            }
            result.SetDashStyle(pen.DashStyle);
            result.SetLineJoin(pen.LineJoin);
            result.SetMiterLimit(pen.MiterLimit);
            result.PenType = pen.PenType;
            return result;
        }
        catch
        {
            // Any failure returns the partly built pen, or null if the constructor itself threw.
            return result;
        }
    }

    /// <summary>
    /// Records one unfilled cubic Bezier from (x1,y1) to (x4,y4), with (x2,y2) and (x3,y3) as
    /// control points. All four points go through ConvertUnit, and the start point is set on both
    /// the figure and the curve.
    /// </summary>
    protected void AddBezier(System.Drawing.Pen pen, float x1, float y1, float x2, float y2, float x3, float y3, float x4, float y4)
    {
        ClipPath shape = new ClipPath();
        shape.SetTransform(ToTransformMatrix(this.transformState.Transform().Clone()));
        if (pen != null)
        {
            shape.SetPen(CreatePen(pen));
        }
        this.recordedContent.Add(shape);

        PathSegmentGroup figure = new PathSegmentGroup();
        figure.SetFilled(false);
        figure.SetStartPoint(new System.Drawing.PointF(this.ConvertUnit(x1), this.ConvertUnit(y1)));
        shape.Add(figure);
        CurveGroup curves = new CurveGroup();
        figure.Add(curves);

        BezierCurve curve = default(BezierCurve);
        curve.SetStart(new System.Drawing.PointF(this.ConvertUnit(x1), this.ConvertUnit(y1)));
        curve.SetControl1(new System.Drawing.PointF(this.ConvertUnit(x2), this.ConvertUnit(y2)));
        curve.SetControl2(new System.Drawing.PointF(this.ConvertUnit(x3), this.ConvertUnit(y3)));
        curve.SetEnd(new System.Drawing.PointF(this.ConvertUnit(x4), this.ConvertUnit(y4)));
        curves.Add(curve);
    }

    /// <summary>
    /// True when either end of the pen uses LineCap.Custom.
    /// </summary>
    private bool HasCustomCap(System.Drawing.Pen pen)
    {
        if (pen.StartCap == LineCap.Custom || pen.EndCap == LineCap.Custom)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Moves each custom cap into the result and sets that end of the caller's pen to Flat, then
    /// clones the pen. The clone therefore has flat caps where the custom ones were. An end that
    /// wasn't custom leaves its cap field in the result unset.
    /// </summary>
    private PenWithCaps SplitCustomCaps(System.Drawing.Pen pen)
    {
        PenWithCaps caps = new PenWithCaps();
        if (pen.StartCap == LineCap.Custom)
        {
            caps.StartCap = pen.CustomStartCap;
            pen.StartCap = LineCap.Flat;
        }
        if (pen.EndCap == LineCap.Custom)
        {
            caps.EndCap = pen.CustomEndCap;
            pen.EndCap = LineCap.Flat;
        }
        caps.Pen = (System.Drawing.Pen)pen.Clone();
        return caps;
    }
    #endregion
}
