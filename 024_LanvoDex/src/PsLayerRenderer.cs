/*
 * Turns view-layer drawing calls (fills, strokes, clips, text, images, groups) into a tree of
 * elements under one page, which the constructor adds to the PsDocument. New elements go to
 * CurrentGroup. That is the top clip group while clipping is active, and otherwise the top open
 * group. Group, soft-mask and saved-state scopes each stash the clip stack on savedClipStacks and
 * restore it when they end, so these scopes must close in the reverse order they opened. Fill and
 * stroke opacity is the lowest alpha found along the whole graphics-state stack.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.General.Render.ViewLayer;
using EntityFillMode = LanvoDex.General.Render.ViewLayer.Entities.FillMode;
using EntityLineCap = LanvoDex.General.Render.ViewLayer.Entities.LineCap;
using EntityLineJoin = LanvoDex.General.Render.ViewLayer.Entities.LineJoin;

internal class PsLayerRenderer : ViewLayerRenderer, IDisposable
{
	/// <summary>
	/// Clip stacks stashed by SaveGraphicsState, BeginGroup and BeginSoftMask, popped last-in
	/// first-out by EndClipScope.
	/// </summary>
	private Stack savedClipStacks;
	/// <summary>
	/// Open groups; the bottom entry pushed in the constructor is the group attached to the page.
	/// </summary>
	private Stack groupStack;
	/// <summary>
	/// Clip groups created by SetClip in the current scope; the top one receives new elements.
	/// </summary>
	private Stack clipStack;
	private PsDocument document;
	private bool combineFillAndStroke;
	private bool preciseTextLayout;
	private bool renderEmbeddedContent;
	/// <summary>
	/// A filled path remembered so the next stroke can attach its pen to it instead of adding
	/// another element.
	/// </summary>
	private PathElement pendingElement;

	public bool RenderEmbeddedContent
	{
		get
		{
			return renderEmbeddedContent;
		}
		set
		{
			renderEmbeddedContent = value;
		}
	}

	public bool PreciseTextLayout
	{
		get
		{
			return preciseTextLayout;
		}
		set
		{
			preciseTextLayout = value;
		}
	}

	public PsLayerRenderer(VectorDocument target) : this(target, LayerMatrixFactory.Create(LayerType.GDIPlus))
	{
		groupStack.Push(new GroupElement());
	}

	public PsLayerRenderer(VectorDocument target, LayerMatrix matrix) : base(LayerType.PS, target, matrix)
	{
		savedClipStacks = new Stack();
		groupStack = new Stack();
		clipStack = new Stack();
		document = (PsDocument)target;
		groupStack.Push(new GroupElement());
		// Attaching the root group to the page means everything later added to that group ends up
		// on the page.
		PageElement page = new PageElement((float)PageWidth, (float)PageHeight);
		page.AddChild(CurrentGroup);
		document.GetPages().Add(page);
		// Both colors start as black until the caller sets others.
		CurrentState.SetStrokeColor(new RgbColorValue(0, 0, 0));
		CurrentState.SetFillColor(new RgbColorValue(0, 0, 0));
	}

	public override void BeginGroup(TransparencyGroupInfo group)
	{
		groupStack.Push(new GroupElement());
		BeginClipScope();
	}

	public override void EndGroup(TransparencyGroupInfo group)
	{
		EndClipScope();
		GroupElement finished = groupStack.Pop() as GroupElement;
		CurrentGroup.AddChild(finished);
	}

	public override void BeginSoftMask(TransparencyGroupInfo group)
	{
		groupStack.Push(new GroupElement());
		BeginClipScope();
	}

	public override void EndSoftMask(TransparencyGroupInfo group)
	{
		groupStack.Pop();
		CurrentState.ApplySoftMask(group);
		EndClipScope();
	}

	public override void ConcatTransform(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		LayerMatrix current = CurrentState.GetTransform();
		// Copies the current transform into a GDI+ Matrix so its multiplication can be used.
		Matrix matrix = new Matrix(current.GetM11(), current.GetM12(), current.GetM21(), current.GetM22(), current.GetOffsetX(), current.GetOffsetY());
		// Multiply defaults to prepend order, so the given transform is applied before the
		// existing one.
		matrix.Multiply(new Matrix(m11, m12, m21, m22, dx, dy));
		float[] elements = matrix.Elements;
		CurrentState.GetTransform().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public override VectorDocument Document
	{
		get
		{
			return document;
		}
	}

	public override bool IsVectorLayer
	{
		get
		{
			return true;
		}
	}

	public GroupElement CurrentGroup
	{
		get
		{
			// While a clip is active, drawing nests inside the innermost clip group so the clip
			// applies to it.
			if (clipStack.Count > 0)
			{
				return clipStack.Peek() as GroupElement;
			}
			return groupStack.Peek() as GroupElement;
		}
	}

	public override void Save(Stream stream, SaveSettings settings)
	{
	}

	internal static LineCap ToLineCap(EntityLineCap lineCap)
	{
		switch (lineCap)
		{
		case EntityLineCap.ButtCap:
			return LineCap.Flat;
		case EntityLineCap.RoundCap:
			return LineCap.Round;
		case EntityLineCap.SquareCap:
			return LineCap.Square;
		default:
			// Unknown caps fall back to Square.
			return LineCap.Square;
		}
	}

	internal static DashCap ToDashCap(EntityLineCap lineCap)
	{
		switch (lineCap)
		{
		case EntityLineCap.ButtCap:
			return DashCap.Flat;
		case EntityLineCap.RoundCap:
			return DashCap.Round;
		case EntityLineCap.SquareCap:
			// GDI+ DashCap has no square style, so square caps use flat dash ends.
			return DashCap.Flat;
		default:
			return DashCap.Flat;
		}
	}

	internal static LineJoin ToLineJoin(EntityLineJoin lineJoin)
	{
		switch (lineJoin)
		{
		case EntityLineJoin.MitterJoin:
			return LineJoin.Miter;
		case EntityLineJoin.RoundJoin:
			return LineJoin.Round;
		case EntityLineJoin.BevelJoin:
			return LineJoin.Bevel;
		default:
			return LineJoin.Miter;
		}
	}

	protected override void StrokePath(StrokeStyle stroke, RenderPath path)
	{
		// With combining on, the stroke only adds a pen to the previously filled path, and the
		// pending slot is cleared so one fill pairs with at most one stroke.
		if (combineFillAndStroke && pendingElement != null)
		{
			pendingElement.SetStroke(stroke.GetPen() as PenElement);
			if (pendingElement.GetStroke() != null)
			{
				pendingElement.GetStroke().SetThickness((float)ToDeviceUnits((double)CurrentState.GetLineWidth()));
			}
			pendingElement = null;
			return;
		}
		stroke.SetWidth((float)ToDeviceUnits((double)CurrentState.GetLineWidth()));
		// A zero line width is drawn one device unit wide.
		if (stroke.GetWidth() == 0f)
		{
			stroke.SetWidth(1f);
		}
		PenElement pen = stroke.GetPen() as PenElement;
		LineCap lineCap = ToLineCap(CurrentState.GetLineCap());
		if (CurrentState.GetDashPattern() != null)
		{
			int count = CurrentState.GetDashPattern().Length;
			// Dashing is applied only when there is a gap entry larger than 0.01; otherwise the
			// line stays solid.
			if (count > 1 && Math.Abs(CurrentState.GetDashPattern()[1]) > 0.01f)
			{
				pen.SetDashOffset(1f);
				float[] dashes = new float[count];
				Array.Copy(CurrentState.GetDashPattern(), 0, dashes, 0, count);
				for (int i = 0; i < dashes.Length; i++)
				{
					// GDI+ dash lengths are multiples of the pen width, so device lengths are
					// divided by the width; for example width 2 with dashes 6,4 gives 3,2.
					dashes[i] = (float)ToDeviceUnits((double)dashes[i]) / stroke.GetWidth();
				}
				if (lineCap != LineCap.Flat)
				{
					// Non-flat caps lengthen the first dash and shorten the first gap by one pen
					// width, so 3,2 becomes 4,1.
					dashes[0] = dashes[0] + 1f;
					if (dashes.Length > 1)
					{
						dashes[1] = dashes[1] - 1f;
					}
				}
				for (int j = 0; j < dashes.Length; j++)
				{
					// Every entry is raised to at least one pen width, so a gap of 0.5 becomes 1.
					if (dashes[j] < 1f)
					{
						dashes[j] = 1f;
					}
				}
				pen.SetDashPattern(dashes);
				pen.SetDashCap(ToDashCap(CurrentState.GetLineCap()));
			}
		}
		pen.SetStartCap(lineCap);
		pen.SetLineJoin(ToLineJoin(CurrentState.GetLineJoin()));
		pen.SetMiterLimit(CurrentState.GetMiterLimit());
		pen.SetEndCap(lineCap);
		PathElement element = path.GetElement() as PathElement;
		element.SetStroke(stroke.GetPen() as PenElement);
		float alpha = CurrentState.GetStrokeAlpha();
		CombineStrokeAlpha(ref alpha);
		// A transparent brush takes the alpha as opacity. A solid brush gets it in its color,
		// truncated, so 0.5 gives 127.
		if (alpha != 1f)
		{
			TransparentBrush transparent = element.GetStroke().GetBrush() as TransparentBrush;
			if (transparent != null)
			{
				transparent.SetOpacity(alpha);
			}
			else
			{
				SolidBrushElement solid = element.GetStroke().GetBrush() as SolidBrushElement;
				if (solid != null)
				{
					ArgbColor color = solid.GetColor();
					solid.SetColor(ArgbColor.FromArgb((int)(alpha * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
				}
			}
		}
		CurrentGroup.AddChild(element);
	}

	public override void SaveGraphicsState()
	{
		PushState();
		// The saved stack is kept and a shallow copy is used, so clip groups pushed after the save
		// disappear on restore while earlier ones stay active.
		savedClipStacks.Push(clipStack);
		clipStack = clipStack.Clone() as Stack;
	}

	private void BeginClipScope()
	{
		savedClipStacks.Push(clipStack);
		// A group starts without clips, so its content goes into the group itself rather than into
		// an enclosing clip group.
		clipStack = new Stack();
	}

	private void EndClipScope()
	{
		// An unmatched end leaves the clip stack unchanged instead of failing on an empty stash.
		if (savedClipStacks.Count > 0)
		{
			clipStack = savedClipStacks.Pop() as Stack;
		}
	}

	public override void RestoreGraphicsState()
	{
		PopState();
		if (CurrentState != null)
		{
			EndClipScope();
		}
	}

	protected override void FillPath(FillStyle fill, RenderPath path)
	{
		// Unlike a solid brush, a transparent brush always gets its opacity set, even when the
		// alpha is 1.
		float alpha = CurrentState.GetFillAlpha();
		CombineFillAlpha(ref alpha);
		PathElement element = path.GetElement() as PathElement;
		element.SetFill(fill.GetBrush() as BrushElement);
		TransparentBrush transparent = element.GetFill() as TransparentBrush;
		if (transparent != null)
		{
			transparent.SetOpacity(alpha);
		}
		else
		{
			SolidBrushElement solid = element.GetFill() as SolidBrushElement;
			if (solid != null && alpha != 1f)
			{
				ArgbColor color = solid.GetColor();
				solid.SetColor(ArgbColor.FromArgb((int)(alpha * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
			}
		}
		if (combineFillAndStroke)
		{
			pendingElement = element;
		}
		CurrentGroup.AddChild(element);
	}

	private void CombineFillAlpha(ref float alpha)
	{
		// Starts from the current state's alpha and lowers it to the smallest value in earlier
		// states; for example 0.8 over 0.5 over 1 yields 0.5.
		StateStackEntry entry = (StateStackEntry)((StackedState)CurrentState).GetStackEntry();
		while (entry.HasPrevious())
		{
			entry = (StateStackEntry)entry.GetPrevious();
			alpha = Math.Min(alpha, ((GraphicsState)entry).GetFillAlpha());
		}
	}

	private void CombineStrokeAlpha(ref float alpha)
	{
		StateStackEntry entry = (StateStackEntry)((StackedState)CurrentState).GetStackEntry();
		while (entry.HasPrevious())
		{
			entry = (StateStackEntry)entry.GetPrevious();
			alpha = Math.Min(alpha, ((GraphicsState)entry).GetStrokeAlpha());
		}
	}

	protected override void DrawText(TextInfo text, out RenderPath path)
	{
		PsTextInfo psText = text as PsTextInfo;
		psText.GetTextElement();
		// Path stays null, as set by BuildGlyphs, so callers get no path back for text.
		BuildGlyphs(text, out path);
	}

	public override void SetCurrentPoint(float x, float y)
	{
	}

	public override void DrawImage(ImageData image)
	{
		// The image becomes a rectangle of its pixel size at the origin, filled with the image
		// element's fill.
		RectangleElement rectangle = new RectangleElement(new PointF(0f, 0f), new SizeF((float)image.GetWidth(), (float)image.GetHeight()), ((RectangleElement)image.GetElement()).GetFill());
		GroupElement group = new GroupElement();
		// The wrapping group carries the current transform, which places the rectangle on the
		// page.
		group.SetTransform((ElementTransform)CurrentState.GetTransform().ToElementTransform());
		group.AddChild(rectangle);
		CurrentGroup.AddChild(group);
	}

	public override void DrawEmbeddedContent(EmbeddedContent content)
	{
		// Embedded content is skipped entirely unless RenderEmbeddedContent was set to true.
		if (!renderEmbeddedContent)
		{
			return;
		}
		float alpha = CurrentState.GetFillAlpha();
		CombineFillAlpha(ref alpha);
		content.Draw(CurrentGroup, alpha, PageHeight);
	}

	protected override void SetClip(RenderPath path, EntityFillMode fillMode)
	{
		if (path == null)
		{
			return;
		}
		// The clip group is added and pushed before its geometry is set, so all later drawing in
		// this scope nests under it.
		GroupElement clipGroup = new GroupElement();
		CurrentGroup.AddChild(clipGroup);
		clipStack.Push(clipGroup);
		// Works on a clone so transforming does not change the caller's path.
		path = path.Clone();
		path.Transform(CurrentState.GetTransform());
		// Flips y against the page height: on a 792-high page, y 100 maps to 692.
		path.Transform(LayerMatrixFactory.Create(1f, 0f, 0f, -1f, 0f, (float)PageHeight, CurrentLayerType));
		PathElement element = path.GetElement() as PathElement;
		clipGroup.SetClip(element.GetGeometry());
		switch (fillMode)
		{
		case EntityFillMode.Alternate:
			clipGroup.GetClip().SetFillMode(FillMode.Alternate);
			return;
		case EntityFillMode.Winding:
			clipGroup.GetClip().SetFillMode(FillMode.Winding);
			return;
		default:
			// Any other fill mode throws, after the clip group has already been pushed.
			throw new ArgumentOutOfRangeException("fillMode");
		}
	}

	private void BuildGlyphs(TextInfo text, out RenderPath path)
	{
		path = null;
		PsTextInfo psText = text as PsTextInfo;
		GlyphsElement glyphs = psText.GetTextElement() as GlyphsElement;
		if (glyphs == null)
		{
			return;
		}
		// Without precise layout, the glyph element is added with its existing runs.
		if (preciseTextLayout)
		{
			GlyphRun.Builder builder = new GlyphRun.Builder();
			double advance = 0d;
			GlyphInfo previous = null;
			foreach (GlyphInfo glyph in text.GetTextLine().GetGlyphs())
			{
				// Each glyph's entry is written when the next glyph arrives. Its advance is its
				// width plus character spacing, and for a space (code 32) word spacing too. It
				// uses that glyph's bounds X and negated Y as the offset.
				if (advance > 0d)
				{
					if (previous.GetCharCode() != 32)
					{
						advance += previous.GetCharSpacing();
					}
					else
					{
						advance += previous.GetWordSpacing() + previous.GetCharSpacing();
					}
					builder.Add((GlyphRun.Entry)null, (float)advance, (float)previous.GetBounds().X, -(float)previous.GetBounds().Y);
					advance = 0d;
				}
				advance += glyph.GetBounds().Width;
				previous = glyph;
			}
			if (previous != null)
			{
				// For a final space, word spacing is added but character spacing is not. For
				// example, a width 3 with word spacing 2 gives an advance of 5.
				if (previous.GetCharCode() != 32)
				{
					advance += previous.GetCharSpacing();
				}
				else
				{
					advance += previous.GetWordSpacing();
				}
				builder.Add((GlyphRun.Entry)null, (float)advance, (float)previous.GetBounds().X, -(float)previous.GetBounds().Y);
				advance = 0d;
			}
			glyphs.SetGlyphRuns(builder.Build());
		}
		CurrentGroup.AddChild(glyphs);
	}

	public override void Dispose()
	{
	}

	void IDisposable.Dispose()
	{
		Dispose();
	}
}
