/*
 * Builds a tree of CanvasLayer objects for one page from rendering callbacks: the constructor
 * registers a PageRectangle whose content is the layer it pushes, and fills, strokes, images and
 * text are added to whatever CurrentLayer returns. Two stacks choose that target: _stack holds
 * layers pushed by BeginLayer or BeginClipLayer and popped by EndLayer or RestoreGraphicsState,
 * while context holds clip layers pushed by BeginFillPath and takes priority whenever it is
 * non-empty. _gstack saves and restores context around layers and saved states. When
 * CombineFillAndStroke is set, the next stroke attaches its pen to the remembered fill element
 * instead of adding a new one.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex.General.Render.ViewLayer;

internal class PdfPageRenderer : ContainerLayer, IDisposable
{
	// Fields
	private Stack _gstack = new Stack();
	private Stack _stack = new Stack();
	/// <summary>
	/// Clip layers opened by BeginFillPath; while non-empty, its top is the drawing target instead
	/// of the top of _stack.
	/// </summary>
	private Stack context = new Stack();
	private PdfRender parent1;
	private bool _strokeEnabled;
	private bool _fillEnabled;
	/// <summary>
	/// Set by DrawBrushPath under CombineFillAndStroke and cleared by the next ApplyStrokeStyle,
	/// which gives this already added element its pen.
	/// </summary>
	private ElementKey lastFillElement;

	public bool GetStrokeEnabled()
	{
		return _strokeEnabled;
	}

	public void SetStrokeEnabled(bool value)
	{
		_strokeEnabled = value;
	}

	public bool GetFillEnabled()
	{
		return _fillEnabled;
	}

	public void SetFillEnabled(bool value)
	{
		_fillEnabled = value;
	}

	// Methods
	public PdfPageRenderer(IContainer parent)
		: this(parent, ViewLayerFactory.Create(LayerType.GDIPlus))
	{
		// The chained constructor has already pushed a layer and attached it to the PageRectangle,
		// so after this push CurrentLayer returns this newer layer instead.
		_stack.Push(new CanvasLayer());
	}

	public PdfPageRenderer(IContainer parent, GraphicsState state)
		: base(LayerType.PS, parent, state)
	{
		// The cast throws InvalidCastException when parent is not a PdfRender.
		parent1 = (PdfRender)parent;
		_stack.Push(new CanvasLayer());
		PageRectangle rectangle1 = new PageRectangle((float)this.Width, (float)this.Height);
		rectangle1.Content = this.CurrentLayer();
		this.parent1.getList().Add(rectangle1);
		this.State.FillColor = new RgbColor(0, 0, 0);
		this.State.StrokeColor = new RgbColor(0, 0, 0);
	}

	public override void BeginLayer(LayerContext layer)
	{
		_stack.Push(new CanvasLayer());
		// Saves the current context and starts an empty one, so outer clip layers do not capture
		// drawing meant for the new layer.
		InBeginText();
	}

	public override void EndLayer(LayerContext layer)
	{
		// context is restored before the pop, so the finished layer is added to the outer clip
		// layer if one is open, otherwise to the layer below it.
		InEndText();
		CanvasLayer top = _stack.Pop() as CanvasLayer;
		CurrentLayer().Add(top);
	}

	public override void BeginClipLayer(LayerContext layer)
	{
		_stack.Push(new CanvasLayer());
		InBeginText();
	}

	public override void RestoreGraphicsState(LayerContext layer)
	{
		// The popped layer is not added anywhere, so whatever was drawn into it since the matching
		// push is discarded.
		_stack.Pop();
		State.Restore(layer);
		InEndText();
	}

	public override void ApplyTransform(float a, float b, float c, float d, float e, float f)
	{
		GraphicsState matrix1 = State.Matrix;
		System.Drawing.Drawing2D.Matrix matrix2 = new System.Drawing.Drawing2D.Matrix(matrix1.m11, matrix1.m12, matrix1.m21, matrix1.m22, matrix1.dx, matrix1.dy);
		// Matrix.Multiply defaults to MatrixOrder.Prepend, so the result is new times current;
		// with current translate (10,0) and new scale 2, Elements become 2,0,0,2,10,0 and the
		// translation is not scaled.
		matrix2.Multiply(new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, f));
		float[] fArray1 = matrix2.Elements;
		State.Matrix.ChangeMatrix(fArray1[0], fArray1[1], fArray1[2], fArray1[3], fArray1[4], fArray1[5]);
	}

	public override IContainer GetPage()
	{
		Debug("");
		return this.parent1;
	}

	public override bool IsSupported()
	{
		return true;
	}

	public CanvasLayer CurrentLayer()
	{
		// Stack.Peek throws InvalidOperationException on an empty stack, so _stack must never be
		// fully popped.
		if (context.Count > 0)
		{
			return context.Peek() as CanvasLayer;
		}
		else
		{
			return _stack.Peek() as CanvasLayer;
		}
	}

	public override void WriteContent(System.IO.Stream stream, PsEpsFormat format)
	{
		Debug("");
	}

	internal static System.Drawing.Drawing2D.LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
	{
		// Any unlisted value falls through to Square.
		switch (lineCap)
		{
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
				return System.Drawing.Drawing2D.LineCap.Flat;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
				return System.Drawing.Drawing2D.LineCap.Round;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
				return System.Drawing.Drawing2D.LineCap.Square;
		}
		return System.Drawing.Drawing2D.LineCap.Square;
	}

	internal static System.Drawing.Drawing2D.DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
	{
		switch (lineCap)
		{
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
				return System.Drawing.Drawing2D.DashCap.Flat;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
				return System.Drawing.Drawing2D.DashCap.Round;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
				// GDI+ DashCap has no square member, so square caps use flat dash ends.
				return System.Drawing.Drawing2D.DashCap.Flat;
		}
		return System.Drawing.Drawing2D.DashCap.Flat;
	}

	/// <summary>
	/// Convert between LanvoDex.General.Render.ViewLayer.Entities.LineJoin 
	/// to System.Drawing.Drawing2D.LineJoin.
	/// </summary>
	internal static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin lineJoin)
	{
		switch (lineJoin)
		{
			case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
				return System.Drawing.Drawing2D.LineJoin.Miter;
			case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
				return System.Drawing.Drawing2D.LineJoin.Bevel;
			case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
				return System.Drawing.Drawing2D.LineJoin.Round;
		}
		return System.Drawing.Drawing2D.LineJoin.Miter;
	}

	protected override void ApplyStrokeStyle(PaintState paint, RenderState renderState)
	{
		// The fill element is already in the layer, so this branch only sets its pen and width and
		// returns without adding an element or applying caps, joins or dashes.
		if (CombineFillAndStroke && lastFillElement != null)
		{
			lastFillElement.Pen = paint.Pen as StrokeStyle;
			if (lastFillElement.Pen != null)
			{
				lastFillElement.Pen.Width = (float)ConvertToDocumnetUnites((double)State.LineWidth);
			}
			lastFillElement = null;
			return;
		}
		paint.Width = (float)ConvertToDocumnetUnites((double)State.LineWidth);
		if (paint.Width == 0f)
		{
			// A zero width would make the dash division below infinite, so it is raised to one
			// unit.
			paint.Width = 1f;
		}
		StrokeStyle pen2 = paint.Pen as StrokeStyle;
		System.Drawing.Drawing2D.LineCap cap1 = ToGdiLineCap(State.LineCap);
		float[] dashPattern2 = State.DashPattern;
		// Dashing is applied only with at least two entries and a first gap larger than 0.01;
		// otherwise the pen stays solid.
		if ((dashPattern2 != null) && (dashPattern2.Length > 1) && (Math.Abs(dashPattern2[1]) > 0.01f))
		{
			int num3 = dashPattern2.Length;
			pen2.DashScale = 1f;
			float[] copy1 = new float[num3];
			Array.Copy(dashPattern2, 0, copy1, 0, num3);
			for (int num1 = 0; num1 < copy1.Length; num1++)
			{
				// GDI+ dash lengths are multiples of the pen width: with width 2, converted
				// entries 6 and 4 become 3 and 2.
				copy1[num1] = (float)ConvertToDocumnetUnites((double)copy1[num1]) / paint.Width;
			}
			if (cap1 != System.Drawing.Drawing2D.LineCap.Flat)
			{
				// For round or square caps only the first dash grows by one width and the first
				// gap shrinks by one, so 3,2 becomes 4,1.
				copy1[0] = copy1[0] + 1f;
				if (copy1.Length > 1)
				{
					copy1[1] = copy1[1] - 1f;
				}
			}
			for (int num = 0; num < copy1.Length; num++)
			{
				// Every entry is clamped to at least one width, so a gap reduced from 1 to 0 ends
				// up as 1.
				if (copy1[num] < 1f)
				{
					copy1[num] = 1f;
				}
			}
			pen2.DashPattern = copy1;
			pen2.DashCap = ToGdiDashCap(State.LineCap);
		}
		pen2.StartCap = cap1;
		pen2.LineJoin = ToGdiLineJoin(State.LineJoin);
		pen2.MiterLimit = State.MiterLimit;
		pen2.EndCap = cap1;

		ElementKey element = renderState.Element as ElementKey;
		element.Pen = paint.Pen as StrokeStyle;
		float opacity = State.StrokeAlpha;
		// Takes the minimum stroke alpha over the parent states, so the most transparent ancestor
		// wins.
		this.SetStrokeOpacity(ref opacity);
		if (opacity != 1f)
		{
			LineWidthOperator widthOperator = element.Pen.Paint as LineWidthOperator;
			if (widthOperator != null)
			{
				widthOperator.Alpha = opacity;
			}
			else
			{
				ColorOperator colorOperator = element.Pen.Paint as ColorOperator;
				if (colorOperator != null)
				{
					ArgbColor color1 = colorOperator.Color;
					// Opacity 0.5 gives alpha (int)127.5 = 127, keeping R, G and B.
					colorOperator.Color = ArgbColor.FromArgb((int)(opacity * 255f), color1.R, color1.G, color1.B);
				}
			}
		}
		CurrentLayer().Add(element);
	}

	public override void SaveState()
	{
		// Saves context and continues with a shallow Stack.Clone, so ResetState's InEndText can
		// bring back the saved stack.
		base.Save();
		_gstack.Push(context);
		context = context.Clone() as Stack;
	}

	private void InBeginText()
	{
		_gstack.Push(context);
		context = new Stack();
	}

	private void InEndText()
	{
		// Without a saved stack this is a no-op and context stays as it is.
		if (_gstack.Count > 0)
		{
			context = _gstack.Pop() as Stack;
		}
	}

	public override void ResetState()
	{
		base.Reset();
		if (State != null)
		{
			InEndText();
		}
	}

	protected override void DrawBrushPath(PathData path, RenderState renderState)
	{
		float opacity = State.FillAlpha;
		this.SetGraphicsOpacity(ref opacity);
		ElementKey element = renderState.Element as ElementKey;
		element.Brush = path.Brush as PaintSource;
		LineWidthOperator widthOperator = element.FillPaint as LineWidthOperator;
		if (widthOperator != null)
		{
			widthOperator.Alpha = opacity;
		}
		else
		{
			ColorOperator colorOperator = element.FillPaint as ColorOperator;
			if (colorOperator != null && opacity != 1f)
			{
				ArgbColor color1 = colorOperator.Color;
				colorOperator.Color = ArgbColor.FromArgb((int)(opacity * 255f), color1.R, color1.G, color1.B);
			}
		}
		if (CombineFillAndStroke)
		{
			lastFillElement = element;
		}
		CurrentLayer().Add(element);
	}

	private void SetGraphicsOpacity(ref float opacity)
	{
		StateNode node = ((IStateOwner)State).Node;
		// Starts from the passed value and lowers it by each ancestor's FillAlpha: 0.8 with parent
		// 0.5 and grandparent 1 gives 0.5.
		while (node.HasParent)
		{
			node = node.Parent;
			opacity = Math.Min(opacity, ((PdfGraphicsState)node).FillAlpha);
		}
	}

	private void SetStrokeOpacity(ref float opacity)
	{
		StateNode node = ((IStateOwner)State).Node;
		while (node.HasParent)
		{
			node = node.Parent;
			opacity = Math.Min(opacity, ((PdfGraphicsState)node).StrokeAlpha);
		}
	}

	protected override void BeginContent(ContentSource source, out RenderState renderState)
	{
		ContentStream stream = source as ContentStream;
		stream.GetContent();
		this.RenderTextContent(source, out renderState);
	}

	public override void MoveToPoint(float x, float y)
	{
		Debug(string.Format("", x, y));
	}

	public override void DrawImage(ImageData image)
	{
		// The image sits at the origin at its own pixel size; its placement comes from the matrix
		// clone on the wrapper layer.
		ImageBounds bounds = new ImageBounds(new PointF(0f, 0f), new SizeF((float)image.Width, (float)image.Height), ((ImageBounds)image.Bounds).DeviceColorSpace);
		CanvasLayer layer = new CanvasLayer();
		layer.Transform = (TransformMatrix)State.Matrix.Clone();
		layer.Add(bounds);
		CurrentLayer().Add(layer);
	}

	public override void StrokePath(TextWriter writer)
	{
		if (!_strokeEnabled)
		{
			return;
		}
		// Uses the fill alpha chain rather than the stroke alpha.
		float opacity = State.FillAlpha;
		this.SetGraphicsOpacity(ref opacity);
		writer.Write(CurrentLayer(), opacity, Height);
	}

	protected override void BeginFillPath(RenderState renderState, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
	{
		if (renderState == null)
		{
			// With no render state nothing is pushed, so no clip layer opens.
			return;
		}
		CanvasLayer layer = new CanvasLayer();
		CurrentLayer().Add(layer);
		// Later drawing goes into this clip layer until context is restored.
		context.Push(layer);
		renderState = renderState.Clone();
		renderState.Concat(State.Matrix);
		// This matrix maps y to Height minus y: with Height 792, y 0 becomes 792.
		renderState.Concat(ViewLayerFactory.CreateMatrix(1f, 0f, 0f, -1f, 0f, (float)Height, Resolution));
		ElementKey element = renderState.Element as ElementKey;
		layer.ClipPath = element.Path;
		switch (fillMode)
		{
			case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
				layer.ClipPath.FillMode = System.Drawing.Drawing2D.FillMode.Alternate;
				return;
			case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
				layer.ClipPath.FillMode = System.Drawing.Drawing2D.FillMode.Winding;
				return;
		}
		// Other fill modes throw after the layer has already been added and pushed onto context.
		throw new ArgumentOutOfRangeException("");
	}

	private void RenderTextContent(ContentSource source, out RenderState renderState)
	{
		// Stays null whenever the content is not a TextBlock.
		renderState = null;
		ContentStream stream = source as ContentStream;
		TextBlock block = stream.GetContent() as TextBlock;
		if (block == null)
		{
			return;
		}
		if (_fillEnabled)
		{
			TextRenderer.TextRunState runs = new TextRenderer.TextRunState();
			double advance = 0d;
			GlyphInfo previous = null;
			// Each glyph's run is emitted when the next glyph arrives, with width equal to its
			// advance plus char spacing, plus word spacing for code 32, at its X and negated Y; a
			// zero-advance glyph gets no run of its own.
			foreach (GlyphInfo glyph in source.Text.Glyphs)
			{
				if (advance > 0d)
				{
					if (previous.CharCode == 32)
					{
						advance += previous.WordSpacing + previous.CharSpacing;
					}
					else
					{
						advance += previous.CharSpacing;
					}
					runs.AddRun((TextRenderer.TextFont)null, (float)advance, (float)previous.Placement.X, -(float)previous.Placement.Y);
					advance = 0d;
				}
				advance += glyph.Placement.Advance;
				previous = glyph;
			}
			if (previous != null)
			{
				// Unlike the loop, a trailing space adds only word spacing, without char spacing.
				if (previous.CharCode == 32)
				{
					advance += previous.WordSpacing;
				}
				else
				{
					advance += previous.CharSpacing;
				}
				runs.AddRun((TextRenderer.TextFont)null, (float)advance, (float)previous.Placement.X, -(float)previous.Placement.Y);
				advance = 0d;
			}
			block.Runs = runs.Runs;
		}
		// The block is added whether or not runs were built.
		CurrentLayer().Add(block);
	}

	public override void Dispose()
	{
		Debug("");
	}

	void IDisposable.Dispose()
	{
		// Forwards to the public override, whose body only calls the empty Debug.
		Dispose();
	}

	private static void Debug(string content)
	{
	}
}
