using System;
using System.Collections;
using System.Drawing;
using System.IO;

/// <summary>
/// Collects drawing output as a tree of DrawingElement nodes under a Block that the constructor
/// hands to the parent PostScriptLayer. Every drawing call appends to whatever CurrentLayer
/// returns. layerStack holds clip groups pushed by SetClipPath. Before a page, page content, clip
/// or saved state begins, layerStackHistory keeps the enclosing layerStack so the matching end call
/// can bring it back.
/// </summary>
internal class GraphicsStateRenderer : RenderLayer, IDisposable
{
	/// <summary>
	/// When false, DrawPath returns without drawing anything. It starts true.
	/// </summary>
	private bool visible = true;
	/// <summary>
	/// When true, AddTextClip builds per-glyph offsets before it adds the text run.
	/// </summary>
	private bool stroking = true;
	/// <summary>
	/// Saved layerStack instances. PushLayerStack and SaveState push onto it, and PopLayerStack
	/// pops from it.
	/// </summary>
	private Stack layerStackHistory;
	/// <summary>
	/// CurrentLayer falls back to the top of this stack when layerStack is empty, so it must hold
	/// an element whenever drawing happens.
	/// </summary>
	private Stack pageStack;
	private Stack layerStack;
	/// <summary>
	/// This is the constructor's parent, cast, so building with a parent of any other type throws
	/// InvalidCastException.
	/// </summary>
	private PostScriptLayer postScriptLayer;

	public bool IsVisible()
	{
		return visible;
	}

	public void SetVisible(bool value)
	{
		visible = value;
	}

	public bool IsStroking()
	{
		return stroking;
	}

	public void SetStroking(bool value)
	{
		stroking = value;
	}

	#region Constructors
	/// <summary>
	/// This chains with an identity state for the GDIPlus layer type. It then pushes a second page
	/// element above the one the Block holds, so CurrentLayer returns this new element until it is
	/// popped.
	/// </summary>
	public GraphicsStateRenderer(LayerBase parent) : this(parent, GlyphRunFactory.CreateIdentity(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
	{
		pageStack.Push(new DrawingElement());
	}

	public GraphicsStateRenderer(LayerBase parent, IGraphicsState matrix)
		: base(LanvoDex.General.Render.ViewLayer.LayerType.PS, parent, matrix)
	{
		layerStackHistory = new Stack();
		pageStack = new Stack();
		layerStack = new Stack();

		postScriptLayer = (PostScriptLayer)parent;

		pageStack.Push(new DrawingElement());

		Block fi = new Block((float)PageWidth(), (float)PageHeight());
		fi.AddChild(CurrentLayer());

		postScriptLayer.GetPostScriptItems().Add(fi);

		State().SetFillColor(new Graphics2((byte)0, (byte)0, (byte)0));
		State().SetStrokeColor(new Graphics2((byte)0, (byte)0, (byte)0));
	}
	#endregion

	#region Override
	public override void BeginPage(IColorState page)
	{
		// This pushes a page element and begins an empty layerStack. EndPage undoes both.
		pageStack.Push(new DrawingElement());
		PushLayerStack();
	}

	/// <summary>
	/// EndPage(PG)
	/// </summary>
	public override void EndPage(IColorState page)
	{
		// The layerStack is restored before the page element is popped. CurrentLayer therefore
		// returns the enclosing level, and the finished page becomes a child of that level.
		PopLayerStack();
		DrawingElement pageCanvas = pageStack.Pop() as DrawingElement;

		CurrentLayer().AddChild(pageCanvas);
	}

	public override void BeginPageContent(IColorState page)
	{
		pageStack.Push(new DrawingElement());
		PushLayerStack();
	}

	public override void EndPageContent(IColorState page)
	{
		// The content element is popped without being attached here, and CompletePage runs before
		// the layer stack is restored.
		pageStack.Pop();

		State().CompletePage(page);

		PopLayerStack();
	}

	/// <summary>
	/// The current intent-source elements are copied into a GDI+ Matrix and multiplied with the
	/// default Prepend order, so the new matrix applies to points first. For example, a current
	/// translation dx=10 combined with a new scale of 2 maps x to 2x+10. The six resulting elements
	/// are then written back.
	/// </summary>
	public override void ConcatTransform(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		IGraphicsState matrix = State().GetIntentSource();
		System.Drawing.Drawing2D.Matrix newTransform = new System.Drawing.Drawing2D.Matrix(matrix.ScaleX(), matrix.ScaleY(),
			matrix.ShearX(), matrix.ShearY(),
			matrix.OffsetX(), matrix.OffsetY());
		newTransform.Multiply(new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, dx, dy));

		float[] elements = newTransform.Elements;
		State().GetIntentSource().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public override LayerBase ParentLayer()
	{
		return postScriptLayer;
	}

	public override bool IsVectorLayer()
	{
		return true;
	}

	/// <summary>
	/// This returns the innermost clip group if there is one, otherwise the top page element. An
	/// empty pageStack makes Peek throw InvalidOperationException.
	/// </summary>
	public DrawingElement CurrentLayer()
	{
		if (layerStack.Count > 0)
		{
			return layerStack.Peek() as DrawingElement;
		}
		else
		{
			return pageStack.Peek() as DrawingElement;
		}
	}

	public override void DrawStream(Stream stream, RenderOptionsBase imagePosition)
	{
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("", 0x50f9));
	}
	#endregion

	#region Help Methods
	/// <summary>
	/// Unknown cap values map to Square.
	/// </summary>
	internal static System.Drawing.Drawing2D.LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap xpsLineCap)
	{
		switch (xpsLineCap)
		{
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
				return System.Drawing.Drawing2D.LineCap.Flat;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
				return System.Drawing.Drawing2D.LineCap.Round;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
				return System.Drawing.Drawing2D.LineCap.Square;
			default:
				return System.Drawing.Drawing2D.LineCap.Square;
		}
	}

	/// <summary>
	/// Unknown join values map to Miter.
	/// </summary>
	internal static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin xpsLineJoin)
	{
		switch (xpsLineJoin)
		{
			case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
				return System.Drawing.Drawing2D.LineJoin.Miter;
			case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
				return System.Drawing.Drawing2D.LineJoin.Round;
			case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
				return System.Drawing.Drawing2D.LineJoin.Bevel;
			default:
				return System.Drawing.Drawing2D.LineJoin.Miter;
		}
	}

	/// <summary>
	/// GDI+ DashCap has no square member, so SquareCap and unknown values map to Flat.
	/// </summary>
	internal static System.Drawing.Drawing2D.DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap xpsLineCap)
	{
		switch (xpsLineCap)
		{
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
				return System.Drawing.Drawing2D.DashCap.Flat;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
				return System.Drawing.Drawing2D.DashCap.Round;
			case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
				return System.Drawing.Drawing2D.DashCap.Flat;
			default:
				return System.Drawing.Drawing2D.DashCap.Flat;
		}
	}

	protected override void StrokePath(PenBase penBase, IGraphicsContext context)
	{
		// The width comes from the rounded Flatness value. A zero width becomes 1, so the pen
		// draws and the dash division below never divides by zero.
		penBase.SetWidth((float)RoundToPixel(State().Flatness()));
		if (penBase.GetWidth() == 0f)
		{
			penBase.SetWidth(1f);
		}

		Pen2 pen = penBase.GetNative() as Pen2;
		System.Drawing.Drawing2D.LineCap lineCap = ToGdiLineCap(State().LineCap());

		if (State().DashPattern() != null)
		{
			int dashCount = State().DashPattern().Length;
			// Dashing applies only with at least two entries and a gap (the second entry) above
			// 0.01. Other patterns leave the pen solid.
			if (dashCount > 1 && System.Math.Abs(State().DashPattern()[1]) > 0.01f)
			{
				pen.SetDashOffset(1f);
				float[] patternArray = new float[dashCount];
				System.Array.Copy(State().DashPattern(), 0, patternArray, 0, dashCount);
				for (int i = 0; i < patternArray.Length; i++)
				{
					// GDI+ dash lengths are multiples of the pen width. For example, a pattern of
					// [6,3] with width 3 becomes [2,1].
					patternArray[i] = (float)RoundToPixel(patternArray[i]) / penBase.GetWidth();
				}
				// Non-flat caps add length past each dash end, so the dash grows by one width and
				// the gap shrinks by one. For example, [2,1] becomes [3,0], which the next loop
				// raises to [3,1].
				if (lineCap != System.Drawing.Drawing2D.LineCap.Flat)
				{
					patternArray[0] = patternArray[0] + 1f;
					if (patternArray.Length > 1)
					{
						patternArray[1] = patternArray[1] - 1f;
					}
				}
				for (int i = 0; i < patternArray.Length; i++)
				{
					if (patternArray[i] < 1f)
					{
						patternArray[i] = 1f;
					}
				}
				pen.SetDashPattern(patternArray);
				pen.SetDashCap(ToGdiDashCap(State().LineCap()));
			}
		}

		pen.SetStartCap(lineCap);
		pen.SetLineJoin(ToGdiLineJoin(State().LineJoin()));
		pen.SetMiterLimit(State().LineWidth());
		pen.SetEndCap(lineCap);

		GraphicsPath2 path = context.GetNative() as GraphicsPath2;
		path.SetPen(penBase.GetNative() as Pen2);

		// Opacity can only be lowered by the clamp. A value other than 1 goes to a texture brush
		// through MinValue, or replaces a solid brush's alpha: 0.5 gives (int)127.5, which is 127.
		float strokeAlpha = State().Opacity();
		this.ClampStrokeAlpha(ref strokeAlpha);

		if (strokeAlpha != 1f)
		{
			TextureBrush2 textureBrush = path.GetPen().GetBrush() as TextureBrush2;
			if (textureBrush != null)
			{
				textureBrush.MinValue(strokeAlpha);
			}
			else
			{
				ColorBrush solidBrush = path.GetPen().GetBrush() as ColorBrush;
				if (solidBrush != null)
				{
					ColorValue currentColor = solidBrush.GetColor();
					solidBrush.SetColor(ColorValue.FromArgb((int)(strokeAlpha * 255f), currentColor.R(), currentColor.G(), currentColor.B()));
				}
			}
		}
		CurrentLayer().AddChild(path);
	}

	public void ApplyClip(IGraphicsContext clip)
	{
		// The clip gets a fresh layerStack, and RestoreState undoes only that stack, not the clip
		// on State().
		PushLayerStack();
		State().SetClip(clip);
	}

	public void RestoreState()
	{
		PopLayerStack();
	}

	/// <summary>
	/// The enclosing layerStack is saved and work continues on a shallow clone. Clip groups pushed
	/// after the save therefore land only on the clone and disappear when ResetState pops back.
	/// </summary>
	public override void SaveState()
	{
		base.PushGraphicsState();
		layerStackHistory.Push(layerStack);
		layerStack = layerStack.Clone() as Stack;
	}

	private void PushLayerStack()
	{
		layerStackHistory.Push(layerStack);
		layerStack = new Stack();
	}

	private void PopLayerStack()
	{
		// When the history is empty this does nothing, so an unmatched end call keeps the current
		// stack.
		if (layerStackHistory.Count > 0)
			layerStack = layerStackHistory.Pop() as Stack;
	}

	public override void ResetState()
	{
		// The layer stack is popped only when a state exists, but the base graphics state is
		// popped in every case.
		if (State() != null)
		{
			PopLayerStack();
		}

		base.PopGraphicsState();
	}

	protected override void FillPath(IBitmapSurface brush, IGraphicsContext context)
	{
		// Fill alpha comes from Smoothness. A texture brush always gets MinValue, even at 1, while
		// a solid brush changes only when alpha is not 1.
		float fillAlpha = State().Smoothness();
		this.ClampFillAlpha(ref fillAlpha);
		GraphicsPath2 fold = context.GetNative() as GraphicsPath2;
		fold.SetBrush(brush.GetNative() as Brush2);
		TextureBrush2 pen = fold.GetBrush() as TextureBrush2;
		if (pen != null)
		{
			pen.MinValue(fillAlpha);
		}
		else
		{
			ColorBrush solidBrush = fold.GetBrush() as ColorBrush;
			if (solidBrush != null && fillAlpha != 1f)
			{
				ColorValue currentColor = solidBrush.GetColor();
				solidBrush.SetColor(ColorValue.FromArgb((int)(fillAlpha * 255f), currentColor.R(), currentColor.G(), currentColor.B()));
			}
		}
		CurrentLayer().AddChild(fold);
	}

	private void ClampFillAlpha(ref float alpha)
	{
		// The next node of the state proxy is read. Only if that node is visible is it resolved,
		// and alpha becomes the smaller of the two values: 0.8 against 0.5 gives 0.5. Either cast
		// throws if the state types differ.
		RenderStateNode node = (RenderStateNode)((RenderStateProxy)State()).Next();
		if (node.IsVisible())
		{
			node = (RenderStateNode)node.Resolve();
			alpha = System.Math.Min(alpha, ((IRenderState2)node).Smoothness());
		}
	}

	private void ClampStrokeAlpha(ref float alpha)
	{
		// This mirrors ClampFillAlpha but compares against the resolved node's Opacity.
		RenderStateNode node = (RenderStateNode)((RenderStateProxy)State()).Next();
		if (node.IsVisible())
		{
			node = (RenderStateNode)node.Resolve();
			alpha = System.Math.Min(alpha, ((IRenderState2)node).Opacity());
		}
	}

	protected override void ClipText(GlyphRunBase glyphRun, out IGraphicsContext clip)
	{
		TextGlyphRun path = glyphRun as TextGlyphRun;
		path.GetNative();
		// The GetNative result above is discarded, and this call does the work.
		this.AddTextClip(glyphRun, out clip);
	}

	public override void MoveTo(float x, float y)
	{
		WriteCommand(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 0x5016), x, y));
	}

	public override void DrawImage(ImageItem image)
	{
		// The image is placed at the origin with its own size. The wrapper below carries the
		// current transform.
		ImageElement pathData = new ImageElement(new PointF(0, 0), new SizeF((float)image.Width(), (float)image.Height()), ((ImageElement)image.GetNative()).Image());
		DrawingElement vt = new DrawingElement();
		vt.Next((TransformMatrix)State().GetIntentSource().GetNative());
		vt.AddChild(pathData);
		CurrentLayer().AddChild(vt);
	}

	public override void DrawPath(PathPainter painter)
	{
		if (!visible)
			return;

		// The fill alpha is clamped like FillPath's before the painter receives the current layer
		// and page height.
		float fillAlpha = State().Smoothness();
		this.ClampFillAlpha(ref fillAlpha);
		painter.ApplyAlpha((ElementBase)CurrentLayer(), fillAlpha, PageHeight());
	}

	protected override void SetClipPath(IGraphicsContext clip, LanvoDex.General.Render.ViewLayer.Entities.FillMode criteria)
	{
		// A null clip adds nothing and pushes nothing.
		if (clip != null)
		{
			DrawingElement vt = new DrawingElement();
			CurrentLayer().AddChild(vt);
			// Pushing the group makes CurrentLayer return it, so later drawing nests inside this
			// clip until the layer stack is restored.
			layerStack.Push(vt);

			// The clip is cloned so the caller's path is left unchanged by the multiplies. It is
			// mapped by the current matrix, then flipped so that y becomes PageHeight minus y: on
			// a page 792 high, y=100 becomes 692.
			clip = clip.Clone();
			clip.Multiply(State().GetIntentSource());
			clip.Multiply(GlyphRunFactory.CreateMatrix(1f, 0f, 0f, -1f, 0f, (float)PageHeight(), GetLayerType()));
			GraphicsPath2 clipPath = clip.GetNative() as GraphicsPath2;

			vt.Fill(clipPath.Copy());

			switch (criteria)
			{
				case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
					vt.ClipPath().SetFillMode(System.Drawing.Drawing2D.FillMode.Alternate);
					break;
				case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
					vt.ClipPath().SetFillMode(System.Drawing.Drawing2D.FillMode.Winding);
					break;
				default:
					// Fill modes other than Alternate and Winding throw.
					throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 0x501d));
			}
		}
	}

	private void AddTextClip(GlyphRunBase glyphRun, out IGraphicsContext area)
	{
		// The clip area is always reported as null. A native object that is not a TextRun5 adds
		// nothing.
		area = null;
		TextGlyphRun path = glyphRun as TextGlyphRun;
		TextRun5 graphicsPath = path.GetNative() as TextRun5;
		if (graphicsPath == null)
		{
			return;
		}

		if (stroking)
		{
			ReportDocument.PathBuilder textLines = new ReportDocument.PathBuilder();
			double bufSum = 0;
			IGlyphSource lastGlyph = null;
			// Each glyph's segment is written when the next glyph arrives. Its length is that
			// glyph's advance plus its width, or plus height and width for a space (0x20). For
			// example, glyph A (advance 5, width 4) followed by B gives A a segment of 9. A glyph
			// whose advance leaves bufSum at 0 or below gets no segment of its own, unless it is
			// the last glyph.
			foreach (IGlyphSource glyph in glyphRun.Glyphs())
			{
				if (bufSum > 0)
				{
					if (lastGlyph.CharCode() == 0x20)
					{
						bufSum += lastGlyph.Height() + lastGlyph.Width();
					}
					else
					{
						bufSum += lastGlyph.Width();
					}
					textLines.AddSegment(null, (float)bufSum, (float)lastGlyph.GetGlyph().OffsetX,
						-(float)lastGlyph.GetGlyph().OffsetY);
					bufSum = 0;
				}
				bufSum += glyph.GetGlyph().Advance;
				lastGlyph = glyph;
			}
			// The last glyph adds only its height if it is a space, otherwise its width. B above
			// (advance 6, width 3) gets 9.
			if (lastGlyph != null)
			{
				if (lastGlyph.CharCode() == 0x20)
				{
					bufSum += lastGlyph.Height();
				}
				else
				{
					bufSum += lastGlyph.Width();
				}
				textLines.AddSegment(null, (float)bufSum, (float)lastGlyph.GetGlyph().OffsetX,
					-(float)lastGlyph.GetGlyph().OffsetY);
				bufSum = 0;
			}
			graphicsPath.SetOffsets(textLines.Build());
		}
		CurrentLayer().AddChild(graphicsPath);
	}

	internal void AddLayer(DrawingElement element)
	{
		// The element gets the current transform and is appended unwrapped, unlike the wrappers in
		// AddRectangle and AddText.
		element.Next((TransformMatrix)State().GetIntentSource().GetNative());
		CurrentLayer().AddChild(element);
	}

	internal void AddRectangle(ImageElement rect)
	{
		DrawingElement path = new DrawingElement();
		path.Next((TransformMatrix)State().GetIntentSource().GetNative());
		path.AddChild(rect);
		CurrentLayer().AddChild(path);
	}

	internal void AddText(TextRun5 textRun)
	{
		DrawingElement vectorTree = new DrawingElement();
		vectorTree.Next((TransformMatrix)State().GetIntentSource().GetNative());
		// The wrapper takes both the current transform and the fill pattern, cast to
		// GraphicsPath2, before the text run goes inside it.
		vectorTree.Fill((GraphicsPath2)State().FillPattern().GetNative());

		vectorTree.AddChild(textRun);
		CurrentLayer().AddChild(vectorTree);
	}

	internal void SetBrush(Pen2 pen, GraphicsPath2 path)
	{
		// The pen is set on the path, and the path is appended to the current layer.
		path.SetPen(pen);
		CurrentLayer().AddChild(path);
	}

	public override void ClosePath()
	{
		WriteCommand(LanvoDex.Actions.PdfNamedAction.b("", 0x5017));
	}

	private static void WriteCommand(string command)
	{

	}
	#endregion

}
