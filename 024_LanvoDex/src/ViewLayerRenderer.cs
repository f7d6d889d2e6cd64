/// <summary>
/// Keeps drawing state for an abstract page renderer: a path builder that collects subpaths, a
/// render state holding pen, fill, a matrix from Clip() and a text position path, and page content
/// holding text and line matrices. Path-ending methods pop each pending subpath, merge clones into
/// one combined path and pass it to DrawPath for outlining or to PaintWithFill or FillRegion for
/// filling. DrawPath and PaintWithFill clone and transform the path by the Clip() matrix before
/// calling the abstract paint members that subclasses implement. Initialize and Refresh are paired
/// to save and restore both state objects together with the fill brush.
/// </summary>
internal abstract class ViewLayerRenderer : FontResource2 {
	/// <summary>
	/// Swapped for the object returned by Save or Restore in SaveRenderTarget and
	/// ReloadRenderTarget.
	/// </summary>
	private FontMetrics pageContent;
	/// <summary>
	/// Swapped by Initialize and Refresh; the constructor must set it before the Clip() matrix is
	/// multiplied.
	/// </summary>
	private IRenderState renderState;
	private readonly LanvoDex.General.Render.ViewLayer.LayerType layerType;
	private int height;
	private int width;
	/// <summary>
	/// True only while FillWinding, FillAlternate, ClipWinding or ClipAlternate paint; each clears
	/// it in a finally block, even if painting throws.
	/// </summary>
	protected bool isPainting;
	private System.Drawing.Brush fillBrush;
	/// <summary>
	/// Multicast handler list, changed only through the lock-free add and remove methods below.
	/// </summary>
	private InvalidateHandler invalidated;
	public abstract void SaveTo(System.IO.Stream stream, LayerBase layer);
	[System.Runtime.CompilerServices.SpecialName()]
	public abstract IPageContext Transform();
	protected abstract void PaintPath(IFilterLayer filter, GraphicsPath2 path);
	protected abstract void PaintShape(IStrokeWriter writer, GraphicsPath2 path);
	protected abstract void ExtractPath(ITextLayer text, out GraphicsPath2 path);
	public abstract void MoveTo(float x, float y);
	public abstract void ApplyClip(ClipRegion2 region);
	public abstract void SetState(ImageState state);
	protected abstract void FillPath(GraphicsPath2 path, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode);
	public abstract void Dispose();
	[System.Runtime.CompilerServices.SpecialName()]
	public System.Drawing.Brush FillBrush() {
		return this.fillBrush;
	}
	[System.Runtime.CompilerServices.SpecialName()]
	public void FillBrush(System.Drawing.Brush brush) {
		this.fillBrush = brush;
	}
	/// <summary>
	/// Uses the GDIPlus layer type when no type is given.
	/// </summary>
	protected ViewLayerRenderer(IPageContext context) : 
			this(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus, context) {
	}
	/// <summary>
	/// The initial matrix comes from LayerFactory.CreateLayerBackend for the same layer type.
	/// </summary>
	protected ViewLayerRenderer(LanvoDex.General.Render.ViewLayer.LayerType layerType, IPageContext context) : 
			this(layerType, context, LayerFactory.CreateLayerBackend(layerType)) {
	}
	/// <summary>
	/// Used as a stack of subpaths: the loops below rely on Pop returning null once it is empty.
	/// </summary>
	private readonly PathBuilder5 pathBuilder = new PathBuilder5();
	/// <summary>
	/// Throws ArgumentOutOfRangeException when the page width or height is zero or negative, so a 0
	/// by 792 page is refused. The passed matrix is multiplied into the Clip() matrix of the newly
	/// created render state.
	/// </summary>
	protected ViewLayerRenderer(LanvoDex.General.Render.ViewLayer.LayerType layerType, IPageContext context, ColorValue5 transform) {
		var width = ((PageSettings2)context.GetService(typeof(PageSettings2))).Width;
		var height = ((PageSettings2)context.GetService(typeof(PageSettings2))).Height;
		if ((width <= 0 || height <= 0)) {
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.Decode("governance visitor did not visit", 0), string.Format(LanvoDex.Actions.PdfNamedAction.Decode("governance visitor did not visit", 0), width, height));
		}
		this.layerType = layerType;
		this.renderState = LayerFactory.CreateRenderLayer(this.layerType);
		this.pageContent = LayerFactory.CreateIndependentLayer(this.layerType);
		this.width = width;
		this.height = height;
		this.RenderTargetProvider().Clip().Multiply(transform);
	}
	[System.Runtime.CompilerServices.SpecialName()]
	public virtual bool IsSuspended() {
		return false;
	}
	[System.Runtime.CompilerServices.SpecialName()]
	public int Height() {
		return this.height;
	}
	[System.Runtime.CompilerServices.SpecialName()]
	protected void SetHeight(int value) {
		this.height = value;
	}
	[System.Runtime.CompilerServices.SpecialName()]
	public int Width() {
		return this.width;
	}
	[System.Runtime.CompilerServices.SpecialName()]
	protected void SetWidth(int value) {
		this.width = value;
	}
	public void ClearPath() {
		this.pathBuilder.Clear();
	}
	/// <summary>
	/// Disposes the brush and then clears it, so a second call does nothing.
	/// </summary>
	public void ReleaseBrush() {
		if (this.FillBrush() != null) {
			this.FillBrush().Dispose();
			this.FillBrush((System.Drawing.Brush)null);
		}
	}
	public void SaveFile(string fileName) {
		this.SaveFile(fileName, new ImageLayer());
	}
	/// <summary>
	/// FileMode.Create truncates an existing file, and the using block closes the stream even if
	/// SaveTo throws.
	/// </summary>
	public void SaveFile(string fileName, LayerBase layer) {
		using (var os = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write)) {
			this.SaveTo(os, layer);
		}
	}
	public void WriteStream(System.IO.Stream stream) {
		this.SaveTo(stream, new ImageLayer());
	}
	[System.Runtime.CompilerServices.SpecialName()]
	public FontMetrics PageContent() {
		return this.pageContent;
	}
	[System.Runtime.CompilerServices.SpecialName()]
	public IRenderState RenderTargetProvider() {
		return this.renderState;
	}
	[System.Runtime.CompilerServices.SpecialName()]
	public GraphicsPath2 CurrentPath() {
		return this.pathBuilder.Current();
	}
	[System.Runtime.CompilerServices.SpecialName()]
	public LanvoDex.General.Render.ViewLayer.LayerType LayerType() {
		return this.layerType;
	}
	/// <summary>
	/// Page content is saved first, then the render state; the current fill brush is copied into
	/// the saved state so Refresh can bring it back.
	/// </summary>
	public virtual void Initialize() {
		this.SaveRenderTarget();
		this.renderState = (IRenderState)(this.RenderTargetProvider().Save());
		this.renderState.Brush(this.FillBrush());
	}
	/// <summary>
	/// Reverses Initialize. When Restore yields null the fill brush is left as it was.
	/// </summary>
	public virtual void Refresh() {
		this.ReloadRenderTarget();
		this.renderState = (IRenderState)(this.RenderTargetProvider().Restore());
		if ((this.renderState != null)) {
			this.FillBrush(this.renderState.Brush());
		}
	}
	public void SaveRenderTarget() {
		this.pageContent = (FontMetrics)(this.PageContent().Save());
	}
	public void ReloadRenderTarget() {
		this.pageContent = (FontMetrics)(this.PageContent().Restore());
	}
	/// <summary>
	/// Closes only the current figure; the subpath stays pending until a paint or clear call pops
	/// it.
	/// </summary>
	public void ClosePath() {
		this.pathBuilder.Current().CloseFigure();
	}
	/// <summary>
	/// Unlike the other path-ending methods, each popped subpath is outlined on its own instead of
	/// being merged first.
	/// </summary>
	public void CloseAndStroke() {
		GraphicsPath2 path;
		this.pathBuilder.Current().CloseFigure();
		while (((path = this.pathBuilder.Pop()) != null)) {
			this.DrawPath(path);
		}
	}
	/// <summary>
	/// Merging clones into one path lets every subpath be filled under a single winding rule. The
	/// result is filled and then outlined.
	/// </summary>
	public void FillWinding() {
		GraphicsPath2 path;
		GraphicsPath2 combined = LayerFactory.CreateRasterLayer(this.layerType);
		this.pathBuilder.Current().CloseFigure();
		while (((path = this.pathBuilder.Pop()) != null)) {
			combined.AddPath(path.Clone());
		}
		try {
			this.isPainting = true;
			this.PaintWithFill(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding);
			this.DrawPath(combined);
		}
		finally {
			this.isPainting = false;
		}
	}
	/// <summary>
	/// Same as FillWinding but fills with the alternate rule.
	/// </summary>
	public void FillAlternate() {
		GraphicsPath2 path;
		GraphicsPath2 combined = LayerFactory.CreateRasterLayer(this.layerType);
		this.pathBuilder.Current().CloseFigure();
		while (((path = this.pathBuilder.Pop()) != null)) {
			combined.AddPath(path.Clone());
		}
		try {
			this.isPainting = true;
			this.PaintWithFill(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate);
			this.DrawPath(combined);
		}
		finally {
			this.isPainting = false;
		}
	}
	public void DiscardPath() {
		this.pathBuilder.Clear();
	}
	/// <summary>
	/// Unlike FillWinding, the current figure is not closed before the subpaths are popped.
	/// </summary>
	public void ClipWinding() {
		GraphicsPath2 path;
		GraphicsPath2 combined = LayerFactory.CreateRasterLayer(this.layerType);
		while (((path = this.pathBuilder.Pop()) != null)) {
			combined.AddPath(path.Clone());
		}
		try {
			this.isPainting = true;
			this.PaintWithFill(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding);
			this.DrawPath(combined);
		}
		finally {
			this.isPainting = false;
		}
	}
	public void ClipAlternate() {
		GraphicsPath2 path;
		GraphicsPath2 combined = LayerFactory.CreateRasterLayer(this.layerType);
		while (((path = this.pathBuilder.Pop()) != null)) {
			combined.AddPath(path.Clone());
		}
		try {
			this.isPainting = true;
			this.PaintWithFill(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate);
			this.DrawPath(combined);
		}
		finally {
			this.isPainting = false;
		}
	}
	/// <summary>
	/// Fills the merged subpaths without outlining them and without setting isPainting.
	/// </summary>
	public void StrokeWinding() {
		GraphicsPath2 path;
		GraphicsPath2 combined = LayerFactory.CreateRasterLayer(this.layerType);
		while (((path = this.pathBuilder.Pop()) != null)) {
			combined.AddPath(path.Clone());
		}
		this.PaintWithFill(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding);
	}
	/// <summary>
	/// Outlines the merged subpaths without filling them.
	/// </summary>
	public void StrokePath() {
		GraphicsPath2 path;
		GraphicsPath2 combined = LayerFactory.CreateRasterLayer(this.layerType);
		while (((path = this.pathBuilder.Pop()) != null)) {
			combined.AddPath(path.Clone());
		}
		this.DrawPath(combined);
	}
	/// <summary>
	/// Requires a pen and throws InvalidOperationException without one. A clone is transformed so
	/// that the caller's path keeps its coordinates.
	/// </summary>
	public void DrawPath(GraphicsPath2 path) {
		if ((this.RenderTargetProvider().Pen() == null)) {
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.Decode("security provider", 9));
		}
		var filter = LayerFactory.CreatePsFilter(this.RenderTargetProvider().Pen(), this.RenderTargetProvider().DashOffset(), this.LayerType(), this);
		var source = path;
		var copy = source.Clone();
		if ((copy != null)) {
			var transform = this.RenderTargetProvider().Clip();
			copy.Transform(transform);
			this.PaintPath(filter, copy);
		}
	}
	public void StrokeAlternate() {
		GraphicsPath2 path;
		GraphicsPath2 combined = LayerFactory.CreateRasterLayer(this.layerType);
		while (((path = this.pathBuilder.Pop()) != null)) {
			combined.AddPath(path.Clone());
		}
		this.PaintWithFill(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate);
	}
	/// <summary>
	/// Passes the merged path to FillRegion, which hands it to FillPath without applying the Clip()
	/// matrix.
	/// </summary>
	public void ClipWithStroke() {
		GraphicsPath2 path;
		GraphicsPath2 combined = LayerFactory.CreateRasterLayer(this.layerType);
		while (((path = this.pathBuilder.Pop()) != null)) {
			combined.AddPath(path.Clone());
		}
		this.FillRegion(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding);
	}
	public void ClipAlternateStroke() {
		GraphicsPath2 path;
		GraphicsPath2 combined = LayerFactory.CreateRasterLayer(this.layerType);
		while (((path = this.pathBuilder.Pop()) != null)) {
			combined.AddPath(path.Clone());
		}
		this.FillRegion(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate);
	}
	/// <summary>
	/// A null path is skipped and nothing is painted.
	/// </summary>
	protected void FillRegion(GraphicsPath2 path, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode) {
		GraphicsPath2 region = path;
		if ((region != null)) {
			this.FillPath(region, fillMode);
		}
	}
	/// <summary>
	/// Composes the new matrix with the existing Clip() matrix instead of replacing it, so
	/// successive calls build up.
	/// </summary>
	public virtual void AddTransformedPath(float m11, float m12, float m21, float m22, float dx, float dy) {
		var matrix = LayerFactory.CreateBackendFromBounds(m11, m12, m21, m22, dx, dy, this.LayerType());
		this.RenderTargetProvider().Clip().Multiply(matrix);
	}
	public void CommitStates() {
		this.PageContent().TextMatrix().Reset();
		this.PageContent().LineMatrix().Reset();
	}
	/// <summary>
	/// Paints any text outlines that ApplyStroke collected, using the winding rule, before
	/// resetting both text matrices.
	/// </summary>
	public void FlushTextClip() {
		if (!this.RenderTargetProvider().Position().IsEmpty()) {
			this.FillRegion(this.RenderTargetProvider().Position(), LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding);
		}
		this.PageContent().TextMatrix().Reset();
		this.PageContent().LineMatrix().Reset();
	}
	/// <summary>
	/// No-op hooks for subclasses to override.
	/// </summary>
	public virtual void OnPaint(IColorModel colorModel) {
		return;
	}
	public virtual void OnAfterPaint(IColorModel colorModel) {
		return;
	}
	/// <summary>
	/// Starts from a new backend matrix combined with the current line matrix, then translates by x
	/// and y. Both text and line matrices get the same result, so the next line begins at the new
	/// origin.
	/// </summary>
	public void Translate(float x, float y) {
		var matrix = LayerFactory.CreateLayerBackend(this.LayerType());
		matrix.Multiply(this.PageContent().LineMatrix(), System.Drawing.Drawing2D.MatrixOrder.Append);
		matrix.Translate(x, y);
		this.PageContent().TextMatrix().SetTo(matrix);
		this.PageContent().LineMatrix().SetTo(matrix);
	}
	/// <summary>
	/// Sets both matrices outright, discarding any earlier translation.
	/// </summary>
	public void AddShape(float m11, float m12, float m21, float m22, float dx, float dy) {
		var matrix = LayerFactory.CreateBackendFromBounds(m11, m12, m21, m22, dx, dy, this.LayerType());
		this.PageContent().TextMatrix().SetTo(matrix);
		this.PageContent().LineMatrix().SetTo(matrix);
	}
	/// <summary>
	/// The new subpath begins at x and y and becomes the one that CurrentPath and ClosePath act on.
	/// </summary>
	public void StartPath(float x, float y) {
		var path = LayerFactory.CreateRasterLayerAt(this.LayerType(), x, y);
		this.pathBuilder.Add(path);
	}
	/// <summary>
	/// Each rectangle is its own closed subpath, so a later fill merges it with any other pending
	/// subpaths.
	/// </summary>
	public void AddRectangle(float x, float y, float rectWidth, float rectHeight) {
		this.StartPath(x, y);
		var path = this.CurrentPath();
		path.AddRectangle(x, y, rectWidth, rectHeight);
		this.ClosePath();
	}
	/// <summary>
	/// The default writer uses the render state's fill and flatness. A texture or linear gradient
	/// brush replaces it with a writer built from that brush. The writer is disposed after
	/// painting, including when Clone returns null and nothing is drawn.
	/// </summary>
	protected void PaintWithFill(GraphicsPath2 path, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode) {
		IStrokeWriter writer = LayerFactory.CreateDeferredLayerWithContext(this.RenderTargetProvider().Fill(), this.RenderTargetProvider().FlatnessTolerance(), this.LayerType(), this);
		if ((this.FillBrush() != null)) {
			if ((this.FillBrush() is System.Drawing.TextureBrush)) {
				var textureBrush = ((System.Drawing.TextureBrush)(this.FillBrush()));
				using (var imageStream = new System.IO.MemoryStream()) {
					// The texture image is passed to the writer as PNG bytes.
					textureBrush.Image.Save(imageStream, System.Drawing.Imaging.ImageFormat.Png);
					// Starts from a vertical flip (y becomes -y) and multiplies in the brush's six
					// transform elements.
					var matrix = new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f);
					matrix.Multiply(new TransformMatrix(textureBrush.Transform.Elements[0], textureBrush.Transform.Elements[1], textureBrush.Transform.Elements[2], textureBrush.Transform.Elements[3], textureBrush.Transform.Elements[4], textureBrush.Transform.Elements[5]));
					writer = LayerFactory.CreateEncodedLayer(imageStream.ToArray(), matrix, this.LayerType());
				}
			}
			if ((this.FillBrush() is System.Drawing.Drawing2D.LinearGradientBrush)) {
				var gradientBrush = ((System.Drawing.Drawing2D.LinearGradientBrush)(this.FillBrush()));
				var bounds = gradientBrush.Rectangle;
				var startColor = gradientBrush.LinearColors[0];
				var endColor = gradientBrush.LinearColors[1];
				// Each color's channels are copied in A, R, G, B order.
				var start = new ColorValue(((int)(startColor.A)), ((int)(startColor.R)), ((int)(startColor.G)), ((int)(startColor.B)));
				var end = new ColorValue(((int)(endColor.A)), ((int)(endColor.R)), ((int)(endColor.G)), ((int)(endColor.B)));
				writer = LayerFactory.CreateBoundedLayer(bounds, start, end, this.LayerType());
			}
		}
		var copy = path.Clone();
		if ((copy != null)) {
			var transform = this.RenderTargetProvider().Clip();
			copy.Transform(transform);
			copy.SetFillMode(fillMode);
			this.PaintShape(writer, copy);
		}
		writer.Dispose();
	}
	public virtual void OnPaintStart(IColorModel colorModel) {
		return;
	}
	public virtual void OnPaintEnd(IColorModel colorModel) {
		return;
	}
	public virtual void OnReset() {
		return;
	}
	/// <summary>
	/// The glyph outline is extracted first, whatever the mode. Render modes below 4 stop there;
	/// from 4 up, a non-empty outline is appended to the position path that FlushTextClip fills
	/// later.
	/// </summary>
	public void ApplyStroke(ITextLayer text) {
		GraphicsPath2 path;
		this.ExtractPath(text, out path);
		if (((int)this.PageContent().TextRenderMode() < 4)) {
			return;
		}
		if (((path != null) 
					&& !path.IsEmpty())) {
			this.RenderTargetProvider().Position().AddPath(path);
		}
	}
	[System.Runtime.CompilerServices.SpecialName()]
	public void AddInvalidated(InvalidateHandler handler) {
		InvalidateHandler previous;
		InvalidateHandler current = this.invalidated;
		do {
			previous = current;
			InvalidateHandler combined = ((InvalidateHandler)(System.Delegate.Combine(previous, handler)));
			current = System.Threading.Interlocked.CompareExchange(ref this.invalidated, combined, previous);
		}
		while (((object)current != (object)previous));
	}
	[System.Runtime.CompilerServices.SpecialName()]
	public void RemoveInvalidated(InvalidateHandler handler) {
		InvalidateHandler previous;
		InvalidateHandler current = this.invalidated;
		do {
			previous = current;
			InvalidateHandler remaining = ((InvalidateHandler)(System.Delegate.Remove(previous, handler)));
			current = System.Threading.Interlocked.CompareExchange(ref this.invalidated, remaining, previous);
		}
		while (((object)current != (object)previous));
	}
	/// <summary>
	/// Handlers receive the message only when at least one is registered.
	/// </summary>
	protected void RaiseInvalidated(string message) {
		if ((this.invalidated != null)) {
			this.invalidated(message);
		}
	}
	/// <summary>
	/// Maps the vector (length, 0) through the Clip() matrix and returns the length of the result.
	/// If the matrix maps (5, 0) to (6, 8), the result is the square root of 36 + 64, which is 10.
	/// </summary>
	protected double MeasureLength(double length) {
		float x = 0f;
		float y = 0f;
		var transform = this.RenderTargetProvider().Clip();
		transform.TransformVector(((float)(length)), y, out x, out y);
		var result = System.Math.Sqrt(x * x + y * y);
		return result;
	}
}
