/*
 * An abstract rendering layer that collects path segments on a stack and turns them into clip
 * operations, brush-backed image draws or plain fills, which derived classes carry out. It also
 * holds a render state, a document-info state and a current brush. LineTo and Rectangle push
 * segments onto the stack. Each flush-style method pops every segment, merges clones into one
 * combined path and sends it to FillPath, FillPathWithMode or FillWithMode with a winding or
 * alternate fill mode. Begin/End and Reset/Rebuild must be called in pairs, because each push
 * replaces the held state and the matching pop restores it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;
using System.Threading;
using LanvoDex.General.Render.ViewLayer;


internal abstract class LayerBase : IPageRenderer {

    /// <summary>
    /// Replaced by the result of PushState or PopState on every Reset and Rebuild, so it always
    /// refers to the top of the document-info stack.
    /// </summary>
    private DocumentInfo info;

    /// <summary>
    /// Replaced on every Begin and End by the pushed or popped state; FillPath and FillPathWithMode
    /// read its transform, clip path and clip region.
    /// </summary>
    private IRenderState renderState;

    private readonly LayerType layerType;

    /// <summary>
    /// Segments pushed by LineTo; every flush-style method pops until Pop returns null, leaving the
    /// stack empty.
    /// </summary>
    private readonly PathStack pathStack;

    /// <summary>
    /// Holds the constructor's column count, and PageCount returns it; width holds the row count
    /// and CurrentPage returns it.
    /// </summary>
    private int height;

    private int width;

    /// <summary>
    /// True only while the paired draw and clip calls of Pause, Resume, Redo and Save run; the
    /// finally blocks reset it even when a draw throws.
    /// </summary>
    protected bool isFillingPath;

    private Brush brush;

    /// <summary>
    /// Multicast delegate that is updated with compare-exchange loops rather than a lock.
    /// </summary>
    private ChangeHandler changed;

    public Brush Brush() {
        return this.brush;
    }

    public void Brush2(Brush value) {
        this.brush = value;
    }

    /// <summary>
    /// Derived classes write the layer's output into the stream; LoadWithOptions and LoadStream
    /// both route here.
    /// </summary>
    public abstract void ReadStream(Stream stream, ImageLayerBase options);
    
    public abstract RenderContext Cache();

    protected abstract void ApplyClip(IEntityBase entity, DrawParameters path);

    protected abstract void DrawImage(IRenderTarget target, DrawParameters path);

    protected abstract void TakePath(IFontHandle font, out DrawParameters path);
    
    public abstract void Skew(float x, float y);

    public abstract void DrawText(TextRun text);

    public abstract void DrawPath(PathShape shape);

    protected abstract void Fill(DrawParameters path, LanvoDex.General.Render.ViewLayer.Entities.FillMode mode);

    public abstract void Dispose();

    void IPageRenderer.Brush(Brush value) {
        this.Brush2(value);
    }

    /// <summary>
    /// Uses the GDIPlus layer type and a factory-made matrix for it.
    /// </summary>
    protected LayerBase(RenderContext context)
        : this(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus, context) {
    }

    protected LayerBase(LanvoDex.General.Render.ViewLayer.LayerType type, RenderContext context)
        : this(type, context, RenderFactory.CreateMatrix(type)) {
    }

    protected LayerBase(LanvoDex.General.Render.ViewLayer.LayerType type, RenderContext context, TransformMatrix matrix) {
        this.pathStack = new PathStack();
        int rows;
        int columns;
        // Both dimensions must be positive, for example a Row of 0 throws
        // ArgumentOutOfRangeException before any render state exists.
        rows = ((IntPoint)context.GetValue(typeof(IntPoint))).Row;
        columns = ((IntPoint)context.GetValue(typeof(IntPoint))).Column;
        if (rows <= 0) {
            throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecodeString("笚耢聤肦", 19), string.Format(LanvoDex.Actions.PdfNamedAction.DecodeString("笚耢聤肦", 19), rows, columns));
        } else {
            if (columns <= 0) throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecodeString("笚耢聤肦", 19), string.Format(LanvoDex.Actions.PdfNamedAction.DecodeString("笚耢聤肦", 19), rows, columns));
        }

        this.layerType = type;
        // Both state objects come from the factory for the chosen layer type, and they must exist
        // before the initial matrix is applied below.
        this.renderState = RenderFactory.CreateBaseLayer(this.layerType);
        this.info = RenderFactory.CreateGraphicsLayer(this.layerType);
        this.width = rows;
        this.height = columns;
        // Multiplying the given matrix into the base transform means every later path transform in
        // FillPath and FillPathWithMode includes it.
        RenderState().Transform().Multiply(matrix);
    }

    /// <summary>
    /// Reports false unless a derived class overrides it.
    /// </summary>
    public virtual bool IsOpen() {
        return false;
    }

    public int PageCount() {
        return this.height;
    }

    protected void Height(int value) {
        this.height = value;
    }

    public int CurrentPage() {
        return this.width;
    }

    protected void Width(int value) {
        this.width = value;
    }

    /// <summary>
    /// Discards pending segments without drawing them.
    /// </summary>
    public void Open() {
        this.pathStack.Clear();
    }

    /// <summary>
    /// Disposes the brush and clears the field; a second call finds null and does nothing, and
    /// later FillPathWithMode calls fall back to the default target.
    /// </summary>
    public void Close2() {
        if (this.Brush() != null) {
            this.Brush().Dispose();
            this.Brush2((Brush)null);
        }
    }

    /// <summary>
    /// Opens the path for output with default options and hands the stream to ReadStream.
    /// </summary>
    public void Save(string path) {
        this.LoadWithOptions(path, new ImageLayerOptions());
    }

    void IPageRenderer.Load(string path) {
        this.Save(path);
    }

    /// <summary>
    /// FileMode.Create truncates an existing file, and the using block disposes the stream whether
    /// ReadStream returns or throws.
    /// </summary>
    public void LoadWithOptions(string path, ImageLayerBase options) {
        using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write)) {
            this.ReadStream(stream, options);
        }
    }

    public void LoadStream(Stream stream) {
        this.ReadStream(stream, new ImageLayerOptions());
    }

    public DocumentInfo Info() {
        return this.info;
    }

    public IRenderState RenderState() {
        return this.renderState;
    }

    /// <summary>
    /// Returns the segment on top of the stack, not a matrix; Rectangle adds its shape to this
    /// segment.
    /// </summary>
    public DrawParameters Transform() {
        return this.pathStack.Current();
    }

    public LayerType Layer() {
        return this.layerType;
    }

    /// <summary>
    /// Pushes document info and render state, then gives the new render state the current brush so
    /// drawing inside the pair starts with it.
    /// </summary>
    public virtual void Begin() {
        this.Reset();
        this.renderState = (IRenderState)this.RenderState().PushState();
        this.renderState.Brush(this.Brush());
    }

    /// <summary>
    /// After both pops, the brush is reread from the restored state, so a brush set inside the pair
    /// reverts; if the popped state is null, the field keeps its current brush.
    /// </summary>
    public virtual void End() {
        this.Rebuild();
        this.renderState = (IRenderState)this.RenderState().PopState();
        if (this.renderState != null) {
            this.Brush2(this.renderState.Brush());
        }
    }

    public void Reset() {
        this.info = (DocumentInfo)this.Info().PushState();
    }

    public void Rebuild() {
        this.info = (DocumentInfo)this.Info().PopState();
    }

    /// <summary>
    /// Closes the figure of the top segment only; segments below it stay open.
    /// </summary>
    public void Flush() {
        this.pathStack.Current().CloseFigure();
    }

    /// <summary>
    /// Clips each popped segment separately, unlike Pause, which merges them into one path first.
    /// </summary>
    public void Commit() {
        this.pathStack.Current().CloseFigure();
        DrawParameters path;
        while ((path = this.pathStack.Pop()) != null) {
            this.FillPath(path);
        }
    }

    /// <summary>
    /// For example, three pushed segments become one combined path holding three clones, so a
    /// single winding fill mode covers them all.
    /// </summary>
    public void Pause() {
        DrawParameters combined = RenderFactory.CreateCanvasElement(this.layerType);
        this.pathStack.Current().CloseFigure();
        DrawParameters path;
        while ((path = this.pathStack.Pop()) != null) {
            combined.Append(path.Clone());
        }
        try {
            // The brush-backed draw runs before the clip of the same combined path.
            this.isFillingPath = true;
            this.FillPathWithMode(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding);
            this.FillPath(combined);
        }
        finally {
            this.isFillingPath = false;
        }
    }

    /// <summary>
    /// Matches Pause except that the combined path is drawn with the alternate fill mode.
    /// </summary>
    public void Resume() {
        DrawParameters combined = RenderFactory.CreateCanvasElement(this.layerType);
        this.pathStack.Current().CloseFigure();
        DrawParameters path;
        while ((path = this.pathStack.Pop()) != null) {
            combined.Append(path.Clone());
        }
        try {
            this.isFillingPath = true;
            this.FillPathWithMode(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate);
            this.FillPath(combined);
        }
        finally {
            this.isFillingPath = false;
        }
    }

    public void Undo() {
        this.pathStack.Clear();
    }

    /// <summary>
    /// Like Pause, but the top figure is not closed first, so an open segment is merged as it
    /// stands.
    /// </summary>
    public void Redo() {
        DrawParameters combined = RenderFactory.CreateCanvasElement(this.layerType);
        DrawParameters path;
        while ((path = this.pathStack.Pop()) != null) {
            combined.Append(path.Clone());
        }
        try {
            this.isFillingPath = true;
            this.FillPathWithMode(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding);
            this.FillPath(combined);
        }
        finally {
            this.isFillingPath = false;
        }
    }

    /// <summary>
    /// Like Resume without closing the top figure first.
    /// </summary>
    public void Save() {
        DrawParameters combined = RenderFactory.CreateCanvasElement(this.layerType);
        DrawParameters path;
        while ((path = this.pathStack.Pop()) != null) {
            combined.Append(path.Clone());
        }
        try {
            this.isFillingPath = true;
            this.FillPathWithMode(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate);
            this.FillPath(combined);
        }
        finally {
            this.isFillingPath = false;
        }
    }

    /// <summary>
    /// Draws the combined path with the brush in winding mode and sets no clip; isFillingPath stays
    /// false.
    /// </summary>
    public void Restore() {
        DrawParameters combined = RenderFactory.CreateCanvasElement(this.layerType);
        DrawParameters path;
        while ((path = this.pathStack.Pop()) != null) {
            combined.Append(path.Clone());
        }
        this.FillPathWithMode(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding);
    }

    /// <summary>
    /// Only clips the combined path; no brush draw happens.
    /// </summary>
    public void FillCurrent() {
        DrawParameters combined = RenderFactory.CreateCanvasElement(this.layerType);
        DrawParameters path;
        while ((path = this.pathStack.Pop()) != null) {
            combined.Append(path.Clone());
        }
        this.FillPath(combined);
    }

    /// <summary>
    /// A clip path on the render state is required; without one this throws
    /// InvalidOperationException before anything is drawn.
    /// </summary>
    public void FillPath(DrawParameters path) {
        if (this.RenderState().ClipPath() != null) {
            IEntityBase entity = RenderFactory.CreatePsEntity(this.RenderState().ClipPath(), (double)this.RenderState().Flatness(), this.Layer(), this);
            // The clone, not the argument, receives the current render transform, and a null clone
            // is skipped silently.
            DrawParameters copy = path.Clone();
            if (copy != null) {
                TransformMatrix transform = this.RenderState().Transform();
                copy.Transform(transform);
                this.ApplyClip(entity, copy);
            }
        }
        else {
            throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecodeString("免耳聣肻", 15));
        }
    }

    /// <summary>
    /// Draws the combined path in alternate mode with no clip and no figure closing.
    /// </summary>
    public void Stroke() {
        DrawParameters combined = RenderFactory.CreateCanvasElement(this.layerType);
        DrawParameters path;
        while ((path = this.pathStack.Pop()) != null) {
            combined.Append(path.Clone());
        }
        this.FillPathWithMode(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate);
    }

    /// <summary>
    /// Sends the combined path to the derived Fill in winding mode; Close does the same in
    /// alternate mode.
    /// </summary>
    public void Fill() {
        DrawParameters combined = RenderFactory.CreateCanvasElement(this.layerType);
        DrawParameters path;
        while ((path = this.pathStack.Pop()) != null) {
            combined.Append(path.Clone());
        }
        this.FillWithMode(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding);
    }

    public void Close() {
        DrawParameters combined = RenderFactory.CreateCanvasElement(this.layerType);
        DrawParameters path;
        while ((path = this.pathStack.Pop()) != null) {
            combined.Append(path.Clone());
        }
        this.FillWithMode(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate);
    }

    /// <summary>
    /// A null path is ignored rather than passed to the derived Fill.
    /// </summary>
    protected void FillWithMode(DrawParameters path, LanvoDex.General.Render.ViewLayer.Entities.FillMode mode) {
        DrawParameters current = path;
        if (current != null)
            this.Fill(current, mode);
    }

    /// <summary>
    /// Builds a six-element affine matrix and multiplies it into the render transform, which
    /// affects every later FillPath and FillPathWithMode call.
    /// </summary>
    public virtual void Curve(float m11, float m12, float m21, float m22, float dx, float dy) {
        TransformMatrix matrix = RenderFactory.CreateMatrixFromValues(m11, m12, m21, m22, dx, dy, this.Layer());
        this.RenderState().Transform().Multiply(matrix);
    }

    /// <summary>
    /// Resets the page and current matrices of the document info only.
    /// </summary>
    public void Scale() {
        this.Info().PageMatrix().Reset();
        this.Info().CurrentMatrix().Reset();
    }

    /// <summary>
    /// The render state's accumulated path, built up by DrawImage(IFontHandle), is filled in
    /// winding mode only when it is non-empty, and then both matrices are reset.
    /// </summary>
    public void Translate() {
        if (!this.RenderState().Matrix().IsEmpty())
            this.FillWithMode(this.RenderState().Matrix(), LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding);
        this.Info().PageMatrix().Reset();
        this.Info().CurrentMatrix().Reset();
    }

    public virtual void SetPen(ColorBrush value) {
    }

    public virtual void VisitEntity(ColorBrush value) {
    }

    void IPageRenderer.SetFill(ColorBrush value) {
        this.VisitEntity(value);
    }

    /// <summary>
    /// Starts from a fresh factory matrix, appends the current matrix and translates by (x, y); the
    /// result is concatenated onto both matrices, so the current matrix is combined with itself
    /// plus the offset.
    /// </summary>
    public void Translate(float x, float y) {
        TransformMatrix matrix = RenderFactory.CreateMatrix(this.Layer());
        matrix.Multiply(Info().CurrentMatrix(), MatrixOrder.Append);
        matrix.Translate(x, y);
        this.Info().PageMatrix().Concat(matrix);
        this.Info().CurrentMatrix().Concat(matrix);
    }

    void IPageRenderer.MoveTo(float x, float y) {
        this.Translate(x, y);
    }

    /// <summary>
    /// Concatenates the explicit six-element matrix onto both document-info matrices, unlike Curve,
    /// which changes the render transform.
    /// </summary>
    public void CurveTo(float m11, float m12, float m21, float m22, float dx, float dy) {
        TransformMatrix matrix = RenderFactory.CreateMatrixFromValues(m11, m12, m21, m22, dx, dy, this.Layer());
        this.Info().PageMatrix().Concat(matrix);
        this.Info().CurrentMatrix().Concat(matrix);
    }

    /// <summary>
    /// The new segment begins at (x, y) and becomes the top segment for Transform and Flush.
    /// </summary>
    public void LineTo(float x, float y) {
        DrawParameters path = RenderFactory.CreateCanvasElementAt(this.Layer(), x, y);
        this.pathStack.Push(path);
    }

    /// <summary>
    /// For example, Rectangle(10, 20, 30, 40) pushes a segment at (10, 20), adds a 30 by 40
    /// rectangle to it and closes that figure.
    /// </summary>
    public void Rectangle(float x, float y, float width, float height) {
        this.LineTo(x, y);
        DrawParameters path = this.Transform();
        path.AddRectangle(x, y, width, height);
        this.Flush();
    }

    protected void FillPathWithMode(DrawParameters path, LanvoDex.General.Render.ViewLayer.Entities.FillMode mode) {
        // This default target, built from the clip region and smoothness, is kept unless the brush
        // is a texture brush or a linear gradient brush.
        IRenderTarget target = RenderFactory.CreateImageWithContext(this.RenderState().ClipRegion(), (double)this.RenderState().Smoothness(), this.Layer(), this);
        if (this.Brush() != null) {
            if (this.Brush() is TextureBrush) {
                TextureBrush textureBrush = (TextureBrush)this.Brush();
                using (MemoryStream stream = new MemoryStream()) {
                    // The texture is PNG-encoded so the factory receives raw bytes, not a GDI+
                    // image.
                    textureBrush.Image.Save(stream, ImageFormat.Png);
                    // With 1, 0, 0, -1 as its first four elements, this matrix mirrors the y axis
                    // before the brush's own six transform elements are multiplied in.
                    TransformMatrix3 matrix = new TransformMatrix3(1f, 0f, 0f, -1f, 0f, 0f);
                    matrix.Multiply(new TransformMatrix3(textureBrush.Transform.Elements[0], textureBrush.Transform.Elements[1], textureBrush.Transform.Elements[2], textureBrush.Transform.Elements[3], textureBrush.Transform.Elements[4], textureBrush.Transform.Elements[5]));
                    target = RenderFactory.CreateImageFromBytes(stream.ToArray(), matrix, this.Layer());
                }
            } else if (this.Brush() is LinearGradientBrush) {
                LinearGradientBrush gradientBrush = (LinearGradientBrush)this.Brush();
                RectangleF bounds = gradientBrush.Rectangle;
                // The brush's two linear colours serve as the gradient's start and end, converted
                // in alpha, red, green, blue order.
                Color startColor = gradientBrush.LinearColors[0];
                Color endColor = gradientBrush.LinearColors[1];
                ColorValue2 start = new ColorValue2((int)startColor.A, (int)startColor.R, (int)startColor.G, (int)startColor.B);
                ColorValue2 end = new ColorValue2((int)endColor.A, (int)endColor.R, (int)endColor.G, (int)endColor.B);
                target = RenderFactory.CreateRectangleImage(bounds, start, end, this.Layer());
            }
        }
        DrawParameters copy = path.Clone();
        // The fill mode is set on the transformed clone just before the draw, and the target is
        // disposed afterwards, even when the clone is null.
        if (copy != null) {
            TransformMatrix transform = this.RenderState().Transform();
            copy.Transform(transform);
            copy.SetFillMode(mode);
            this.DrawImage(target, copy);
        }
        target.Dispose();
    }

    public virtual void SetFill(ColorBrush value) {
    }

    void IPageRenderer.SetStroke(ColorBrush value) {
        this.SetFill(value);
    }

    public virtual void SetStroke(ColorBrush value) {
    }

    void IPageRenderer.SetFont(ColorBrush value) {
        this.SetStroke(value);
    }

    public virtual void ClosePath() {
    }

    /// <summary>
    /// Appends the path produced by TakePath to the render state's accumulated path only when the
    /// document mode, as an int, is 4 or more and the path is non-null and non-empty; for example,
    /// mode 3 returns at once.
    /// </summary>
    public void DrawImage(IFontHandle font) {
        DrawParameters path;
        this.TakePath(font, out path);
        if ((int)this.Info().Mode() < 4) {
            return;
        }
        if (path == null) {
            return;
        }
        if (path.IsEmpty()) {
            return;
        }
        this.RenderState().Matrix().Append(path);
    }

    /// <summary>
    /// If another thread changes the field between the read and the swap, CompareExchange returns
    /// the newer value and the loop retries. Adding the same handler twice registers it twice.
    /// </summary>
    public void AddChangeHandler(ChangeHandler handler) {
        ChangeHandler current = this.changed;
        ChangeHandler previous;
        do {
            previous = current;
            ChangeHandler combined = (ChangeHandler)Delegate.Combine(previous, handler);
            current = Interlocked.CompareExchange<ChangeHandler>(ref this.changed, combined, previous);
        } while (current != previous);
    }

    void IStateBase.AddChangeHandler(ChangeHandler handler) {
        this.AddChangeHandler(handler);
    }

    /// <summary>
    /// Delegate.Remove drops the last matching entry, and the loop still completes when the handler
    /// is absent.
    /// </summary>
    public void RemoveChangeHandler(ChangeHandler handler) {
        ChangeHandler current = this.changed;
        ChangeHandler previous;
        do {
            previous = current;
            ChangeHandler remaining = (ChangeHandler)Delegate.Remove(previous, handler);
            current = Interlocked.CompareExchange<ChangeHandler>(ref this.changed, remaining, previous);
        } while (current != previous);
    }

    void IStateBase.RemoveChangeHandler(ChangeHandler handler) {
        this.RemoveChangeHandler(handler);
    }

    /// <summary>
    /// Does nothing when no handler is registered; otherwise each handler receives the text.
    /// </summary>
    protected void RaiseChanged(string text) {
        if (this.changed != null) {
            this.changed(text);
        }
    }

    /// <summary>
    /// Transforms the vector (length, 0) and returns its Euclidean length; for example, under a
    /// transform that doubles both axes, length 3 maps to (6, 0) and the result is 6.
    /// </summary>
    protected double MeasureLength(double length) {
        float x = 0f;
        float y = 0f;
        this.RenderState().Transform().TransformVector((float)length, y, out x, out y);
        double result = Math.Sqrt((double)(x * x + y * y));
        return result;
    }
}
