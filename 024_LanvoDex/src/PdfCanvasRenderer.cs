/*
 * Records drawing calls as a tree of ChartElement nodes instead of painting them: fills, strokes,
 * text, images and clip regions are each added to whatever CurrentLayer returns. The current layer
 * is the top of layerStack, which holds clip elements, or the top of groups when layerStack is
 * empty. BeginGroup, BeginSection, DrawLayer and SaveState park the active layer stack in
 * savedLayerStacks, and EndGroup, EndSection, EndRendering and Restore bring it back, so these
 * calls must be balanced. The constructor registers a DrawContext whose root is the first layer,
 * which ties the tree to the drawing service.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal class PdfCanvasRenderer : RenderLayerBase, IDisposable
{
	/// <summary>
	/// Layer stacks set aside by groups, sections, DrawLayer and SaveState, restored in last-in
	/// first-out order by PopLayerStack.
	/// </summary>
	private Stack savedLayerStacks;

	/// <summary>
	/// One ChartElement per open group or section; the top one receives drawings when no clip
	/// element is active.
	/// </summary>
	private Stack groups;

	/// <summary>
	/// Clip elements pushed by ApplyFillMode; while non-empty, its top is where new drawings go.
	/// </summary>
	private Stack layerStack;

	private DrawingService drawingService;

	private BrushState pendingBrush;

	private bool combineFillAndStroke;

	private bool stroked;

	/// <summary>
	/// Gates DrawGlyphs; while false, glyph runs are not drawn.
	/// </summary>
	private bool shouldRender;

	/// <summary>
	/// Exposed through GetVisible and SetVisible; nothing else in this class reads it.
	/// </summary>
	private bool visible;

	internal bool GetVisible()
	{
		return this.visible;
	}

	internal void SetVisible(bool value)
	{
		this.visible = value;
	}

	public bool GetShouldRender()
	{
		return this.shouldRender;
	}

	public void SetShouldRender(bool value)
	{
		this.shouldRender = value;
	}

	public bool GetStroked()
	{
		return this.stroked;
	}

	public void SetStroked(bool value)
	{
		this.stroked = value;
	}

	public PdfCanvasRenderer(IDrawingService drawingService) : this(drawingService, RenderFactory.CreateGraphicsState(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
	{
		this.groups.Push(new ChartElement());
	}

	public PdfCanvasRenderer(IDrawingService drawingService, GraphicsState graphicsState) : base(LanvoDex.General.Render.ViewLayer.LayerType.PS, drawingService, graphicsState)
	{
		this.savedLayerStacks = new Stack();
		this.groups = new Stack();
		this.layerStack = new Stack();
		this.drawingService = (DrawingService)(object)drawingService;
		this.groups.Push(new ChartElement());
		DrawContext drawContext = new DrawContext((float)this.GetWidth(), (float)this.GetHeight());
		// layerStack is still empty, so CurrentLayer returns the group pushed just above, and that
		// group becomes the context's root.
		drawContext.SetRoot(this.CurrentLayer());
		this.drawingService.GetContexts().Add(drawContext);
		// Fill and stroke colours start as black until the caller changes them.
		this.GetState().SetFillColor(new RgbColor(0, 0, 0));
		this.GetState().SetStrokeColor(new RgbColor(0, 0, 0));
	}

	public override void BeginGroup(RenderArgs args)
	{
		this.groups.Push(new ChartElement());
		this.PushLayerStack();
	}

	public override void EndGroup(RenderArgs args)
	{
		// The layer stack is restored before the group is attached, so the finished group goes
		// into the enclosing layer rather than into one of its own clips.
		this.PopLayerStack();
		ChartElement group = this.groups.Pop() as ChartElement;
		this.CurrentLayer().Add(group);
	}

	public override void BeginSection(RenderArgs args)
	{
		this.groups.Push(new ChartElement());
		this.PushLayerStack();
	}

	public override void EndSection(RenderArgs args)
	{
		// Unlike EndGroup, the section's element is popped and not added to any parent layer.
		this.groups.Pop();
		this.GetState().Apply(args);
		this.PopLayerStack();
	}

	public override void ConcatMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		GraphicsState transform = this.GetState().GetTransform();
		// Copies the current transform into a GDI+ Matrix in element order m11, m12, m21, m22, dx,
		// dy, which is also the order read back from Elements below.
		Matrix matrix = new Matrix(transform.GetM11(), transform.GetM12(), transform.GetM21(), transform.GetM22(), transform.GetDx(), transform.GetDy());
		// Matrix.Multiply prepends by default, so the new matrix is applied to points before the
		// existing transform: with a current translation of (10, 0) and a new scale of 2, the
		// point (1, 1) maps to (12, 2).
		matrix.Multiply(new Matrix(m11, m12, m21, m22, dx, dy));
		float[] elements = matrix.Elements;
		this.GetState().GetTransform().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public override IDrawingService GetPage()
	{
		return this.drawingService;
	}

	public override bool CanRender()
	{
		return true;
	}

	/// <summary>
	/// Clip elements take priority, so shapes drawn after a clip land inside that clip element.
	/// </summary>
	public ChartElement CurrentLayer()
	{
		if (this.layerStack.Count > 0)
		{
			return this.layerStack.Peek() as ChartElement;
		}
		return this.groups.Peek() as ChartElement;
	}

	public override void Export(Stream stream, IWriteContext context)
	{
	}

	/// <summary>
	/// Any unrecognised cap falls back to Square.
	/// </summary>
	internal static LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
	{
		switch (lineCap)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
			return LineCap.Flat;
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
			return LineCap.Round;
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
			return LineCap.Square;
		default:
			return LineCap.Square;
		}
	}

	/// <summary>
	/// GDI+ DashCap has no square style, so SquareCap, like unknown values, maps to Flat.
	/// </summary>
	internal static DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
	{
		switch (lineCap)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
			return DashCap.Flat;
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
			return DashCap.Round;
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
			return DashCap.Flat;
		default:
			return DashCap.Flat;
		}
	}

	internal static LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin lineJoin)
	{
		switch (lineJoin)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
			return LineJoin.Miter;
		case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
			return LineJoin.Round;
		case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
			return LineJoin.Bevel;
		default:
			return LineJoin.Miter;
		}
	}

	protected override void ApplyStroke(StrokeSettings stroke, RenderStyle style)
	{
		if (this.combineFillAndStroke && this.pendingBrush != null)
		{
			this.pendingBrush.SetStrokeStyle(stroke.GetContent() as ShapeStyle);
			if (this.pendingBrush.GetStrokeStyle() != null)
			{
				this.pendingBrush.GetStrokeStyle().SetWidth((float)base.ScaleLength((double)this.GetState().GetLineWidth()));
			}
			this.pendingBrush = null;
			return;
		}
		// The line width is scaled by the base's ScaleLength; a scaled width of zero becomes 1,
		// which keeps the stroke visible and keeps the dash division below from dividing by zero.
		stroke.SetWidth((float)base.ScaleLength((double)this.GetState().GetLineWidth()));
		if (stroke.GetWidth() == 0f)
		{
			stroke.SetWidth(1f);
		}
		ShapeStyle shapeStyle = stroke.GetContent() as ShapeStyle;
		LineCap lineCap = PdfCanvasRenderer.ToGdiLineCap(this.GetState().GetLineCap());
		if (this.GetState().GetDashPattern() != null)
		{
			int count = this.GetState().GetDashPattern().Length;
			// A dash pattern is applied only if it has at least two entries and a gap entry above
			// 0.01 in size; otherwise the line stays solid.
			if (count > 1 && Math.Abs(this.GetState().GetDashPattern()[1]) > 0.01f)
			{
				shapeStyle.SetDashOffset(1f);
				float[] dashes = new float[count];
				Array.Copy(this.GetState().GetDashPattern(), 0, dashes, 0, count);
				for (int i = 0; i < dashes.Length; i++)
				{
					// GDI+ measures dash and gap lengths in multiples of the pen width, so each
					// scaled length is divided by the width: a pattern scaling to 6 and 3 with
					// width 2 becomes [3, 1.5].
					dashes[i] = (float)base.ScaleLength((double)dashes[i]) / stroke.GetWidth();
				}
				// With round or square caps, one width is moved from the gap into the dash: [3,
				// 1.5] becomes [4, 0.5].
				if (lineCap != LineCap.Flat)
				{
					dashes[0] = dashes[0] + 1f;
					if (dashes.Length > 1)
					{
						dashes[1] = dashes[1] - 1f;
					}
				}
				// Every entry is then raised to at least one width, so [4, 0.5] ends as [4, 1].
				for (int j = 0; j < dashes.Length; j++)
				{
					if (dashes[j] < 1f)
					{
						dashes[j] = 1f;
					}
				}
				shapeStyle.SetDashPattern(dashes);
				shapeStyle.SetDashCap(PdfCanvasRenderer.ToGdiDashCap(this.GetState().GetLineCap()));
			}
		}
		shapeStyle.SetStartCap(lineCap);
		shapeStyle.SetLineJoin(PdfCanvasRenderer.ToGdiLineJoin(this.GetState().GetLineJoin()));
		shapeStyle.SetMiterLimit(this.GetState().GetMiterLimit());
		shapeStyle.SetEndCap(lineCap);
		BrushState brush = style.GetContent() as BrushState;
		brush.SetStrokeStyle(stroke.GetContent() as ShapeStyle);
		float alpha = this.GetState().GetStrokeAlpha();
		this.ClampStrokeAlpha(ref alpha);
		// Alpha is applied only when below full: a shading gets it directly, and a solid colour is
		// rebuilt with an alpha byte of alpha times 255, truncated, so 0.5 gives 127.
		if (alpha != 1f)
		{
			ShadingPattern shading = (object)brush.GetStrokeStyle().GetPaint() as ShadingPattern;
			if (shading != null)
			{
				shading.SetAlpha(alpha);
			}
			else
			{
				ColorPattern pattern = (object)brush.GetStrokeStyle().GetPaint() as ColorPattern;
				if (pattern != null)
				{
					ColorFactory color = pattern.GetColor();
					pattern.SetColor(ColorFactory.FromArgb((int)(alpha * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
				}
			}
		}
		this.CurrentLayer().Add(brush);
	}

	/// <summary>
	/// Each call must be matched by EndRendering, which restores the layer stack this call sets
	/// aside.
	/// </summary>
	public void DrawLayer(RenderStyle style)
	{
		this.PushLayerStack();
		this.GetState().Apply(style);
	}

	public void EndRendering()
	{
		this.PopLayerStack();
	}

	public override void SaveState()
	{
		base.PushState();
		// The current stack object is saved and work continues on a shallow copy, so clip elements
		// pushed after the save are dropped by Restore while earlier ones remain.
		this.savedLayerStacks.Push(this.layerStack);
		this.layerStack = this.layerStack.Clone() as Stack;
	}

	private void PushLayerStack()
	{
		this.savedLayerStacks.Push(this.layerStack);
		this.layerStack = new Stack();
	}

	private void PopLayerStack()
	{
		// With nothing saved, this leaves the current layer stack untouched, so an extra pop has
		// no effect.
		if (this.savedLayerStacks.Count > 0)
		{
			this.layerStack = this.savedLayerStacks.Pop() as Stack;
		}
	}

	public override void Restore()
	{
		base.PopState();
		// The layer stack is restored only while the base still has a state after popping.
		if (this.GetState() != null)
		{
			this.PopLayerStack();
		}
	}

	protected override void StrokePath(PaintContext paint, RenderStyle style)
	{
		float alpha = this.GetState().GetFillAlpha();
		this.ClampFillAlpha(ref alpha);
		BrushState brush = style.GetContent() as BrushState;
		// Stores the paint as the brush's fill; a shading receives the clamped alpha even when it
		// is 1, while a solid colour is rebuilt only when alpha is not 1.
		brush.SetFill(paint.GetContent() as IPaintSource);
		ShadingPattern shading = (object)brush.GetFill() as ShadingPattern;
		if (shading != null)
		{
			shading.SetAlpha(alpha);
		}
		else
		{
			ColorPattern pattern = (object)brush.GetFill() as ColorPattern;
			if (pattern != null && alpha != 1f)
			{
				ColorFactory color = pattern.GetColor();
				pattern.SetColor(ColorFactory.FromArgb((int)(alpha * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
			}
		}
		if (this.combineFillAndStroke)
		{
			this.pendingBrush = brush;
		}
		this.CurrentLayer().Add(brush);
	}

	/// <summary>
	/// Walks up from the state's colour space through each parent, keeping the smallest parent fill
	/// alpha: 0.8 with parents at 0.5 and 0.9 yields 0.5. The starting colour space's own alpha is
	/// not consulted.
	/// </summary>
	private void ClampFillAlpha(ref float alpha)
	{
		IColorSpace colorSpace = (IColorSpace)(object)((ColorResource)(object)this.GetState()).GetColorSpace();
		while (colorSpace.HasParent())
		{
			colorSpace = (IColorSpace)(object)colorSpace.GetParent();
			alpha = Math.Min(alpha, ((IShadingPaint)(object)colorSpace).GetFillAlpha());
		}
	}

	/// <summary>
	/// Same walk as ClampFillAlpha, using each parent's stroke alpha.
	/// </summary>
	private void ClampStrokeAlpha(ref float alpha)
	{
		IColorSpace colorSpace = (IColorSpace)(object)((ColorResource)(object)this.GetState()).GetColorSpace();
		while (colorSpace.HasParent())
		{
			colorSpace = (IColorSpace)(object)colorSpace.GetParent();
			alpha = Math.Min(alpha, ((IShadingPaint)(object)colorSpace).GetStrokeAlpha());
		}
	}

	protected override void Resolve(IRenderSource source, out RenderStyle style)
	{
		TextSource textSource = (object)source as TextSource;
		textSource.GetContent();
		this.ResolveText(source, out style);
	}

	public override void WriteCoordinates(float x, float y)
	{
	}

	public override void DrawImage(ImageElement image)
	{
		// Creates a new picture at the origin, sized to the image, from the image's data; position
		// and scale come only from the transform on its wrapping element.
		PictureShape shape = new PictureShape(new PointF(0f, 0f), new SizeF((float)image.GetWidth(), (float)image.GetHeight()), ((PictureShape)image.GetContent()).GetData());
		ChartElement element = new ChartElement();
		element.SetTransform((IMatrixReference)this.GetState().GetTransform().GetContent());
		element.Add(shape);
		this.CurrentLayer().Add(element);
	}

	public override void DrawGlyphs(GlyphRun glyphs)
	{
		if (!this.shouldRender)
		{
			return;
		}
		float alpha = this.GetState().GetFillAlpha();
		this.ClampFillAlpha(ref alpha);
		glyphs.Draw((FontHandle)this.CurrentLayer(), alpha, this.GetHeight());
	}

	protected override void ApplyFillMode(RenderStyle style, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
	{
		if (style == null)
		{
			return;
		}
		// The clip element is added to the current layer and pushed onto layerStack, so every
		// later drawing nests inside it until the layer stack is restored.
		ChartElement element = new ChartElement();
		this.CurrentLayer().Add(element);
		this.layerStack.Push(element);
		// Works on a clone, so the caller's path keeps its coordinates.
		style = style.Clone();
		style.Transform(this.GetState().GetTransform());
		// After the current transform, points are flipped vertically, mapping (x, y) to (x, height
		// − y), with the page scale passed along.
		style.Transform(RenderFactory.CreateMatrix(1f, 0f, 0f, -1f, 0f, (float)this.GetHeight(), this.GetPageScale()));
		BrushState brush = style.GetContent() as BrushState;
		element.SetClip(brush.GetPath());
		switch (fillMode)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
			element.GetClip().SetFillMode(FillMode.Alternate);
			break;
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
			element.GetClip().SetFillMode(FillMode.Winding);
			break;
		default:
			// An unknown fill mode throws after the clip element has already been added and
			// pushed.
			throw new ArgumentOutOfRangeException("fillMode");
		}
	}

	private void ResolveText(IRenderSource source, out RenderStyle style)
	{
		style = null;
		TextSource textSource = (object)source as TextSource;
		TextElement text = textSource.GetContent() as TextElement;
		if (text == null)
		{
			return;
		}
		// Stroked text is split into one segment per glyph, so each glyph is placed individually.
		if (this.stroked)
		{
			TextBuilder builder = new TextBuilder();
			double offset = 0d;
			GlyphInfo previous = null;
			foreach (GlyphInfo glyph in source.GetGlyphs())
			{
				// A segment for the previous glyph is emitted once the next glyph arrives. Its
				// length is the glyph's advance plus its character spacing, with word spacing also
				// added after a space (code 32). A zero-advance glyph emits no segment of its own
				// and merges into the next one.
				if (offset != 0d)
				{
					if (previous.GetCharCode() == 32)
					{
						offset += previous.GetWordSpacing() + previous.GetCharSpacing();
					}
					else
					{
						offset += previous.GetCharSpacing();
					}
					builder.AddSegment((TextAlign)null, (float)offset, (float)previous.GetMetrics().OffsetX, -(float)previous.GetMetrics().OffsetY);
					offset = 0d;
				}
				offset += glyph.GetMetrics().Advance;
				previous = glyph;
			}
			// The last glyph's segment is closed here. After a trailing space, only word spacing
			// is added: a space with advance 3 and word spacing 2 gives a segment of 5.
			if (previous != null)
			{
				if (previous.GetCharCode() == 32)
				{
					offset += previous.GetWordSpacing();
				}
				else
				{
					offset += previous.GetCharSpacing();
				}
				builder.AddSegment((TextAlign)null, (float)offset, (float)previous.GetMetrics().OffsetX, -(float)previous.GetMetrics().OffsetY);
			}
			text.SetSegments(builder.Build());
		}
		this.CurrentLayer().Add(text);
	}

	internal void AddLayer(ChartElement element)
	{
		// Unlike AddShape and AddText, the caller's element itself receives the current transform
		// rather than being wrapped.
		element.SetTransform((IMatrixReference)this.GetState().GetTransform().GetContent());
		this.CurrentLayer().Add(element);
	}

	internal void AddShape(PictureShape shape)
	{
		ChartElement element = new ChartElement();
		element.SetTransform((IMatrixReference)this.GetState().GetTransform().GetContent());
		element.Add(shape);
		this.CurrentLayer().Add(element);
	}

	internal void AddText(TextElement text)
	{
		ChartElement element = new ChartElement();
		element.SetTransform((IMatrixReference)this.GetState().GetTransform().GetContent());
		// The text's wrapper also carries the brush taken from the state's text style.
		element.SetBrush((BrushState)this.GetState().GetTextStyle().GetContent());
		element.Add(text);
		this.CurrentLayer().Add(element);
	}

	internal void AddImage(ShapeStyle shapeStyle, BrushState brush)
	{
		brush.SetStrokeStyle(shapeStyle);
		this.CurrentLayer().Add(brush);
	}

	public override void Dispose()
	{
	}

	void IDisposable.Dispose()
	{
		this.Dispose();
	}
}
