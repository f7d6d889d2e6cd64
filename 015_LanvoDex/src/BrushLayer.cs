/*
 * Keeps a stack of paths, a text state and a graphics state for one drawing layer, and turns path
 * operations into fill and stroke calls that concrete subclasses carry out. Path-building calls
 * push or extend paths on the stack. The paint and clip operations drain that stack into one
 * combined path, then send it to RenderPath for filling, RenderShape for stroking, or FillShape
 * for FillPath. Each of these transforms a copy of the path by the current transformation matrix.
 * ProcessNext collects node paths into the graphics state's FillPaint, which EndTextObject then
 * passes to FillShape.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

/// <summary>
/// Subclasses supply the real drawing through DrawShape, DrawImage, FillPath and FetchPath, and the
/// saving through Save.
/// </summary>
internal abstract class BrushLayer : LayerContext
{
    //Current text state.
    private ITextState textState;
    //Current graphics state.
    private IGraphicsState graphicsState;
    //Type of the layer.
    private readonly LayerType layerType;
    //Stack of the paths being built.
    private readonly ItemStack paths;
    //Height of the layer.
    private int height;
    //Width of the layer.
    private int width;
    //Set while a path is filled and stroked in one operation.
    protected bool isFillStroking;
    //Brush used to paint the layer.
    private TextureBrush brush;

    //Raised when the layer reports a message.
    public event Handler2 MessageReceived;

    public abstract void Save(Stream stream, ExportOptions options);

    public abstract LayerBase Context { get; }

    protected abstract void DrawShape(PenBase pen, Graphics2 path);

    protected abstract void DrawImage(IDrawingSurface surface, Graphics2 path);

    protected abstract void FetchPath(IDocumentNode node, out Graphics2 path);

    public abstract void MoveTo(float x, float y);

    public abstract void SetClip(IBitmapSource2 source);

    public abstract void SetPattern(FillPathBatch batch);

    protected abstract void FillPath(Graphics2 path, FillMode fillMode);

    public abstract void Dispose();

    public TextureBrush Brush
    {
        get { return brush; }
        set { brush = value; }
    }

    protected BrushLayer(LayerBase owner) : this(LayerType.GDIPlus, owner)
    {
    }

    protected BrushLayer(LayerType type, LayerBase owner) : this(type, owner, LayerFactory.CreateGeometry(type))
    {
    }

    protected BrushLayer(LayerType type, LayerBase owner, ITransformMatrix matrix)
    {
        // The stack must exist before any path call, so it is created first, ahead of the size
        // check that may throw.
        paths = new ItemStack();
        //Get the size of the owner.
        int sizeX = ((Point2)owner.GetComponent(typeof(Point2))).X;
        // The size is read twice from the owner's Point2 component, and both sides must be
        // positive: a 0x480 owner throws here, before any state is created.
        int sizeY = ((Point2)owner.GetComponent(typeof(Point2))).Y;
        if (sizeX <= 0 || sizeY <= 0)
        {
            throw new ArgumentOutOfRangeException("owner", string.Format("Invalid layer size: {0}x{1}", sizeX, sizeY));
        }
        layerType = type;
        graphicsState = LayerFactory.CreateLayerSpec(layerType);
        textState = LayerFactory.CreateLayerHandle(layerType);
        width = sizeX;
        height = sizeY;
        // The starting CTM is the one from the layer factory multiplied by the given matrix, so
        // every later transform builds on it.
        Graphics.CtmMatrix.Multiply(matrix);
    }

    public virtual bool IsClipped
    {
        get { return false; }
    }

    public int Height
    {
        get { return height; }
        protected set { height = value; }
    }

    public int Width
    {
        get { return width; }
        protected set { width = value; }
    }

    //Clear all paths.
    public void ResetPath()
    {
        paths.Clear();
    }

    //Free the brush.
    public void ReleaseBrush()
    {
        // Setting Brush to null afterwards makes RenderPath fall back to the soft-mask surface,
        // and a second call does nothing.
        if (Brush != null)
        {
            Brush.Dispose();
            Brush = null;
        }
    }

    public void SaveFile(string fileName)
    {
        SaveFile(fileName, new ImageRenderOptions());
    }

    public void SaveFile(string fileName, ExportOptions options)
    {
        // FileMode.Create replaces an existing file, and the stream is closed once Save returns or
        // throws.
        using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
        {
            Save(stream, options);
        }
    }

    public void Save(Stream stream)
    {
        Save(stream, new ImageRenderOptions());
    }

    public ITextState Paths
    {
        get { return textState; }
    }

    public IGraphicsState Graphics
    {
        get { return graphicsState; }
    }

    public Graphics2 CurrentPath
    {
        // Returns the top of the stack without removing it, which is the path that AddRectangle
        // and ClosePath work on.
        get { return paths.Peek(); }
    }

    public LayerType LayerType
    {
        get { return layerType; }
    }

    public virtual void Initialize()
    {
        // Takes shallow copies of both states, then stores the current Brush as the new graphics
        // state's texture, so the two stay linked.
        CloneTextState();
        graphicsState = (IGraphicsState)Graphics.CloneShallow();
        graphicsState.Texture = Brush;
    }

    public virtual void Update()
    {
        // Deep copies replace both states. The texture is then copied back into Brush, but only
        // when the copied state is not null.
        RefreshPaths();
        graphicsState = (IGraphicsState)Graphics.CloneDeep();
        if (graphicsState != null)
        {
            Brush = graphicsState.Texture;
        }
    }

    public void CloneTextState()
    {
        textState = (ITextState)Paths.CloneShallow();
    }

    public void RefreshPaths()
    {
        textState = (ITextState)Paths.CloneDeep();
    }

    public void ClosePath()
    {
        paths.Peek().CloseFigure();
    }

    //Close the current path and stroke all paths.
    public void CloseStroke()
    {
        paths.Peek().CloseFigure();
        Graphics2 path;
        // Each popped path is stroked on its own, and the loop runs until Pop yields null, so the
        // stack is empty afterwards.
        while ((path = paths.Pop()) != null)
        {
            RenderShape(path);
        }
    }

    //Close the current path, then fill and stroke all paths with the winding rule.
    public void FillWinding()
    {
        // Paths are cloned into one combined path, so a single fill and a single stroke cover them
        // all and the popped originals are not changed.
        Graphics2 combined = LayerFactory.CreateBrushLayer(layerType);
        paths.Peek().CloseFigure();
        Graphics2 path;
        while ((path = paths.Pop()) != null)
        {
            combined.Append(path.Clone());
        }
        try
        {
            // The flag is true only while the fill and the stroke run, and the finally block
            // clears it even if either call throws.
            isFillStroking = true;
            RenderPath(combined, FillMode.Winding);
            RenderShape(combined);
        }
        finally
        {
            isFillStroking = false;
        }
    }

    //Close the current path, then fill and stroke all paths with the even-odd rule.
    public void FillAlternate()
    {
        // Same as FillWinding except for the fill rule: the even-odd rule leaves holes where paths
        // overlap an even number of times.
        Graphics2 combined = LayerFactory.CreateBrushLayer(layerType);
        paths.Peek().CloseFigure();
        Graphics2 path;
        while ((path = paths.Pop()) != null)
        {
            combined.Append(path.Clone());
        }
        try
        {
            isFillStroking = true;
            RenderPath(combined, FillMode.Alternate);
            RenderShape(combined);
        }
        finally
        {
            isFillStroking = false;
        }
    }

    //Clear all paths.
    public void EndPath()
    {
        paths.Clear();
    }

    //Fill and stroke all paths with the winding rule.
    public void PaintWinding()
    {
        // Unlike FillWinding, the top path is not closed first, so an open figure is filled and
        // stroked as it stands.
        Graphics2 combined = LayerFactory.CreateBrushLayer(layerType);
        Graphics2 path;
        while ((path = paths.Pop()) != null)
        {
            combined.Append(path.Clone());
        }
        try
        {
            isFillStroking = true;
            RenderPath(combined, FillMode.Winding);
            RenderShape(combined);
        }
        finally
        {
            isFillStroking = false;
        }
    }

    //Fill and stroke all paths with the even-odd rule.
    public void PaintAlternate()
    {
        Graphics2 combined = LayerFactory.CreateBrushLayer(layerType);
        Graphics2 path;
        while ((path = paths.Pop()) != null)
        {
            combined.Append(path.Clone());
        }
        try
        {
            isFillStroking = true;
            RenderPath(combined, FillMode.Alternate);
            RenderShape(combined);
        }
        finally
        {
            isFillStroking = false;
        }
    }

    //Fill all paths with the winding rule.
    public void DrawWinding()
    {
        // Only the fill runs here, so isFillStroking stays false.
        Graphics2 combined = LayerFactory.CreateBrushLayer(layerType);
        Graphics2 path;
        while ((path = paths.Pop()) != null)
        {
            combined.Append(path.Clone());
        }
        RenderPath(combined, FillMode.Winding);
    }

    //Stroke all paths.
    public void DrawStroke()
    {
        Graphics2 combined = LayerFactory.CreateBrushLayer(layerType);
        Graphics2 path;
        while ((path = paths.Pop()) != null)
        {
            combined.Append(path.Clone());
        }
        RenderShape(combined);
    }

    //Stroke a path with the current pen.
    public void RenderShape(Graphics2 path)
    {
        // The pen is built from ClipPath and the flatness tolerance, so a null ClipPath makes
        // stroking fail with this exception.
        if (Graphics.ClipPath == null)
        {
            throw new InvalidOperationException("No stroke paint is set.");
        }
        PenBase pen = LayerFactory.CreateShapeLayer(Graphics.ClipPath, (double)Graphics.FlatnessTolerance, LayerType, this);
        Graphics2 source = path;
        // The path is cloned so that applying the CTM does not change the caller's path, and a
        // null clone ends the stroke silently.
        Graphics2 transformed = source.Clone();
        if (transformed == null)
        {
            return;
        }
        ITransformMatrix ctm = Graphics.CtmMatrix;
        transformed.AppendTransformed(ctm);
        DrawShape(pen, transformed);
    }

    //Fill all paths with the even-odd rule.
    public void DrawAlternate()
    {
        Graphics2 combined = LayerFactory.CreateBrushLayer(layerType);
        Graphics2 path;
        while ((path = paths.Pop()) != null)
        {
            combined.Append(path.Clone());
        }
        RenderPath(combined, FillMode.Alternate);
    }

    //Add all paths to the clip with the winding rule.
    public void StrokePath()
    {
        // The combined path is passed to FillPath through FillShape rather than painted through
        // RenderPath.
        Graphics2 combined = LayerFactory.CreateBrushLayer(layerType);
        Graphics2 path;
        while ((path = paths.Pop()) != null)
        {
            combined.Append(path.Clone());
        }
        FillShape(combined, FillMode.Winding);
    }

    //Add all paths to the clip with the even-odd rule.
    public void StrokeAlternate()
    {
        Graphics2 combined = LayerFactory.CreateBrushLayer(layerType);
        Graphics2 path;
        while ((path = paths.Pop()) != null)
        {
            combined.Append(path.Clone());
        }
        FillShape(combined, FillMode.Alternate);
    }

    protected void FillShape(Graphics2 path, FillMode fillMode)
    {
        Graphics2 target = path;
        // A null path is ignored rather than passed to the subclass.
        if (target != null)
        {
            FillPath(target, fillMode);
        }
    }

    //Multiply the current transformation matrix.
    public virtual void AppendCurve(float a, float b, float c, float d, float e, float f)
    {
        // The six values form an affine matrix that is multiplied into the CTM, so repeated calls
        // add to each other instead of replacing the CTM.
        ITransformMatrix matrix = LayerFactory.CreateGeometryFromValues(a, b, c, d, e, f, LayerType);
        Graphics.CtmMatrix.Multiply(matrix);
    }

    //Reset the text matrices.
    public void ResetTransforms()
    {
        Paths.TextMatrix.Reset();
        Paths.LineMatrix.Reset();
    }

    //Apply the collected text clip and reset the text matrices.
    public void EndTextObject()
    {
        // FillPaint holds the paths that ProcessNext collected, and it is passed on only if it has
        // segments. The text matrices are reset in either case.
        if (!Graphics.FillPaint.HasNoSegments)
        {
            FillShape(Graphics.FillPaint, FillMode.Winding);
        }
        Paths.TextMatrix.Reset();
        Paths.LineMatrix.Reset();
    }

    public virtual void Visit(IColorSpaceProvider provider)
    {
    }

    public virtual void Leave(IColorSpaceProvider provider)
    {
    }

    //Move the text position.
    public void Translate(float x, float y)
    {
        ITransformMatrix matrix = LayerFactory.CreateGeometry(LayerType);
        // The new matrix starts as a copy of the line matrix and then gets the offset, so each
        // move is measured from the start of the current line. Both matrices then hold the result.
        matrix.MultiplyWith(Paths.LineMatrix, System.Drawing.Drawing2D.MatrixOrder.Append);
        matrix.Translate(x, y);
        Paths.TextMatrix.Assign(matrix);
        Paths.LineMatrix.Assign(matrix);
    }

    //Set the text matrices.
    public void Transform(float a, float b, float c, float d, float e, float f)
    {
        // Unlike Translate, the earlier line matrix is thrown away, and both matrices are set to
        // the same six values.
        ITransformMatrix matrix = LayerFactory.CreateGeometryFromValues(a, b, c, d, e, f, LayerType);
        Paths.TextMatrix.Assign(matrix);
        Paths.LineMatrix.Assign(matrix);
    }

    //Start a new path at the given point.
    public void LineTo(float x, float y)
    {
        // Each call pushes a new path that starts at (x, y). It does not extend the current path.
        Graphics2 path = LayerFactory.CreatePositionedBrushLayer(LayerType, x, y);
        paths.Push(path);
    }

    public void AddRectangle(float x, float y, float width, float height)
    {
        // The rectangle goes on a new path whose start is its corner, and that path is closed, so
        // it stays on the stack closed until a paint call drains it.
        LineTo(x, y);
        Graphics2 path = CurrentPath;
        path.AddRectangle(x, y, width, height);
        ClosePath();
    }

    //Fill a path with the current paint or brush.
    protected void RenderPath(Graphics2 path, FillMode fillMode)
    {
        // The default fill surface comes from the soft mask and smoothness tolerance. A set Brush
        // replaces it with a surface made from the brush image.
        IDrawingSurface surface = LayerFactory.CreateTextLayerWithContext(Graphics.SoftMask, (double)Graphics.SmoothnessTolerance, LayerType, this);
        if (Brush != null)
        {
            MemoryStream stream = new MemoryStream();
            try
            {
                //Save the brush image and take over its transformation.
                Brush.Image.Save(stream, ImageFormat.Png);
                System.Drawing.Drawing2D.Matrix matrix = Brush.Transform;
                float m11 = matrix.Elements[0];
                float m12 = matrix.Elements[1];
                float m21 = matrix.Elements[2];
                // m22 is forced to be zero or negative: 2 becomes -2, while -3 and 0 stay as they
                // are.
                float m22 = matrix.Elements[3] > 0f ? -matrix.Elements[3] : matrix.Elements[3];
                float dx = matrix.Elements[4];
                float dy = matrix.Elements[5];
                TransformMatrix brushMatrix = new TransformMatrix(m11, m12, m21, m22, dx, dy);
                surface = LayerFactory.CreateTextLayerFromBytes(stream.ToArray(), brushMatrix, LayerType);
            }
            finally
            {
                if (stream != null)
                {
                    ((IDisposable)stream).Dispose();
                }
            }
        }
        // Only the clone gets the CTM and the fill rule, so the combined path passed in stays
        // unchanged.
        Graphics2 transformed = path.Clone();
        if (transformed != null)
        {
            ITransformMatrix ctm = Graphics.CtmMatrix;
            transformed.AppendTransformed(ctm);
            transformed.SetFillMode(fillMode);
            DrawImage(surface, transformed);
        }
        // The surface is disposed whether or not the clone was drawn.
        surface.Dispose();
    }

    public virtual void Begin(IColorSpaceProvider provider)
    {
    }

    public virtual void End(IColorSpaceProvider provider)
    {
    }

    public virtual void Finish()
    {
    }

    //Add the path of a node to the text clip.
    public void ProcessNext(IDocumentNode node)
    {
        Graphics2 path;
        // The node's path is fetched before the render mode is checked. Modes 0 to 3 then return
        // without using it.
        FetchPath(node, out path);
        if ((int)Paths.RenderMode < 4)
        {
            return;
        }
        if (path == null)
        {
            return;
        }
        if (path.HasNoSegments)
        {
            return;
        }
        // Non-empty paths build up in FillPaint until EndTextObject uses it.
        Graphics.FillPaint.Append(path);
    }

    protected void Notify(string message)
    {
        // With no subscribers the message is dropped.
        if (MessageReceived != null)
        {
            MessageReceived(message);
        }
    }

    //Length of a distance in device space.
    protected double ScaledLength(double length)
    {
        float x = 0f;
        float y = 0f;
        // The point (length, 0) is sent through the CTM, and its distance from the origin is
        // returned. With a CTM that only scales by 2, a length of 3 maps to (6, 0) and gives 6.
        Graphics.CtmMatrix.TransformPoint((float)length, y, out x, out y);
        double result = Math.Sqrt((double)(x * x + y * y));
        return result;
    }
}
