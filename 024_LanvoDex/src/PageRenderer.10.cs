/*
 * Builds an entity tree for a page instead of drawing pixels: the constructor registers a
 * PageEntity whose root is the bottom group, and stroke, fill, text, rectangle, path and image
 * calls append entities to CurrentState. Save and Open push a new group and start a fresh clip
 * scope. Restore attaches the popped group to the outer target, while Close drops it. SetFillMode
 * pushes clip groups onto clipGroups, whose top outranks groupStack as the drawing target, and
 * clipScopes saves the outer clipGroups stack for each scope. Fill and stroke alpha are lowered to
 * the smallest alpha among the parents of the state's top shape.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;

internal partial class PageRenderer : CanvasBase, IDisposable
{
	internal bool TextEnabled()
	{
		return this.textEnabled;
	}

	internal void SetTextEnabled(bool value)
	{
		this.textEnabled = value;
	}

	public bool FillEnabled()
	{
		return this.fillEnabled;
	}

	public void SetFillEnabled(bool value)
	{
		this.fillEnabled = value;
	}

	public bool StrokeEnabled()
	{
		return this.strokeEnabled;
	}

	public void SetStrokeEnabled(bool value)
	{
		this.strokeEnabled = value;
	}

	/// <summary>
	/// Chains to the two-argument constructor with a GDI+ layer transform, then pushes a second
	/// empty group, so drawing targets a group above the page root on groupStack.
	/// </summary>
	public PageRenderer(DocumentModel content) : this(content, TransformFactory.ForLayer(LayerType.GDIPlus))
	{
		this.groupStack.Push(new GroupEntity());
	}

	/// <summary>
	/// The stacks must exist before the first push and before CurrentState is read for the page
	/// root. The cast of content throws InvalidCastException when it is not an EntityDocument. Fill
	/// and stroke paint both start as opaque black.
	/// </summary>
	public PageRenderer(DocumentModel content, TransformMatrix transform) : base(LayerType.PS, content, transform)
	{
		this.clipScopes = new Stack();
		this.groupStack = new Stack();
		this.clipGroups = new Stack();
		this.document = (EntityDocument)content;
		this.groupStack.Push(new GroupEntity());
		PageEntity page = new PageEntity((float)this.PageWidth(), (float)this.PageHeight());
		page.SetRoot((RenderEntity)this.CurrentState());
		this.document.Pages().Add(page);
		this.GraphicsState().SetFillPaint((IPaint)new RgbColor(0, 0, 0));
		this.GraphicsState().SetStrokePaint((IPaint)new RgbColor(0, 0, 0));
	}

	/// <summary>
	/// The new group becomes the drawing target, and the fresh clip scope keeps the outer level's
	/// clip groups from receiving this level's drawing; pair it with RestoreState.
	/// </summary>
	public override void SaveState(RenderContext context)
	{
		this.groupStack.Push(new GroupEntity());
		this.BeginClipScope();
	}

	/// <summary>
	/// The clip scope is closed before the pop so that CurrentState then resolves against the outer
	/// scope, and the finished group is attached to the outer clip group if there is one, else to
	/// the next group down.
	/// </summary>
	public override void RestoreState(RenderContext context)
	{
		this.EndClipScope();
		GroupEntity group = this.groupStack.Pop() as GroupEntity;
		this.CurrentState().Add((RenderEntity)group);
	}

	public override void OpenState(RenderContext context)
	{
		this.groupStack.Push(new GroupEntity());
		this.BeginClipScope();
	}

	/// <summary>
	/// Unlike RestoreState, the popped group is discarded and never joins the tree; the graphics
	/// state is applied to the context before the clip scope closes.
	/// </summary>
	public override void CloseState(RenderContext context)
	{
		this.groupStack.Pop();
		this.GraphicsState().Apply(context);
		this.EndClipScope();
	}

	/// <summary>
	/// GDI+ Matrix.Multiply prepends by default, so the result is new × current and points pass
	/// through the supplied matrix first. Example: current translate (10,0), new scale 2: point
	/// (1,0) becomes (2,0), then (12,0). The product is written back into the state's own
	/// transform.
	/// </summary>
	public override void ApplyTransform(float m11, float m12, float m21, float m22, float offsetX, float offsetY)
	{
		TransformMatrix current = this.GraphicsState().Transform();
		System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(current.M11(), current.M12(), current.M21(), current.M22(), current.OffsetX(), current.OffsetY());
		matrix.Multiply(new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, offsetX, offsetY));
		float[] elements = matrix.Elements;
		this.GraphicsState().Transform().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public override DocumentModel GetContent()
	{
		Trace(PdfNamedAction.b("", 13));
		return this.document;
	}

	public override bool CanRender()
	{
		return true;
	}

	/// <summary>
	/// A pending clip group outranks the group stack. Stack.Peek throws InvalidOperationException
	/// when both stacks are empty, which happens only if pops outnumber pushes.
	/// </summary>
	public GroupEntity CurrentState()
	{
		if (this.clipGroups.Count > 0)
		{
			return this.clipGroups.Peek() as GroupEntity;
		}
		return this.groupStack.Peek() as GroupEntity;
	}

	public override void ProcessStream(Stream stream, RenderOptions options)
	{
		Trace(PdfNamedAction.b("", 15));
	}

	public override void Dispose()
	{
		Trace(PdfNamedAction.b("", 19));
	}

	void IDisposable.Dispose()
	{
		this.Dispose();
	}

	/// <summary>
	/// Values outside the three known caps fall back to Square.
	/// </summary>
	internal static System.Drawing.Drawing2D.LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
	{
		switch (lineCap)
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
	/// GDI+ DashCap has no square form, so square caps and unknown values both become Flat.
	/// </summary>
	internal static System.Drawing.Drawing2D.DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap)
	{
		switch (lineCap)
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

	/// <summary>
	/// Unknown joins fall back to Miter.
	/// </summary>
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

	protected override void ApplyStrokeStyle(StrokeContext stroke, DrawingItem item)
	{
		// When fill and stroke are combined and ApplyColorAlpha just recorded a fill, the stroke
		// pen is attached to that fill entity and no new entity is added. Caps, joins, dashes and
		// alpha are not applied on this path, and clearing the field sends the next stroke down
		// the normal path.
		if (this.combineFillStroke && this.lastFillEntity != null)
		{
			this.lastFillEntity.SetSource(stroke.Inner() as ImageResource);
			if (this.lastFillEntity.Source() != null)
			{
				this.lastFillEntity.Source().SetWidth((float)this.ScaleLength((double)this.GraphicsState().LineWidth()));
			}
			this.lastFillEntity = null;
			return;
		}
		// A scaled width of zero is replaced by 1 so the pen still draws.
		stroke.SetWidth((float)this.ScaleLength((double)this.GraphicsState().LineWidth()));
		if (stroke.Width() == 0f)
		{
			stroke.SetWidth(1f);
		}
		ImageResource pen = stroke.Inner() as ImageResource;
		System.Drawing.Drawing2D.LineCap lineCap = ToGdiLineCap(this.GraphicsState().LineCap());
		if (this.GraphicsState().DashPattern() != null)
		{
			int count = this.GraphicsState().DashPattern().Length;
			// Dashes are used only with at least two entries and a gap whose magnitude exceeds
			// 0.01; otherwise the line stays solid.
			if (count > 1 && Math.Abs(this.GraphicsState().DashPattern()[1]) > 0.01f)
			{
				pen.SetDashOffset(1f);
				float[] dashes = new float[count];
				Array.Copy(this.GraphicsState().DashPattern(), 0, dashes, 0, count);
				for (int i = 0; i < dashes.Length; i++)
				{
					// GDI+ dash lengths are multiples of pen width, so each scaled length is
					// divided by the width: dash 6 and gap 3 at width 3 become 2 and 1.
					dashes[i] = (float)this.ScaleLength((double)dashes[i]) / stroke.Width();
				}
				// With non-flat caps, one pen width moves from the first gap to the first dash,
				// and later entries are left alone: [2,1] becomes [3,0].
				if (lineCap != System.Drawing.Drawing2D.LineCap.Flat)
				{
					dashes[0] = dashes[0] + 1f;
					if (dashes.Length > 1)
					{
						dashes[1] = dashes[1] - 1f;
					}
				}
				// Each entry is raised to at least one pen width, so the [3,0] from the round-cap
				// example ends as [3,1].
				for (int i = 0; i < dashes.Length; i++)
				{
					if (dashes[i] < 1f)
					{
						dashes[i] = 1f;
					}
				}
				pen.SetDashPattern(dashes);
				pen.SetDashCap(ToGdiDashCap(this.GraphicsState().LineCap()));
			}
		}
		pen.SetStartCap(lineCap);
		pen.SetLineJoin(ToGdiLineJoin(this.GraphicsState().LineJoin()));
		pen.SetMiterLimit(this.GraphicsState().MiterLimit());
		pen.SetEndCap(lineCap);
		// If the item's inner object is not an ImageEntity, the cast yields null and SetSource
		// throws NullReferenceException.
		ImageEntity entity = item.Inner() as ImageEntity;
		entity.SetSource(stroke.Inner() as ImageResource);
		// Alpha is changed only when the clamped value is not exactly 1. A pen takes it directly,
		// while a brush color is rebuilt with alpha × 255 truncated, so 0.5 gives 127.
		float alpha = this.GraphicsState().StrokeAlpha();
		this.ClampStrokeAlpha(ref alpha);
		if (alpha != 1f)
		{
			PenStyle penStyle = entity.Source().Paint() as PenStyle;
			if (penStyle != null)
			{
				penStyle.SetAlpha(alpha);
			}
			else
			{
				BrushStyle brush = entity.Source().Paint() as BrushStyle;
				if (brush != null)
				{
					Color color = brush.FillColor();
					brush.SetFillColor(Color.FromArgb((int)(alpha * 255f), color.Red(), color.Green(), color.Blue()));
				}
			}
		}
		this.CurrentState().Add((RenderEntity)entity);
	}

	/// <summary>
	/// Opens a clip scope before applying the state to the item; PopState must close it afterwards.
	/// </summary>
	public void SetGraphicsState(DrawingItem item)
	{
		this.BeginClipScope();
		this.GraphicsState().Apply(item);
	}

	public void PopState()
	{
		this.EndClipScope();
	}

	/// <summary>
	/// Saves the current clip groups and continues with a shallow copy, so existing clip groups
	/// stay the target but new pushes leave the saved stack untouched.
	/// </summary>
	public override void PushClipState()
	{
		base.PushClip();
		this.clipScopes.Push(this.clipGroups);
		this.clipGroups = this.clipGroups.Clone() as Stack;
	}

	/// <summary>
	/// An empty stack makes CurrentState fall back to the groupStack top until SetFillMode pushes a
	/// clip group.
	/// </summary>
	private void BeginClipScope()
	{
		this.clipScopes.Push(this.clipGroups);
		this.clipGroups = new Stack();
	}

	/// <summary>
	/// With no saved scope this does nothing, so unbalanced calls leave clipGroups as it is.
	/// </summary>
	private void EndClipScope()
	{
		if (this.clipScopes.Count > 0)
		{
			this.clipGroups = this.clipScopes.Pop() as Stack;
		}
	}

	public override void ResetClipState()
	{
		base.ResetClip();
		if (this.GraphicsState() != null)
		{
			this.EndClipScope();
		}
	}

	/// <summary>
	/// A pen gets the clamped alpha even when it is 1, while a brush is rebuilt only when it is
	/// not. In combined mode the entity is remembered so the next ApplyStrokeStyle attaches its pen
	/// here, and the entity is added to the tree in both modes.
	/// </summary>
	protected override void ApplyColorAlpha(ImageSource source, DrawingItem item)
	{
		float alpha = this.GraphicsState().FillAlpha();
		this.ClampFillAlpha(ref alpha);
		ImageEntity entity = item.Inner() as ImageEntity;
		entity.SetSource(source.Inner() as ImageData);
		PenStyle penStyle = entity.Fill() as PenStyle;
		if (penStyle != null)
		{
			penStyle.SetAlpha(alpha);
		}
		else
		{
			BrushStyle brush = entity.Fill() as BrushStyle;
			if (brush != null && alpha != 1f)
			{
				Color color = brush.FillColor();
				brush.SetFillColor(Color.FromArgb((int)(alpha * 255f), color.Red(), color.Green(), color.Blue()));
			}
		}
		if (this.combineFillStroke)
		{
			this.lastFillEntity = entity;
		}
		this.CurrentState().Add((RenderEntity)entity);
	}

	/// <summary>
	/// Walks from the state's top shape up through its parents, keeping the smallest FillAlpha. The
	/// start shape's own alpha is never read because the loop moves to the parent first: 0.8 with
	/// parents 0.5 and 1.0 gives 0.5. The casts throw InvalidCastException on other shape types.
	/// </summary>
	private void ClampFillAlpha(ref float alpha)
	{
		BoundingShape shape = (BoundingShape)((LayerSource)this.GraphicsState()).Top();
		while (shape.HasParent())
		{
			shape = (BoundingShape)shape.Parent();
			alpha = Math.Min(alpha, ((OpacityShape)shape).FillAlpha());
		}
	}

	private void ClampStrokeAlpha(ref float alpha)
	{
		BoundingShape shape = (BoundingShape)((LayerSource)this.GraphicsState()).Top();
		while (shape.HasParent())
		{
			shape = (BoundingShape)shape.Parent();
			alpha = Math.Min(alpha, ((OpacityShape)shape).StrokeAlpha());
		}
	}

	/// <summary>
	/// Delegates all work to BuildTextPath.
	/// </summary>
	protected override void RenderPath(PathSource source, out DrawingItem item)
	{
		GlyphPath path = source as GlyphPath;
		path.Inner();
		this.BuildTextPath(source, out item);
	}

	public override void WriteCoordinates(float x, float y)
	{
		Trace(string.Format(PdfNamedAction.b("", 5), x, y));
	}

	/// <summary>
	/// The rectangle sits at the origin with the shape's size and paint; its position comes from
	/// the current transform, set as the wrapping group's style.
	/// </summary>
	public override void DrawRectangle(RectangleShape shape)
	{
		RectangleEntity rectangle = new RectangleEntity(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF((float)shape.Width(), (float)shape.Height()), ((RectangleEntity)shape.Inner()).Paint());
		GroupEntity group = new GroupEntity();
		group.SetStyle((RenderStyle)this.GraphicsState().Transform().Inner());
		group.Add((RenderEntity)rectangle);
		this.CurrentState().Add((RenderEntity)group);
	}

	/// <summary>
	/// Text is skipped entirely when fill is off. The current group is cast to TextRun2, and the
	/// clamped fill alpha and page height go to the text renderer.
	/// </summary>
	public override void DrawText(TextRenderer text)
	{
		if (!this.fillEnabled)
		{
			return;
		}
		float alpha = this.GraphicsState().FillAlpha();
		this.ClampFillAlpha(ref alpha);
		text.Render((TextRun2)this.CurrentState(), alpha, this.PageHeight());
	}

	/// <summary>
	/// A null item changes nothing. Otherwise the new clip group is added to the current target and
	/// pushed onto clipGroups, so later drawing lands inside it until the clip scope ends.
	/// </summary>
	protected override void SetFillMode(DrawingItem item, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
	{
		if (item == null)
		{
			return;
		}
		GroupEntity group = new GroupEntity();
		this.CurrentState().Add((RenderEntity)group);
		this.clipGroups.Push(group);
		item = item.Clone();
		item.Transform(this.GraphicsState().Transform());
		// A clone is transformed by the state transform and then a y flip, (x, y) to (x,
		// PageHeight − y): on a 792-high page, y 100 becomes 692.
		item.Transform(TransformFactory.Create(1f, 0f, 0f, -1f, 0f, (float)this.PageHeight(), this.Resolution()));
		ImageEntity entity = item.Inner() as ImageEntity;
		group.SetClip(entity.ClipPath());
		switch (fillMode)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
			group.Clip().SetFillMode(System.Drawing.Drawing2D.FillMode.Alternate);
			return;
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
			group.Clip().SetFillMode(System.Drawing.Drawing2D.FillMode.Winding);
			return;
		// For an unknown mode the exception comes after the clip group has been added and pushed.
		default:
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 11));
		}
	}

	/// <summary>
	/// The out item is always null. Segments are added to the tree whether or not stroke is on, and
	/// nothing is added when the path's inner object is not PathSegments.
	/// </summary>
	private void BuildTextPath(PathSource source, out DrawingItem item)
	{
		item = null;
		GlyphPath path = source as GlyphPath;
		PathSegments segments = path.Inner() as PathSegments;
		if (segments == null)
		{
			return;
		}
		if (this.strokeEnabled)
		{
			PathBuilder.PathCursor cursor = new PathBuilder.PathCursor();
			double advance = 0.0;
			GlyphRun previous = null;
			// Each glyph's origin offset is summed. Before the next glyph, the previous glyph's
			// advance is added, plus word spacing when its char code is 32, and the cursor moves
			// by the total at that glyph's origin with y negated. The move happens only when the
			// sum is nonzero.
			foreach (GlyphRun glyph in source.Glyphs())
			{
				if (advance != 0.0)
				{
					if (previous.CharCode() == 32)
					{
						advance += previous.WordSpacing() + previous.Advance();
					}
					else
					{
						advance += previous.Advance();
					}
					cursor.MoveBy((PathBuilder.PathCallback)null, (float)advance, (float)previous.Origin().X, -(float)previous.Origin().Y);
					advance = 0.0;
				}
				advance += glyph.Origin().Offset;
				previous = glyph;
			}
			// For the last glyph a space adds only word spacing, and any other glyph adds its
			// advance.
			if (previous != null)
			{
				if (previous.CharCode() == 32)
				{
					advance += previous.WordSpacing();
				}
				else
				{
					advance += previous.Advance();
				}
				cursor.MoveBy((PathBuilder.PathCallback)null, (float)advance, (float)previous.Origin().X, -(float)previous.Origin().Y);
			}
			segments.Append(cursor.Result());
		}
		this.CurrentState().Add((RenderEntity)segments);
	}

	/// <summary>
	/// The group takes the current transform as its style before joining the tree.
	/// </summary>
	internal void AddGroup(GroupEntity group)
	{
		group.SetStyle((RenderStyle)this.GraphicsState().Transform().Inner());
		this.CurrentState().Add((RenderEntity)group);
	}

	internal void AddRectangle(RectangleEntity rectangle)
	{
		GroupEntity group = new GroupEntity();
		group.SetStyle((RenderStyle)this.GraphicsState().Transform().Inner());
		group.Add((RenderEntity)rectangle);
		this.CurrentState().Add((RenderEntity)group);
	}

	/// <summary>
	/// Besides the transform style, the group is clipped by the graphics state's inner entity.
	/// </summary>
	internal void AddPath(PathSegments segments)
	{
		GroupEntity group = new GroupEntity();
		group.SetStyle((RenderStyle)this.GraphicsState().Transform().Inner());
		group.SetClip((ImageEntity)this.GraphicsState().Inner().Inner());
		group.Add((RenderEntity)segments);
		this.CurrentState().Add((RenderEntity)group);
	}

	/// <summary>
	/// Unlike the other helpers, the image entity is added directly, with no wrapping group or
	/// transform style.
	/// </summary>
	internal void AddImage(ImageResource resource, ImageEntity entity)
	{
		entity.SetSource(resource);
		this.CurrentState().Add((RenderEntity)entity);
	}

	private static void Trace(string message)
	{
	}
}
