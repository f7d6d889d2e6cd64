/// <summary>
/// Base class for a renderer that turns path-building, painting, clipping and text-positioning
/// calls into drawing on one layer, and leaves the actual drawing, clipping and saving to
/// subclasses. MoveTo and AddRectangle push subpaths onto a stack. The fill, stroke and clip
/// methods pop every stacked path, merge clones into one combined path, apply the canvas matrix and
/// pass the result to DrawFill, DrawStroke or SetClipPath. SaveState and RestoreState swap the
/// graphics and text states, and the fill brush travels with the graphics state. AddTextClip
/// collects glyph outlines into the canvas fill-paint path, and EndText applies them as a clip.
/// </summary>
internal abstract class LayerRenderer : IRenderTarget
{
	/// <summary>
	/// Set to true only while the fill-and-stroke methods run FillPath and then StrokePath. It is
	/// reset in a finally block, so an exception from either call still leaves it false, and
	/// subclasses can use it to tell that combined stroke from a plain one.
	/// </summary>
	protected bool inFill;

	private ITextState textState;

	private IRenderState renderState;

	private readonly LanvoDex.General.Render.ViewLayer.LayerType kind;

	/// <summary>
	/// Holds the subpaths begun by MoveTo. CurrentPath peeks at the top one, and the paint and clip
	/// methods drain the whole stack.
	/// </summary>
	private readonly TokenStack paths;

	private int height;

	private int width;

	/// <summary>
	/// Optional brush that takes the place of the plain fill color in FillPath when it is a linear
	/// gradient brush or a texture brush. SaveState stores it on the new graphics state and
	/// RestoreState reads it back.
	/// </summary>
	private System.Drawing.Brush fillBrush;

	private event ContentChangedHandler contentChanged;

	[System.Runtime.CompilerServices.SpecialName]
	public System.Drawing.Brush FillBrush()
	{
		return fillBrush;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFillBrush(System.Drawing.Brush brush)
	{
		fillBrush = brush;
	}

	/// <summary>
	/// Uses the GDIPlus layer type.
	/// </summary>
	protected LayerRenderer(IRenderSource source)
		: this(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus, source)
	{
	}

	/// <summary>
	/// The starting transform comes from RendererFactory for the given layer type.
	/// </summary>
	protected LayerRenderer(LanvoDex.General.Render.ViewLayer.LayerType layerType, IRenderSource source)
		: this(layerType, source, RendererFactory.CreateBackend(layerType))
	{
	}

	/// <summary>
	/// Reads the page size from the source's RenderSettings service and rejects a width or height
	/// of zero or less before any state is built. The render state must exist before the transform
	/// is prepended to its matrix, so the factory calls come first.
	/// </summary>
	protected LayerRenderer(LanvoDex.General.Render.ViewLayer.LayerType layerType, IRenderSource source, IMatrix transform)
	{
		paths = new TokenStack();
		int pageWidth = ((RenderSettings)source.GetService(typeof(RenderSettings))).Width;
		int pageHeight = ((RenderSettings)source.GetService(typeof(RenderSettings))).Height;
		if (pageWidth <= 0 || pageHeight <= 0)
		{
			throw new System.ArgumentOutOfRangeException("A_0", string.Format("", pageWidth, pageHeight));
		}
		kind = layerType;
		renderState = RendererFactory.CreateLayer(kind);
		textState = RendererFactory.CreateLayerAlt(kind);
		width = pageWidth;
		height = pageHeight;
		Canvas().GetFont().Prepend(transform);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public virtual bool IsDirect()
	{
		return false;
	}

	public abstract void Save(System.IO.Stream stream, LayerBase layer);

	[System.Runtime.CompilerServices.SpecialName]
	public abstract IRenderSource Source();

	protected abstract void DrawStroke(ElementBase element, RenderPath path);

	protected abstract void DrawFill(ILevelCursor cursor, RenderPath path);

	protected abstract void GetTextPath(IDocumentNode node, out RenderPath path);

	public abstract void LineTo(float x, float y);

	public abstract void DrawImage(IBitmapLayer image);

	public abstract void ApplyClip(ClipElement clip);

	protected abstract void SetClipPath(RenderPath path, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode);

	[System.Runtime.CompilerServices.SpecialName]
	public int Height()
	{
		return height;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected void SetHeight(int value)
	{
		height = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Width()
	{
		return width;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected void SetWidth(int value)
	{
		width = value;
	}

	/// <summary>
	/// Has the same effect as EndPath: every pending subpath is dropped without being painted.
	/// </summary>
	public void ResetPaths()
	{
		paths.Clear();
	}

	/// <summary>
	/// Clears the field after disposing the brush, so a second call does nothing.
	/// </summary>
	public void DisposeFillBrush()
	{
		if (FillBrush() != null)
		{
			FillBrush().Dispose();
			SetFillBrush(null);
		}
	}

	public void Save(string fileName)
	{
		Save(fileName, new ImageLayer());
	}

	/// <summary>
	/// FileMode.Create overwrites any existing file, and the using declaration closes the stream
	/// whether the abstract Save returns or throws.
	/// </summary>
	public void Save(string fileName, LayerBase layer)
	{
		using System.IO.FileStream stream = new(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
		Save(stream, layer);
	}

	public void Save(System.IO.Stream stream)
	{
		Save(stream, new ImageLayer());
	}

	public abstract void Dispose();

	[System.Runtime.CompilerServices.SpecialName]
	public ITextState TextState()
	{
		return textState;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IRenderState Canvas()
	{
		return renderState;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public RenderPath CurrentPath()
	{
		return paths.Peek();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Render.ViewLayer.LayerType Kind()
	{
		return kind;
	}

	/// <summary>
	/// Replaces both states with the objects returned by Clone2 and records the current fill brush
	/// on the new graphics state, so that RestoreState can recover it.
	/// </summary>
	public virtual void SaveState()
	{
		SaveTextState();
		renderState = (IRenderState)Canvas().Clone2();
		renderState.SetBrush(FillBrush());
	}

	/// <summary>
	/// The fill brush is taken from the state returned by CreateChild only when that state is
	/// non-null.
	/// </summary>
	public virtual void RestoreState()
	{
		RestoreTextState();
		renderState = (IRenderState)Canvas().CreateChild();
		if (renderState != null)
		{
			SetFillBrush(renderState.GetBrush());
		}
	}

	public void SaveTextState()
	{
		textState = (ITextState)TextState().Clone2();
	}

	public void RestoreTextState()
	{
		textState = (ITextState)TextState().CreateChild();
	}

	/// <summary>
	/// Closes the figure of the topmost subpath only.
	/// </summary>
	public void ClosePath()
	{
		paths.Peek().CloseFigure();
	}

	/// <summary>
	/// Closes the top subpath, then pops and strokes each subpath on its own, unlike
	/// StrokeCurrentPath, which merges them first. Like every drain loop here, it stops when Pop
	/// yields null.
	/// </summary>
	public void CloseAndStrokePath()
	{
		ClosePath();
		RenderPath path;
		while ((path = paths.Pop()) != null)
		{
			StrokePath(path);
		}
	}

	/// <summary>
	/// Closes only the top subpath, merges clones of all stacked paths into a fresh path, fills it
	/// with the nonzero winding rule and then strokes the same combined path.
	/// </summary>
	public void CloseFillStrokePath()
	{
		RenderPath combined = RendererFactory.CreatePen(kind);
		paths.Peek().CloseFigure();
		RenderPath path;
		while ((path = paths.Pop()) != null)
		{
			combined.AddPath(path.Clone());
		}
		try
		{
			inFill = true;
			FillPath(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding);
			StrokePath(combined);
		}
		finally
		{
			inFill = false;
		}
	}

	/// <summary>
	/// Same as CloseFillStrokePath but fills with the even-odd (Alternate) rule.
	/// </summary>
	public void CloseFillStrokePathEvenOdd()
	{
		RenderPath combined = RendererFactory.CreatePen(kind);
		paths.Peek().CloseFigure();
		RenderPath path;
		while ((path = paths.Pop()) != null)
		{
			combined.AddPath(path.Clone());
		}
		try
		{
			inFill = true;
			FillPath(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate);
			StrokePath(combined);
		}
		finally
		{
			inFill = false;
		}
	}

	public void EndPath()
	{
		paths.Clear();
	}

	/// <summary>
	/// Same as CloseFillStrokePath without closing the top figure first.
	/// </summary>
	public void FillStrokePath()
	{
		RenderPath combined = RendererFactory.CreatePen(kind);
		RenderPath path;
		while ((path = paths.Pop()) != null)
		{
			combined.AddPath(path.Clone());
		}
		try
		{
			inFill = true;
			FillPath(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding);
			StrokePath(combined);
		}
		finally
		{
			inFill = false;
		}
	}

	public void FillStrokePathEvenOdd()
	{
		RenderPath combined = RendererFactory.CreatePen(kind);
		RenderPath path;
		while ((path = paths.Pop()) != null)
		{
			combined.AddPath(path.Clone());
		}
		try
		{
			inFill = true;
			FillPath(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate);
			StrokePath(combined);
		}
		finally
		{
			inFill = false;
		}
	}

	/// <summary>
	/// Fills with the winding rule only; nothing is stroked and inFill stays false.
	/// </summary>
	public void FillCurrentPath()
	{
		RenderPath combined = RendererFactory.CreatePen(kind);
		RenderPath path;
		while ((path = paths.Pop()) != null)
		{
			combined.AddPath(path.Clone());
		}
		FillPath(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding);
	}

	public void StrokeCurrentPath()
	{
		RenderPath combined = RendererFactory.CreatePen(kind);
		RenderPath path;
		while ((path = paths.Pop()) != null)
		{
			combined.AddPath(path.Clone());
		}
		StrokePath(combined);
	}

	/// <summary>
	/// Throws when no stroke paint is set. The stroke element is built from the stroke paint, the
	/// opacity, the layer type and this renderer. A clone is transformed by the canvas matrix, so
	/// the caller's path keeps its untransformed coordinates.
	/// </summary>
	public void StrokePath(RenderPath path)
	{
		if (Canvas().GetStrokePaint() == null)
		{
			throw new System.InvalidOperationException();
		}
		ElementBase element = RendererFactory.CreateBrush(Canvas().GetStrokePaint(), Canvas().GetOpacity(), Kind(), this);
		RenderPath strokePath = path.Clone();
		if (strokePath != null)
		{
			IMatrix matrix = Canvas().GetFont();
			strokePath.Transform(matrix);
			DrawStroke(element, strokePath);
		}
	}

	public void FillCurrentPathEvenOdd()
	{
		RenderPath combined = RendererFactory.CreatePen(kind);
		RenderPath path;
		while ((path = paths.Pop()) != null)
		{
			combined.AddPath(path.Clone());
		}
		FillPath(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate);
	}

	public void ClipCurrentPath()
	{
		RenderPath combined = RendererFactory.CreatePen(kind);
		RenderPath path;
		while ((path = paths.Pop()) != null)
		{
			combined.AddPath(path.Clone());
		}
		ClipPath(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding);
	}

	public void ClipCurrentPathEvenOdd()
	{
		RenderPath combined = RendererFactory.CreatePen(kind);
		RenderPath path;
		while ((path = paths.Pop()) != null)
		{
			combined.AddPath(path.Clone());
		}
		ClipPath(combined, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate);
	}

	/// <summary>
	/// A null path is skipped and no clip is set.
	/// </summary>
	protected void ClipPath(RenderPath path, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
	{
		RenderPath clipPath = path;
		if (clipPath != null)
		{
			SetClipPath(clipPath, fillMode);
		}
	}

	/// <summary>
	/// Builds a backend matrix from the six coefficients and prepends it to the matrix returned by
	/// GetFont, the same matrix that StrokePath and FillPath apply to paths.
	/// </summary>
	public virtual void ConcatMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		IMatrix matrix = RendererFactory.CreateBackend(m11, m12, m21, m22, dx, dy, Kind());
		Canvas().GetFont().Prepend(matrix);
	}

	public void BeginText()
	{
		TextState().TextMatrix().Reset();
		TextState().LineMatrix().Reset();
	}

	/// <summary>
	/// If AddTextClip gathered glyph outlines into the fill-paint path, they become a winding-rule
	/// clip here. The path itself is not cleared by this method.
	/// </summary>
	public void EndText()
	{
		if (!Canvas().GetFillPaint().IsEmpty())
		{
			ClipPath(Canvas().GetFillPaint(), LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding);
		}
		TextState().TextMatrix().Reset();
		TextState().LineMatrix().Reset();
	}

	public virtual void ApplyStrokeResource(IColorResource resource)
	{
	}

	public virtual void ApplyFillResource(IColorResource resource)
	{
	}

	/// <summary>
	/// Builds a fresh matrix, multiplies in the current line matrix with Append order, then
	/// translates by (x, y). Appending the result to both the text and line matrices keeps them
	/// aligned at the new line start.
	/// </summary>
	public void MoveText(float x, float y)
	{
		IMatrix matrix = RendererFactory.CreateBackend(Kind());
		matrix.Multiply(TextState().LineMatrix(), System.Drawing.Drawing2D.MatrixOrder.Append);
		matrix.Translate(x, y);
		TextState().TextMatrix().Append(matrix);
		TextState().LineMatrix().Append(matrix);
	}

	/// <summary>
	/// Appends the given matrix to both the text and line matrices.
	/// </summary>
	public void SetTextMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		IMatrix matrix = RendererFactory.CreateBackend(m11, m12, m21, m22, dx, dy, Kind());
		TextState().TextMatrix().Append(matrix);
		TextState().LineMatrix().Append(matrix);
	}

	/// <summary>
	/// Each MoveTo starts a new subpath on the stack.
	/// </summary>
	public void MoveTo(float x, float y)
	{
		RenderPath path = RendererFactory.CreatePen(Kind(), x, y);
		paths.Push(path);
	}

	/// <summary>
	/// Pushes a subpath at the corner, adds the rectangle and closes it, so each rectangle is its
	/// own closed subpath.
	/// </summary>
	public void AddRectangle(float x, float y, float rectWidth, float rectHeight)
	{
		MoveTo(x, y);
		RenderPath path = CurrentPath();
		path.AddRectangle(x, y, rectWidth, rectHeight);
		ClosePath();
	}

	/// <summary>
	/// Starts with a cursor built from the fill color and opacity. A linear gradient brush replaces
	/// it with one built from the brush rectangle and its first two LinearColors. A texture brush
	/// replaces it with one built from the image as PNG bytes and the brush transform composed with
	/// a y-flip.
	/// </summary>
	protected void FillPath(RenderPath path, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
	{
		ILevelCursor cursor = RendererFactory.CreateText(Canvas().GetFillColor(), Canvas().GetFillOpacity(), Kind(), this);
		if (FillBrush() != null)
		{
			if (FillBrush() is System.Drawing.Drawing2D.LinearGradientBrush linearGradientBrush)
			{
				System.Drawing.RectangleF rectangle = linearGradientBrush.Rectangle;
				System.Drawing.Color color = linearGradientBrush.LinearColors[0];
				System.Drawing.Color color2 = linearGradientBrush.LinearColors[1];
				// ArgbColor takes alpha first, then red, green and blue.
				ArgbColor startColor = new((int)color.A, color.R, color.G, color.B);
				ArgbColor endColor = new((int)color2.A, color2.R, color2.G, color2.B);
				cursor = RendererFactory.CreateTextBox(rectangle, startColor, endColor, Kind());
			}
			else if (FillBrush() is System.Drawing.TextureBrush)
			{
				System.Drawing.TextureBrush textureBrush = (System.Drawing.TextureBrush)FillBrush();
				using System.IO.MemoryStream stream = new();
				textureBrush.Image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
				// This matrix negates y: taken alone, it maps the point (2, 3) to (2, -3).
				TransformMatrix2 imageMatrix = new(1f, 0f, 0f, -1f, 0f, 0f);
				imageMatrix.Multiply(new TransformMatrix2(textureBrush.Transform.Elements[0], textureBrush.Transform.Elements[1], textureBrush.Transform.Elements[2], textureBrush.Transform.Elements[3], textureBrush.Transform.Elements[4], textureBrush.Transform.Elements[5]));
				cursor = RendererFactory.CreateText(stream.ToArray(), imageMatrix, Kind());
			}
		}
		// The clone is transformed by the canvas matrix and given the fill rule, so the caller's
		// path is left unchanged.
		RenderPath fillPath = path.Clone();
		if (fillPath != null)
		{
			IMatrix matrix = Canvas().GetFont();
			fillPath.Transform(matrix);
			fillPath.SetFillMode(fillMode);
			DrawFill(cursor, fillPath);
		}
		// The cursor is disposed even when the clone is null and nothing is drawn.
		cursor.Dispose();
	}

	public virtual void ApplyStrokePattern(IColorResource resource)
	{
	}

	public virtual void ApplyFillPattern(IColorResource resource)
	{
	}

	public virtual void Flush()
	{
	}

	/// <summary>
	/// The subclass supplies the glyph outline. It is added to the clip accumulator only when the
	/// text rendering mode is 4 or higher and the outline is non-null and not empty.
	/// </summary>
	public void AddTextClip(IDocumentNode node)
	{
		GetTextPath(node, out RenderPath path);
		if ((int)TextState().RenderingMode() >= 4 && path != null && !path.IsEmpty())
		{
			Canvas().GetFillPaint().AddPath(path);
		}
	}

	public void Attach(ContentChangedHandler handler)
	{
		contentChanged += handler;
	}

	public void Detach(ContentChangedHandler handler)
	{
		contentChanged -= handler;
	}

	/// <summary>
	/// Invokes the handlers only when at least one is attached.
	/// </summary>
	protected void OnContentChanged(string message)
	{
		if (contentChanged != null)
		{
			contentChanged(message);
		}
	}

	/// <summary>
	/// Maps the vector (length, 0) through the canvas matrix and returns its Euclidean length.
	/// Under a pure scale of 2, a length of 3 becomes (6, 0) and the result is 6.
	/// </summary>
	protected double TransformLength(double length)
	{
		float x = 0f;
		float y = 0f;
		Canvas().GetFont().TransformPoint((float)length, y, out x, out y);
		return System.Math.Sqrt(x * x + y * y);
	}
}
