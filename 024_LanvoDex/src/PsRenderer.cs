/*
 * Builds a retained tree of render entities for a page instead of drawing pixels. The constructor
 * sizes a Document2 to the page, attaches a root GraphicsState to it and registers the document
 * with the page. After that, each drawing call wraps or configures a native entity and appends it
 * to CurrentState(), which is the top of layerStack when that stack has entries and otherwise the
 * top of stateStack. Group, mask, clip and layer calls save and restore layerStack through
 * savedLayers, so each Begin call must be paired with its End call in nested order. Fill and
 * stroke alpha are capped by every ancestor state node.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;

internal partial class PsRenderer : RendererBase, IDisposable
{
    internal bool Visible()
    {
        return isVisible;
    }

    internal void SetVisible(bool value)
    {
        isVisible = value;
    }

    public bool Printable()
    {
        return isPrintable;
    }

    public void SetPrintable(bool value)
    {
        isPrintable = value;
    }

    public bool Selectable()
    {
        return isSelectable;
    }

    public void SetSelectable(bool value)
    {
        isSelectable = value;
    }

    public PsRenderer(PageBase target) : this(target, EntityFactory.CreateIdentity(LayerType.GDIPlus))
	{
		stateStack.Push(new GraphicsState());
	}

    public PsRenderer(PageBase target, ITransformState transform) : base(LayerType.PS, target, transform)
	{
		// savedLayers holds earlier layerStack instances while a group, mask, clip or layer is
		// open; stateStack holds the GraphicsState nodes of open groups and masks.
		savedLayers = new Stack();
		stateStack = new Stack();
		layerStack = new Stack();
		page = (PsPage)target;
		stateStack.Push(new GraphicsState());
		Document2 document = new Document2((float)PageWidth(), (float)PageHeight());
		document.AddChild((IRenderEntity)CurrentState());
		page.GetEntities().Add(document);
		// Stroke and fill start as opaque black (0, 0, 0) until the caller sets other colours.
		Context().SetStrokeColor((IColorValue)new PdfColor((byte)0, (byte)0, (byte)0));
		Context().SetFillColor((IColorValue)new PdfColor((byte)0, (byte)0, (byte)0));
	}

    public override void BeginGroup(PatternState pattern)
	{
		stateStack.Push(new GraphicsState());
		SaveLayers();
	}

    public override void EndGroup(PatternState pattern)
	{
		// The saved layers are restored before the group state is popped, so the finished group is
		// attached as one child of whatever state is current outside the group.
		RestoreLayers();
		GraphicsState state = stateStack.Pop() as GraphicsState;
		CurrentState().AddChild((IRenderEntity)state);
	}

    public override void BeginMask(PatternState pattern)
	{
		stateStack.Push(new GraphicsState());
		SaveLayers();
	}

    public override void EndMask(PatternState pattern)
	{
		// Unlike EndGroup, the mask's own state is popped and discarded; only ApplyMask on the
		// context keeps an effect.
		stateStack.Pop();
		Context().ApplyMask(pattern);
		RestoreLayers();
	}

    public override void ConcatTransform(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		ITransformState current = Context().GetTransform();
		Matrix matrix = new Matrix(current.GetM11(), current.GetM12(), current.GetM21(), current.GetM22(), current.GetOffsetX(), current.GetOffsetY());
		// Matrix.Multiply prepends by default, so the result is the new matrix times the current
		// one, and the incoming transform acts in the current user space. Elements come back in
		// the order m11, m12, m21, m22, dx, dy.
		matrix.Multiply(new Matrix(m11, m12, m21, m22, dx, dy));
		float[] elements = matrix.Elements;
		Context().GetTransform().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

    public override PageBase GetPage()
	{
		Trace(PdfNamedAction.b("\u3858栱勶ᩥ譔韲", 8));
		return page;
	}

    public override bool SupportsTransparency()
	{
		return true;
	}

    public GraphicsState CurrentState()
	{
		// A clipped state pushed by FillPath takes precedence, so later drawing nests inside the
		// clip until layerStack is restored.
		if (layerStack.Count > 0)
		{
			return layerStack.Peek() as GraphicsState;
		}
		return stateStack.Peek() as GraphicsState;
	}

    public override void Export(Stream stream, ExportOptions options)
	{
		Trace(PdfNamedAction.b("\u3858栱勶ᩥ譔需", 9));
	}

    internal static LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
	{
		switch (cap)
		{
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return LineCap.Square;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return LineCap.Flat;
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return LineCap.Round;
		}
		// Cap values not listed here fall back to a square cap.
		return LineCap.Square;
	}

    internal static DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap cap)
	{
		// GDI+ DashCap has no square style, so a square cap maps to a flat dash cap.
		switch (cap)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
			return DashCap.Flat;
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
			return DashCap.Flat;
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
			return DashCap.Round;
		}
		return DashCap.Flat;
	}

    internal static LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin join)
	{
		switch (join)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
			return LineJoin.Miter;
		case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
			return LineJoin.Bevel;
        case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
            return LineJoin.Round;
		}
		return LineJoin.Miter;
	}

    protected override void StrokePath(PenInfo penInfo, SoftMaskState shape)
	{
		// A clipped fill from DrawShape is already in the tree. Here it only receives the pen and
		// width, and currentPath is cleared so a later stroke is not attached to it again.
		if (isClipping && currentPath != null)
		{
			currentPath.SetPen(penInfo.GetNative() as BasicShape);
			if (currentPath.GetPen() != null)
			{
				currentPath.GetPen().SetWidth((float)base.AdjustValue((double)Context().GetLineWidth()));
			}
			currentPath = null;
			return;
		}
		penInfo.SetWidth((float)base.AdjustValue((double)Context().GetLineWidth()));
		// A zero width is raised to 1 so the stroke is still drawn.
		if (penInfo.GetWidth() == 0f)
		{
			penInfo.SetWidth(1f);
		}
		BasicShape pen = penInfo.GetNative() as BasicShape;
		LineCap lineCap = ToGdiLineCap(Context().GetLineCap());
		if (Context().GetDashPattern() != null)
		{
			int num = Context().GetDashPattern().Length;
			// Dashing is used only when there are at least two entries and the gap is larger than
			// 0.01; otherwise the line stays solid.
			if (num > 1 && Math.Abs(Context().GetDashPattern()[1]) > 0.01f)
			{
				pen.SetDashOffset(1f);
				float[] dashes = new float[num];
				Array.Copy(Context().GetDashPattern(), 0, dashes, 0, num);
				for (int i = 0; i < dashes.Length; i++)
				{
					// GDI+ measures dash lengths in multiples of the pen width. For example,
					// adjusted values 6 and 3 with width 2 become 3 and 1.5.
					dashes[i] = (float)base.AdjustValue((double)dashes[i]) / penInfo.GetWidth();
				}
				// Round and square caps reach past each end of a dash by half the width, one width
				// in total. The dash is lengthened and the gap shortened by 1 to keep the dashes
				// evenly spaced. The example above becomes 4 and 0.5.
				if (lineCap != LineCap.Flat)
				{
					dashes[0] = dashes[0] + 1f;
					if (dashes.Length > 1)
					{
						dashes[1] = dashes[1] - 1f;
					}
				}
				for (int i = 0; i < dashes.Length; i++)
				{
					// Entries below one width are raised to 1, so the example ends as 4 and 1.
					if (dashes[i] < 1f)
					{
						dashes[i] = 1f;
					}
				}
				pen.SetDashPattern(dashes);
				pen.SetDashCap(ToGdiDashCap(Context().GetLineCap()));
			}
		}
		pen.SetStartCap(lineCap);
		pen.SetLineJoin(ToGdiLineJoin(Context().GetLineJoin()));
		pen.SetMiterLimit(Context().GetMiterLimit());
		pen.SetEndCap(lineCap);
		AxisPolygon path = shape.GetNative() as AxisPolygon;
		path.SetPen(penInfo.GetNative() as BasicShape);
		float alpha = Context().GetStrokeAlpha();
		ApplyStrokeAlpha(ref alpha);
		if (alpha != 1f)
		{
			TextureBrush texture = path.GetPen().GetBrush() as TextureBrush;
			if (texture != null)
			{
				texture.SetOpacity(alpha);
			}
			else
			{
				PsSolidPaint paint = path.GetPen().GetBrush() as PsSolidPaint;
				if (paint != null)
				{
					ArgbColor color = paint.GetColor();
					// The alpha is scaled to a byte with truncation, so 0.5 becomes 127, and the
					// RGB channels are kept.
					paint.SetColor(ArgbColor.FromArgb((int)(alpha * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
				}
			}
		}
		CurrentState().AddChild((IRenderEntity)path);
	}

    public void BeginClip(SoftMaskState mask)
	{
		// Must be balanced by Restore(), which pops the saved layerStack.
		SaveLayers();
		Context().SetClip(mask);
	}

    public void Restore()
	{
		RestoreLayers();
	}

    public override void BeginLayer()
	{
		base.SaveState();
		savedLayers.Push(layerStack);
		// The copy keeps the entries of the current layerStack, so drawing inside the layer still
		// lands in the enclosing clipped state.
		layerStack = layerStack.Clone() as Stack;
	}

    private void SaveLayers()
	{
		savedLayers.Push(layerStack);
		layerStack = new Stack();
	}

    private void RestoreLayers()
	{
		// With nothing saved, layerStack is left as it is, so an extra End or Restore call has no
		// effect here.
		if (savedLayers.Count > 0)
		{
			layerStack = savedLayers.Pop() as Stack;
		}
	}

    public override void EndLayer()
	{
		base.RestoreState();
		if (Context() != null)
		{
			RestoreLayers();
		}
	}

    protected override void DrawShape(BrushInfo brush, SoftMaskState shape)
	{
		float alpha = Context().GetFillAlpha();
		ApplyFillAlpha(ref alpha);
		AxisPolygon path = shape.GetNative() as AxisPolygon;
		path.SetBrush(brush.GetNative() as BrushOptions);
		TextureBrush texture = path.GetBrush() as TextureBrush;
		// A texture brush always receives the alpha, even 1; a solid paint is changed only when
		// the alpha is below 1.
		if (texture != null)
		{
			texture.SetOpacity(alpha);
		}
		else
		{
			PsSolidPaint paint = path.GetBrush() as PsSolidPaint;
			if (paint != null && alpha != 1f)
			{
				ArgbColor color = paint.GetColor();
				paint.SetColor(ArgbColor.FromArgb((int)(alpha * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
			}
		}
		// Records the path so that the StrokePath call that follows configures this same entity
		// instead of adding a second one.
		if (isClipping)
		{
			currentPath = path;
		}
		CurrentState().AddChild((IRenderEntity)path);
	}

    private void ApplyFillAlpha(ref float alpha)
	{
		StateNode node = (StateNode)((IStateOwner)Context()).GetNode();
		// Walks from the context's node to the root and keeps the smallest alpha. For example, own
		// 0.8, parent 0.5 and grandparent 1 give 0.5.
		while (node.HasParent())
		{
			node = (StateNode)node.GetParent();
			alpha = Math.Min(alpha, ((ILayerState)node).GetFillAlpha());
		}
	}

    private void ApplyStrokeAlpha(ref float alpha)
	{
		StateNode node = (StateNode)((IStateOwner)Context()).GetNode();
		while (node.HasParent())
		{
			node = (StateNode)node.GetParent();
			alpha = Math.Min(alpha, ((ILayerState)node).GetStrokeAlpha());
		}
	}

    protected override void ResolveStyle(GlyphMetrics glyphs, out SoftMaskState mask)
	{
        TextElement text = glyphs as TextElement;
        text.GetNative();
        // The entity is passed on to AddText, which sets mask to null.
        AddText(glyphs, out mask);
	}

    public override void ShowPoint(float x, float y)
	{
		Trace(string.Format(PdfNamedAction.b("\u3858栱勶ᩥ譔祏", 19), x, y));
	}

    public override void DrawBox(BoxElement box)
	{
		// The rectangle is rebuilt at the origin with the box's size and style, and the wrapping
		// state's transform places it on the page.
		RectangleShape rectangle = new RectangleShape(new PointF(0f, 0f), new SizeF((float)box.GetWidth(), (float)box.GetHeight()), ((RectangleShape)box.GetNative()).GetStyle());
		GraphicsState state = new GraphicsState();
		state.SetTransform((AxisTransform)Context().GetTransform().GetNative());
		state.AddChild((IRenderEntity)rectangle);
		CurrentState().AddChild((IRenderEntity)state);
	}

    public override void DrawOpaque(OpaqueElement element)
	{
		// Opaque elements are left out when the renderer is marked not printable.
		if (!isPrintable)
		{
			return;
		}
		float alpha = Context().GetFillAlpha();
		ApplyFillAlpha(ref alpha);
		element.Render((IEntityContainer)CurrentState(), alpha, PageHeight());
	}

    protected override void FillPath(SoftMaskState clip, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
	{
		// With no clip, the fill produces no entity.
		if (clip != null)
		{
			GraphicsState state = new GraphicsState();
			CurrentState().AddChild((IRenderEntity)state);
            // Pushing the new state makes it current, so all further drawing is clipped by it
            // until layerStack is restored.
            layerStack.Push(state);
			clip = clip.Clone();
            clip.Transform(Context().GetTransform());
			// The matrix (1, 0, 0, -1, 0, h) maps y to h − y and leaves x as it is. With a page
			// height of 792, y = 100 becomes 692.
			clip.Transform(EntityFactory.CreateTransform(1f, 0f, 0f, -1f, 0f, (float)PageHeight(), LayerKind()));
			AxisPolygon path = clip.GetNative() as AxisPolygon;
			state.SetClip(path.GetClipRegion());
			switch (fillMode)
			{
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
                state.GetClip().SetFillMode(System.Drawing.Drawing2D.FillMode.Alternate);
                break;
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
                state.GetClip().SetFillMode(System.Drawing.Drawing2D.FillMode.Winding);
                break;
			default:
				// Fill modes other than Alternate and Winding throw.
				throw new ArgumentOutOfRangeException(PdfNamedAction.b("\u3858栱勶ᩥ譔盥", 3));
			}
		}
	}

    private void AddText(GlyphMetrics glyphs, out SoftMaskState mask)
	{
		mask = null;
		TextElement text = glyphs as TextElement;
		ElementFrame frame = text.GetNative() as ElementFrame;
		if (frame == null)
		{
			return;
		}
		// Builds selection regions from glyph geometry. Each glyph's bounds width is accumulated,
		// and the segment for a glyph is emitted when the next glyph arrives, adding its advance
		// plus word spacing if it is a space (code 32). A glyph whose bounds width is zero gets no
		// segment of its own.
		if (isSelectable)
		{
			TextRegion.Builder builder = new TextRegion.Builder();
			double width = 0.0;
			GlyphInfo last = null;
			foreach (GlyphInfo item in glyphs.GetGlyphs())
			{
				if (width != 0.0)
				{
					if (last.GetCharCode() != 32)
					{
						width += last.GetAdvance();
					}
					else
					{
						width += last.GetWordSpacing() + last.GetAdvance();
					}
					// The segment is placed at the previous glyph's bounds X with its Y negated.
					builder.AddSegment((TextRegion.Segment)null, (float)width, (float)last.GetBounds().X, -(float)last.GetBounds().Y);
					width = 0.0;
				}
				width += item.GetBounds().Width;
				last = item;
			}
			if (last != null)
			{
				if (last.GetCharCode() != 32)
				{
					width += last.GetAdvance();
				}
				else
				{
					// For a trailing space, only the word spacing is added, not its advance.
					width += last.GetWordSpacing();
				}
				builder.AddSegment((TextRegion.Segment)null, (float)width, (float)last.GetBounds().X, -(float)last.GetBounds().Y);
			}
			frame.SetBounds(builder.GetBounds());
		}
		CurrentState().AddChild((IRenderEntity)frame);
	}

    internal void AddLayer(GraphicsState state)
	{
		// The state receives the current transform before it is added; the caller's children are
		// kept.
		state.SetTransform((AxisTransform)Context().GetTransform().GetNative());
		CurrentState().AddChild((IRenderEntity)state);
	}

    internal void AddShape(RectangleShape shape)
	{
		GraphicsState state = new GraphicsState();
		state.SetTransform((AxisTransform)Context().GetTransform().GetNative());
		state.AddChild((IRenderEntity)shape);
		CurrentState().AddChild((IRenderEntity)state);
	}

    internal void AddImage(ElementFrame frame)
	{
		GraphicsState state = new GraphicsState();
		state.SetTransform((AxisTransform)Context().GetTransform().GetNative());
		// Unlike AddShape, images also carry the context's current clip path.
		state.SetClip((AxisPolygon)Context().GetClipPath().GetNative());
		state.AddChild((IRenderEntity)frame);
		CurrentState().AddChild((IRenderEntity)state);
	}

    internal void AddPath(BasicShape pen, AxisPolygon path)
	{
		// The path is added directly, without a wrapping state or transform.
		path.SetPen(pen);
		CurrentState().AddChild((IRenderEntity)path);
	}

    public override void Dispose()
	{
		Trace(PdfNamedAction.b("\u3858栱勶ᩥ譔需", 6));
	}

    void IDisposable.Dispose()
	{
		// The interface call is routed to the public override.
		Dispose();
	}

    private static void Trace(string message)
	{
	}
}
