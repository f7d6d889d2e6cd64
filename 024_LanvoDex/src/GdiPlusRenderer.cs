/*
 * Turns drawing calls into a tree of group elements rather than painting pixels, with the root
 * group registered as a new RenderContext on the page. Groups and masks open nested groups on
 * groupStack. FillPath opens clip groups on clipGroupStack, and clipScopeHistory saves and
 * restores that stack per scope. CurrentGroup picks the top clip group when one is open, else the
 * top group, and every shape, text and image call attaches its element there. Stroke settings are
 * converted to GDI+ caps, joins and dash patterns, and alphas are lowered to the smallest value
 * found along the state's parent chain.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;

internal class GdiPlusRenderer : RendererBase, System.IDisposable
{
	/// <summary>
	/// When true, PaintGlyphs records its element in pendingTextElement, and the next
	/// ApplyStrokeStyle puts the stroke on that text element instead of adding a separate stroke
	/// element.
	/// </summary>
	private bool mergeTextStroke;

	/// <summary>
	/// Saved clipGroupStack instances; BeginClipScope and PushStateStack push the current one, and
	/// EndClipScope puts it back.
	/// </summary>
	private Stack clipScopeHistory;

	/// <summary>
	/// Groups opened by the constructors, BeginGroup and BeginMask; the bottom entry is the context
	/// root.
	/// </summary>
	private Stack groupStack;

	private bool clipActive;

	private bool textVisible;

	/// <summary>
	/// Clip groups pushed by FillPath; while any is open, CurrentGroup returns the top one, so
	/// later elements nest inside the clipped group until the clip scope ends.
	/// </summary>
	private Stack clipGroupStack;

	private PageSurface pageSurface;

	private bool rendering;

	private ElementKey pendingTextElement;

	[SpecialName]
	internal bool GetRendering()
	{
		return rendering;
	}

	[SpecialName]
	internal void SetRendering(bool value)
	{
		rendering = value;
	}

	[SpecialName]
	public bool GetTextVisible()
	{
		return textVisible;
	}

	[SpecialName]
	public void SetTextVisible(bool value)
	{
		textVisible = value;
	}

	[SpecialName]
	public bool GetClipActive()
	{
		return clipActive;
	}

	[SpecialName]
	public void SetClipActive(bool value)
	{
		clipActive = value;
	}

	/// <summary>
	/// The chained constructor has already registered its group as the context root; this pushes
	/// another group above it, so drawing done before any EndGroup lands in this new group.
	/// </summary>
	public GdiPlusRenderer(RenderPage page)
		: this(page, RenderFactory.CreateTransform(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
	{
		groupStack.Push(new AxisLabelElement());
	}

	public GdiPlusRenderer(RenderPage page, TransformState transform)
		: base(LanvoDex.General.Render.ViewLayer.LayerType.PS, page, transform)
	{
		clipScopeHistory = new Stack();
		groupStack = new Stack();
		clipGroupStack = new Stack();
		pageSurface = (PageSurface)page;
		groupStack.Push(new AxisLabelElement());
		RenderContext context = new RenderContext((float)GetWidth(), (float)GetHeight());
		// clipGroupStack is still empty here, so the root is the group just pushed.
		context.SetRoot(CurrentGroup());
		pageSurface.GetContexts().Add(context);
		// Stroke and fill both start as opaque black.
		GetGraphicsState().SetStrokeBrush(new RgbColor((byte)0, (byte)0, (byte)0));
		GetGraphicsState().SetFillBrush(new RgbColor((byte)0, (byte)0, (byte)0));
	}

	public override void BeginGroup(ElementArgs args)
	{
		groupStack.Push(new AxisLabelElement());
		// The new scope starts with an empty clip stack, so CurrentGroup returns the new group
		// rather than an outer clip group.
		BeginClipScope();
	}

	public override void EndGroup(ElementArgs args)
	{
		// The clip scope is restored before the pop so the finished group attaches to the outer
		// clip group or parent; otherwise it could be added to one of its own clip groups.
		EndClipScope();
		AxisLabelElement item = groupStack.Pop() as AxisLabelElement;
		CurrentGroup().AddChild(item);
	}

	public override void BeginMask(ElementArgs args)
	{
		groupStack.Push(new AxisLabelElement());
		BeginClipScope();
	}

	public override void EndMask(ElementArgs args)
	{
		// The mask's group is discarded, not attached to the tree; the mask reaches the graphics
		// state through ApplyMask.
		groupStack.Pop();
		GetGraphicsState().ApplyMask(args);
		EndClipScope();
	}

	public override void MultiplyTransform(float m11, float m12, float m21, float m22, float offsetX, float offsetY)
	{
		TransformState transform = GetGraphicsState().GetTransform();
		Matrix matrix = new Matrix(transform.GetM11(), transform.GetM12(), transform.GetM21(), transform.GetM22(), transform.GetOffsetX(), transform.GetOffsetY());
		// Matrix.Multiply prepends by default, so the new matrix acts before the current one:
		// current translate dx=10 times scale 2 maps (1,0) to (12,0), giving elements m11=2,
		// m22=2, dx=10.
		matrix.Multiply(new Matrix(m11, m12, m21, m22, offsetX, offsetY));
		float[] elements = matrix.Elements;
		GetGraphicsState().GetTransform().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	[SpecialName]
	public override RenderPage GetPage()
	{
		int eventId = 16;
		Trace(PdfNamedAction.DecodeString("", eventId));
		return pageSurface;
	}

	[SpecialName]
	public override bool SupportsBlend()
	{
		return true;
	}

	[SpecialName]
	public AxisLabelElement CurrentGroup()
	{
		// Clip groups take priority over the open group.
		if (clipGroupStack.Count > 0)
		{
			return clipGroupStack.Peek() as AxisLabelElement;
		}
		return groupStack.Peek() as AxisLabelElement;
	}

	public override void WriteToStream(Stream stream, SaveOptions options)
	{
		int eventId = 16;
		Trace(PdfNamedAction.DecodeString("", eventId));
	}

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
			// Any other cap value is treated as square.
			return LineCap.Square;
		}
	}

	/// <summary>
	/// SquareCap, like unknown values, maps to a flat dash cap.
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

	internal static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin lineJoin)
	{
		switch (lineJoin)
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

	protected override void ApplyStrokeStyle(PenState pen, RenderState state)
	{
		// Merge path: the stroke goes onto the text element from the preceding PaintGlyphs, which
		// is consumed so only one stroke merges.
		if (mergeTextStroke && pendingTextElement != null)
		{
			pendingTextElement.SetStrokeStyle(pen.GetStyle() as FillStyle);
			if (pendingTextElement.GetStrokeStyle() != null)
			{
				pendingTextElement.GetStrokeStyle().SetWidth((float)ScaleLength((double)GetGraphicsState().GetLineWidth()));
			}
			pendingTextElement = null;
			return;
		}
		pen.SetWidth((float)ScaleLength((double)GetGraphicsState().GetLineWidth()));
		// A zero width becomes 1, which also keeps the dash division below from dividing by zero.
		if (pen.GetWidth() == 0f)
		{
			pen.SetWidth(1f);
		}
		FillStyle style = pen.GetStyle() as FillStyle;
		LineCap lineCap = ToGdiLineCap(GetGraphicsState().GetLineCap());
		float[] dashPattern = GetGraphicsState().GetDashPattern();
		// A dash is set only with at least two entries and a gap above 0.01; [3, 0] stays solid.
		if (dashPattern != null && dashPattern.Length > 1 && Math.Abs(dashPattern[1]) > 0.01f)
		{
			style.SetDashUnit(1f);
			int count = dashPattern.Length;
			float[] dashes = new float[count];
			Array.Copy(dashPattern, 0, dashes, 0, count);
			// GDI+ dash lengths are multiples of pen width, so each entry is scaled then divided
			// by the width: with unit scaling, 6 at width 2 becomes 3.
			for (int i = 0; i < dashes.Length; i++)
			{
				dashes[i] = (float)ScaleLength((double)dashes[i]) / pen.GetWidth();
			}
			// With round or square caps, one pen width moves from the first gap to the first dash:
			// [3, 3] becomes [4, 2].
			if (lineCap != LineCap.Flat)
			{
				dashes[0] = dashes[0] + 1f;
				if (dashes.Length > 1)
				{
					dashes[1] = dashes[1] - 1f;
				}
			}
			// Entries below one pen width are raised to 1, so a gap of 0.5 becomes 1.
			for (int i = 0; i < dashes.Length; i++)
			{
				if (dashes[i] < 1f)
				{
					dashes[i] = 1f;
				}
			}
			style.SetDashPattern(dashes);
			style.SetDashCap(ToGdiDashCap(GetGraphicsState().GetLineCap()));
		}
		style.SetStartCap(lineCap);
		style.SetLineJoin(ToGdiLineJoin(GetGraphicsState().GetLineJoin()));
		style.SetMiterLimit(GetGraphicsState().GetMiterLimit());
		style.SetEndCap(lineCap);
		ElementKey element = state.GetElement() as ElementKey;
		element.SetStrokeStyle(pen.GetStyle() as FillStyle);
		// Alpha is the minimum over this state and its parents; for a colour brush 0.5 becomes the
		// alpha byte (int)127.5 = 127.
		float alpha = GetGraphicsState().GetStrokeAlpha();
		ApplyParentStrokeAlpha(ref alpha);
		if (alpha != 1f)
		{
			ITextSegment segment = element.GetStrokeStyle().GetBrush() as ITextSegment;
			if (segment != null)
			{
				segment.SetOpacity(alpha);
			}
			else
			{
				ColoredObject colored = element.GetStrokeStyle().GetBrush() as ColoredObject;
				if (colored != null)
				{
					ArgbColor color = colored.GetColor();
					colored.SetColor(ArgbColor.FromArgb((int)(alpha * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
				}
			}
		}
		CurrentGroup().AddChild(element);
	}

	/// <summary>
	/// PopState only closes the clip scope opened here; the graphics state saved here is not
	/// restored by it.
	/// </summary>
	public void PushState(RenderState state)
	{
		BeginClipScope();
		GetGraphicsState().Save(state);
	}

	public void PopState()
	{
		EndClipScope();
	}

	/// <summary>
	/// Stack.Clone is shallow and keeps order, so clip groups already open stay current, while
	/// later pushes leave the saved stack untouched.
	/// </summary>
	public override void PushStateStack()
	{
		base.SaveState();
		clipScopeHistory.Push(clipGroupStack);
		clipGroupStack = clipGroupStack.Clone() as Stack;
	}

	private void BeginClipScope()
	{
		clipScopeHistory.Push(clipGroupStack);
		clipGroupStack = new Stack();
	}

	private void EndClipScope()
	{
		// With no saved scope, the current clip stack is kept, so an unmatched end does nothing.
		if (clipScopeHistory.Count > 0)
		{
			clipGroupStack = clipScopeHistory.Pop() as Stack;
		}
	}

	public override void ResetState()
	{
		// Closes one clip scope, matching the one saved by PushStateStack.
		base.RestoreState();
		if (GetGraphicsState() != null)
		{
			EndClipScope();
		}
	}

	protected override void PaintGlyphs(GlyphState glyphs, RenderState state)
	{
		// A segment brush always gets the opacity; a colour brush is rewritten only when alpha is
		// not 1.
		float alpha = GetGraphicsState().GetFillAlpha();
		ApplyParentFillAlpha(ref alpha);
		ElementKey element = state.GetElement() as ElementKey;
		element.SetResource(glyphs.GetResource() as PdfResource);
		ITextSegment segment = element.GetFillBrush() as ITextSegment;
		if (segment != null)
		{
			segment.SetOpacity(alpha);
		}
		else
		{
			ColoredObject colored = element.GetFillBrush() as ColoredObject;
			if (colored != null && alpha != 1f)
			{
				ArgbColor color = colored.GetColor();
				colored.SetColor(ArgbColor.FromArgb((int)(alpha * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
			}
		}
		if (mergeTextStroke)
		{
			pendingTextElement = element;
		}
		CurrentGroup().AddChild(element);
	}

	/// <summary>
	/// Takes the minimum, not the product: own 0.8 under a parent with 0.5 gives 0.5.
	/// </summary>
	private void ApplyParentFillAlpha(ref float alpha)
	{
		TransformSource source = (TransformSource)((IRenderTarget)GetGraphicsState()).GetSource();
		while (source.HasParent())
		{
			source = (TransformSource)source.GetParent();
			alpha = Math.Min(alpha, ((ScaleMeasure)source).GetFillAlpha());
		}
	}

	private void ApplyParentStrokeAlpha(ref float alpha)
	{
		TransformSource source = (TransformSource)((IRenderTarget)GetGraphicsState()).GetSource();
		while (source.HasParent())
		{
			source = (TransformSource)source.GetParent();
			alpha = Math.Min(alpha, ((ScaleMeasure)source).GetStrokeAlpha());
		}
	}

	protected override void ConvertToPath(IDrawable drawable, out RenderState state)
	{
		TextDrawable text = drawable as TextDrawable;
		text.GetTextBlock();
		this.BuildTextPath(drawable, out state);
	}

	public override void MoveTextTo(float x, float y)
	{
		int eventId = 12;
		Trace(string.Format(PdfNamedAction.DecodeString("", eventId), x, y));
	}

	public override void DrawImage(ImageDrawable image)
	{
		// The rectangle sits at the origin, sized to the image and styled like the image bounds,
		// wrapped in a group carrying the current clip region.
		RectangleShape rectangle = new RectangleShape(new PointF(0f, 0f), new SizeF((float)image.GetWidth(), (float)image.GetHeight()), ((RectangleShape)image.GetBounds()).GetStyle());
		AxisLabelElement group = new AxisLabelElement();
		group.SetClip((ClipRegion)GetGraphicsState().GetTransform().GetClipRegion());
		group.AddChild(rectangle);
		CurrentGroup().AddChild(group);
	}

	public override void DrawTextRun(TextRun run)
	{
		// Text runs are dropped entirely while textVisible is false.
		if (!textVisible)
		{
			return;
		}
		float alpha = GetGraphicsState().GetFillAlpha();
		this.ApplyParentFillAlpha(ref alpha);
		run.Render((PaintTarget)CurrentGroup(), alpha, GetHeight());
	}

	protected override void FillPath(RenderState state, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
	{
		if (state == null)
		{
			return;
		}
		// No paint is produced; the path becomes the clip shape of a new group that also receives
		// everything drawn until the clip scope ends.
		AxisLabelElement group = new AxisLabelElement();
		CurrentGroup().AddChild(group);
		clipGroupStack.Push(group);
		// Cloned so the caller's path is not transformed in place.
		state = state.Clone();
		state.ApplyTransform(GetGraphicsState().GetTransform());
		// The flip maps y to height - y: with height 792, y=100 becomes 692.
		state.ApplyTransform(RenderFactory.CreateMatrix(1f, 0f, 0f, -1f, 0f, (float)GetHeight(), GetLayerType()));
		ElementKey element = state.GetElement() as ElementKey;
		group.SetClipShape(element.GetShape());
		switch (fillMode)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
			group.GetClipShape().SetFillMode(System.Drawing.Drawing2D.FillMode.Alternate);
			return;
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
			group.GetClipShape().SetFillMode(System.Drawing.Drawing2D.FillMode.Winding);
			return;
		default:
			// An unknown mode throws after the group has already been attached and pushed.
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeString("", 16));
		}
	}

	private void BuildTextPath(IDrawable drawable, out RenderState state)
	{
		state = null;
		TextDrawable text = drawable as TextDrawable;
		TextBlock block = text.GetTextBlock() as TextBlock;
		if (block == null)
		{
			return;
		}
		// Glyph offsets are built only while clipActive; the block is added either way.
		if (clipActive)
		{
			TextBuilder builder = new TextBuilder();
			double offset = 0d;
			TextGlyph previous = null;
			// Each glyph's entry is emitted one step late, when the next glyph arrives: its
			// advance plus char spacing, plus word spacing for a space (code 32). Advances 5 for
			// 'a' and 2 for ' ', char spacing 1, word spacing 3: 'a' gets 6, and the final space
			// gets 2 + 3 = 5. A glyph with zero advance gets no entry of its own.
			foreach (TextGlyph glyph in drawable.GetGlyphs())
			{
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
					builder.AddGlyph((PointRef)null, (float)offset, (float)previous.GetMetrics().OffsetX, -(float)previous.GetMetrics().OffsetY);
					offset = 0d;
				}
				offset += glyph.GetMetrics().Advance;
				previous = glyph;
			}
			if (previous != null)
			{
				// For the last glyph, a space gets only word spacing and any other glyph only char
				// spacing.
				if (previous.GetCharCode() == 32)
				{
					offset += previous.GetWordSpacing();
				}
				else
				{
					offset += previous.GetCharSpacing();
				}
				builder.AddGlyph((PointRef)null, (float)offset, (float)previous.GetMetrics().OffsetX, -(float)previous.GetMetrics().OffsetY);
			}
			block.SetGlyphPath(builder.Build());
		}
		CurrentGroup().AddChild(block);
	}

	internal void AddGroup(AxisLabelElement group)
	{
		// Gives an existing group the current clip region before attaching it.
		group.SetClip((ClipRegion)GetGraphicsState().GetTransform().GetClipRegion());
		CurrentGroup().AddChild(group);
	}

	internal void AddRectangle(RectangleShape rectangle)
	{
		AxisLabelElement group = new AxisLabelElement();
		group.SetClip((ClipRegion)GetGraphicsState().GetTransform().GetClipRegion());
		group.AddChild(rectangle);
		CurrentGroup().AddChild(group);
	}

	internal void AddTextBlock(TextBlock block)
	{
		AxisLabelElement group = new AxisLabelElement();
		group.SetClip((ClipRegion)GetGraphicsState().GetTransform().GetClipRegion());
		// The wrapping group also takes its style from the element of the current state.
		group.SetStyle((ElementKey)GetGraphicsState().GetCurrentState().GetElement());
		group.AddChild(block);
		CurrentGroup().AddChild(group);
	}

	internal void AddPathElement(FillStyle style, ElementKey element)
	{
		// The style is set on the given element, which is attached as is without a wrapping group.
		element.SetStrokeStyle(style);
		CurrentGroup().AddChild(element);
	}

	public override void Dispose()
	{
		int eventId = 5;
		Trace(PdfNamedAction.DecodeString("", eventId));
	}

	/// <summary>
	/// Forwards to the overridden Dispose through the base class.
	/// </summary>
	void IDisposable.Dispose()
	{
		((RendererBase)this).Dispose();
	}

	private static void Trace(string message)
	{
	}
}
