/*
 * Turns rendering calls into a tree of vector layout elements instead of pixels. The constructor
 * adds a page item holding the base group to the settings' page list, and each fill, stroke, text,
 * image and clip call then appends an element to CurrentGroup. Nesting is kept on two stacks:
 * groupStack holds transparency groups and soft masks, and clipStack holds clip groups. clipScopes
 * saves the clip stack whenever a state is saved or a group begins, so restoring or ending brings
 * back the earlier clip nesting. In a fill-and-stroke, FillPath leaves its shape in pendingFill
 * and the next StrokePath gives that shape its pen instead of adding a second one.
 */
using LanvoDex.Actions;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal class PsContext : LayerRenderer, IDisposable
{
	private bool isActive;

	/// <summary>
	/// When false, DrawClip returns without rendering anything.
	/// </summary>
	private bool enableClip;

	/// <summary>
	/// When true, BuildText replaces each text element's path with one built glyph by glyph from
	/// the node's layout entries.
	/// </summary>
	private bool convertTextToPath;

	/// <summary>
	/// Saved clip stacks, one per open state save, group, soft mask or PushClip. Popping one
	/// restores the clip nesting of the enclosing scope.
	/// </summary>
	private Stack clipScopes;

	/// <summary>
	/// Open groups. The bottom entry is attached to the page in the constructor, and transparency
	/// groups and soft masks push on top of it.
	/// </summary>
	private Stack groupStack;

	/// <summary>
	/// Clip groups opened by SetClip in the current scope. While it is not empty, its top receives
	/// new elements.
	/// </summary>
	private Stack clipStack;

	private DefaultRenderSettings settings;

	/// <summary>
	/// Shape added by the last FillPath while inFill is set. It waits for the matching StrokePath
	/// to give it a pen and is cleared once used.
	/// </summary>
	private LineShape pendingFill;

	internal bool IsActive
	{
		get
		{
			return isActive;
		}
		set
		{
			isActive = value;
		}
	}

	public bool EnableClip
	{
		get
		{
			return enableClip;
		}
		set
		{
			enableClip = value;
		}
	}

	public bool ConvertTextToPath
	{
		get
		{
			return convertTextToPath;
		}
		set
		{
			convertTextToPath = value;
		}
	}

	public PsContext(IRenderSource source)
		: this(source, RendererFactory.CreateBackend(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
	{
		groupStack.Push(new LayoutElement2());
	}

	/// <summary>
	/// Order matters here. The base group must be on groupStack before the page is built, because
	/// page.Add3 takes CurrentGroup, and with clipStack empty that is the group just pushed. The
	/// cast throws InvalidCastException if the source is not a DefaultRenderSettings.
	/// </summary>
	public PsContext(IRenderSource source, IMatrix matrix)
		: base(LanvoDex.General.Render.ViewLayer.LayerType.PS, source, matrix)
	{
		clipScopes = new Stack();
		groupStack = new Stack();
		clipStack = new Stack();
		settings = (DefaultRenderSettings)source;
		groupStack.Push(new LayoutElement2());
		PageSizeItem page = new PageSizeItem((float)Width(), (float)Height());
		page.Add3(CurrentGroup);
		settings.GetPages().Add(page);
		Canvas().SetStrokePaint(new ColorValue4(0, 0, 0));
		Canvas().SetFillColor(new ColorValue4(0, 0, 0));
	}

	/// <summary>
	/// A fresh, empty clip scope keeps clips set inside the group from leaking out.
	/// </summary>
	public override void BeginTransparencyGroup(IColorResource resource)
	{
		groupStack.Push(new LayoutElement2());
		PushClipScope();
	}

	/// <summary>
	/// The clip scope is closed first, so after the pop CurrentGroup names the enclosing target,
	/// which then receives the finished group.
	/// </summary>
	public override void EndTransparencyGroup(IColorResource resource)
	{
		PopClipScope();
		LayoutElement2 group = groupStack.Pop() as LayoutElement2;
		CurrentGroup.Add3(group);
	}

	public override void BeginSoftMask(IColorResource resource)
	{
		groupStack.Push(new LayoutElement2());
		PushClipScope();
	}

	/// <summary>
	/// Unlike EndTransparencyGroup, the popped group is not attached anywhere. Only the resource
	/// reaches the canvas, as its soft mask.
	/// </summary>
	public override void EndSoftMask(IColorResource resource)
	{
		groupStack.Pop();
		Canvas().SetSoftMask(resource);
		PopClipScope();
	}

	/// <summary>
	/// Copies the current matrix into a GDI+ Matrix and multiplies it by the given one using
	/// Multiply's default prepend order. The six elements are then written back into the same
	/// matrix object.
	/// </summary>
	public override void ConcatMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		IMatrix current = Canvas().GetFont();
		Matrix matrix = new Matrix(current.ScaleX(), current.ScaleY(), current.ShearX(), current.ShearY(), current.OffsetX(), current.OffsetY());
		matrix.Multiply(new Matrix(m11, m12, m21, m22, dx, dy));
		float[] elements = matrix.Elements;
		Canvas().GetFont().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public override IRenderSource Source
	{
		get
		{
			int num = 7;
			Trace(PdfNamedAction.b("", num));
			return settings;
		}
	}

	public override bool IsVectorOutput
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Example: after BeginTransparencyGroup and one SetClip, elements go into that clip group,
	/// which itself sits inside the transparency group.
	/// </summary>
	public LayoutElement2 CurrentGroup
	{
		get
		{
			if (clipStack.Count > 0)
			{
				return clipStack.Peek() as LayoutElement2;
			}
			return groupStack.Peek() as LayoutElement2;
		}
	}

	public override void WriteTo(Stream stream, LayerBase layer)
	{
		int num = 17;
		Trace(PdfNamedAction.b("", num));
	}

	/// <summary>
	/// Unknown values fall back to Square.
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
	/// GDI+ dash caps have no square form, so SquareCap gives Flat, as does any unknown value.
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

	/// <summary>
	/// Unknown values fall back to Miter.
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

	protected override void StrokePath(ElementBase element, RenderPath path)
	{
		// During a fill-and-stroke, the stroke only puts its pen on the pending shape, sized from
		// the transformed flatness value, and returns. The result is one shape instead of two.
		if (inFill && pendingFill != null)
		{
			pendingFill.SetPen(element.GetPen() as Pen2);
			if (pendingFill.GetPen() != null)
			{
				pendingFill.GetPen().SetWidth((float)TransformLength(Canvas().GetFlatness()));
			}
			pendingFill = null;
			return;
		}
		// The element scale comes from the transformed flatness value, and a zero line width
		// resets it to 1.
		element.SetScale((float)TransformLength(Canvas().GetFlatness()));
		if (element.GetLineWidth() == 0f)
		{
			element.SetScale(1f);
		}
		Pen2 pen = element.GetPen() as Pen2;
		System.Drawing.Drawing2D.LineCap lineCap = ToGdiLineCap(Canvas().GetLineCap());
		if (Canvas().GetDashArray() != null)
		{
			int count = Canvas().GetDashArray().Length;
			// Dashes are applied only when there are at least two entries and the second is larger
			// than 0.01 in magnitude. Otherwise the line stays solid.
			if (count > 1 && Math.Abs(Canvas().GetDashArray()[1]) > 0.01f)
			{
				pen.SetDashOffset(1f);
				float[] dashes = new float[count];
				Array.Copy(Canvas().GetDashArray(), 0, dashes, 0, count);
				for (int i = 0; i < dashes.Length; i++)
				{
					// GDI+ dash lengths are multiples of pen width. Example: a 6-unit dash at
					// width 2, left unchanged by TransformLength, becomes 3.
					dashes[i] = (float)TransformLength(dashes[i]) / element.GetLineWidth();
				}
				// With round or square caps, the first dash grows by one width and the first gap
				// shrinks by one. For example, 3 and 3 become 4 and 2.
				if (lineCap != System.Drawing.Drawing2D.LineCap.Flat)
				{
					dashes[0] += 1f;
					if (dashes.Length > 1)
					{
						dashes[1] -= 1f;
					}
				}
				// Every entry is raised to at least one width, so 4 and 0.5 become 4 and 1.
				for (int j = 0; j < dashes.Length; j++)
				{
					if (dashes[j] < 1f)
					{
						dashes[j] = 1f;
					}
				}
				pen.SetDashPattern(dashes);
				pen.SetDashCap(ToGdiDashCap(Canvas().GetLineCap()));
			}
		}
		pen.SetStartCap(lineCap);
		pen.SetLineJoin(ToGdiLineJoin(Canvas().GetLineJoin()));
		pen.SetMiterLimit(Canvas().GetMiterLimit());
		pen.SetEndCap(lineCap);
		LineShape shape = path.GetShape() as LineShape;
		shape.SetPen(element.GetPen() as Pen2);
		// Stroke opacity is this state's value lowered by qualifying parents. Below 1 it goes to a
		// texture brush's opacity or into a solid colour's alpha, where 0.5 gives (int)127.5,
		// which is 127.
		float opacity = Canvas().GetOpacity();
		ApplyParentStrokeOpacity(ref opacity);
		if (opacity != 1f)
		{
			TextureBrush2 textureBrush = shape.GetPen().GetBrush() as TextureBrush2;
			if (textureBrush != null)
			{
				textureBrush.SetOpacity(opacity);
			}
			else
			{
				ChildInfo solidBrush = shape.GetPen().GetBrush() as ChildInfo;
				if (solidBrush != null)
				{
					ArgbColor color = solidBrush.GetColor();
					solidBrush.SetColor(ArgbColor.FromArgb((int)(opacity * 255f), color.GetR(), color.GetG(), color.GetB()));
				}
			}
		}
		CurrentGroup.Add3(shape);
	}

	/// <summary>
	/// Opens a clip scope and stores the path as the fill paint, whose shape AddText later uses as
	/// the group style.
	/// </summary>
	public void PushClip(RenderPath path)
	{
		PushClipScope();
		Canvas().SetFillPaint(path);
	}

	public void PopClip()
	{
		PopClipScope();
	}

	/// <summary>
	/// The current clip stack is kept in clipScopes and work continues on a copy, so clips pushed
	/// after the save vanish on restore. Stack.Clone is shallow, so the clip groups themselves are
	/// shared.
	/// </summary>
	public override void SaveGraphicsState()
	{
		base.PushGraphicsState();
		clipScopes.Push(clipStack);
		clipStack = clipStack.Clone() as Stack;
	}

	/// <summary>
	/// Unlike SaveGraphicsState, this starts with an empty clip stack, so elements go to the top of
	/// groupStack until a new clip is set.
	/// </summary>
	private void PushClipScope()
	{
		clipScopes.Push(clipStack);
		clipStack = new Stack();
	}

	private void PopClipScope()
	{
		// Without a saved scope, the current clip stack is kept.
		if (clipScopes.Count > 0)
		{
			clipStack = clipScopes.Pop() as Stack;
		}
	}

	public override void RestoreGraphicsState()
	{
		base.PopGraphicsState();
		// The clip scope is restored only while a canvas state remains after the pop.
		if (Canvas() != null)
		{
			PopClipScope();
		}
	}

	/// <summary>
	/// A texture brush always receives the effective fill opacity. A solid colour's alpha changes
	/// only when the opacity is not 1.
	/// </summary>
	protected override void FillPath(ILevelCursor cursor, RenderPath path)
	{
		float opacity = Canvas().GetFillOpacity();
		ApplyParentFillOpacity(ref opacity);
		LineShape shape = path.GetShape() as LineShape;
		shape.SetBrush(cursor.GetBrush() as BrushElement);
		TextureBrush2 textureBrush = shape.GetBrush() as TextureBrush2;
		if (textureBrush != null)
		{
			textureBrush.SetOpacity(opacity);
		}
		else
		{
			ChildInfo solidBrush = shape.GetBrush() as ChildInfo;
			if (solidBrush != null && opacity != 1f)
			{
				ArgbColor color = solidBrush.GetColor();
				solidBrush.SetColor(ArgbColor.FromArgb((int)(opacity * 255f), color.GetR(), color.GetG(), color.GetB()));
			}
		}
		// During a fill-and-stroke, the shape is both added now and left for StrokePath to give it
		// a pen.
		if (inFill)
		{
			pendingFill = shape;
		}
		CurrentGroup.Add3(shape);
	}

	/// <summary>
	/// While the current state reports dirty, this moves to its parent and keeps the smaller fill
	/// opacity. For example, a dirty inner state at 0.8 under a parent at 0.4 yields 0.4.
	/// </summary>
	private void ApplyParentFillOpacity(ref float opacity)
	{
		TextStateBase state = (TextStateBase)((GraphicsStateProxy)Canvas()).get_Next();
		while (state.GetIsDirty())
		{
			state = (TextStateBase)state.GetParent();
			opacity = Math.Min(opacity, ((IRenderState)state).GetFillOpacity());
		}
	}

	/// <summary>
	/// Same walk as ApplyParentFillOpacity, using stroke opacity.
	/// </summary>
	private void ApplyParentStrokeOpacity(ref float opacity)
	{
		TextStateBase state = (TextStateBase)((GraphicsStateProxy)Canvas()).get_Next();
		while (state.GetIsDirty())
		{
			state = (TextStateBase)state.GetParent();
			opacity = Math.Min(opacity, ((IRenderState)state).GetOpacity());
		}
	}

	protected override void RenderText(IDocumentNode node, out RenderPath path)
	{
		PageImageEntity entity = node as PageImageEntity;
		entity.Drawable();
		BuildText(node, out path);
	}

	public override void SetOrigin(float x, float y)
	{
		int num = 6;
		Trace(string.Format(PdfNamedAction.b("", num), x, y));
	}

	/// <summary>
	/// The image sits at the origin with its pixel size, inside a group that carries the current
	/// native matrix, so the matrix alone positions and scales it.
	/// </summary>
	public override void DrawImage(IBitmapLayer image)
	{
		LayoutElement2 group = new LayoutElement2();
		group.SetParentElement((TransformMatrix2)Canvas().GetFont().GetNativeMatrix());
		group.Add3(new PaperImage(new PointF(0f, 0f), new SizeF((float)image.GetWidth(), (float)image.GetHeight()), ((PaperImage)image.GetImage()).ImageData()));
		CurrentGroup.Add3(group);
	}

	public override void DrawClip(ClipElement clip)
	{
		if (!enableClip)
		{
			return;
		}
		float opacity = Canvas().GetFillOpacity();
		ApplyParentFillOpacity(ref opacity);
		// The clip receives the effective fill opacity and the page height.
		clip.Render(CurrentGroup, opacity, Height());
	}

	/// <summary>
	/// Opens a group in the current target and pushes it on clipStack, so later elements nest
	/// inside it until its scope is popped. The path is cloned, transformed by the current matrix
	/// and then flipped to Height minus y. With height 800, y 100 becomes 700.
	/// </summary>
	protected override void SetClip(RenderPath path, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
	{
		if (path == null)
		{
			return;
		}
		LayoutElement2 group = new LayoutElement2();
		CurrentGroup.Add3(group);
		clipStack.Push(group);
		path = path.Clone();
		path.Transform(Canvas().GetFont());
		path.Transform(RendererFactory.CreateBackend(1f, 0f, 0f, -1f, 0f, (float)Height(), Kind()));
		LineShape shape = path.GetShape() as LineShape;
		group.SetClipRegion(shape.GetGeometry());
		// Any fill mode other than Alternate or Winding throws, after the group has already been
		// added.
		switch (fillMode)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
			group.ClipRegion().SetFillMode(System.Drawing.Drawing2D.FillMode.Alternate);
			return;
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
			group.ClipRegion().SetFillMode(System.Drawing.Drawing2D.FillMode.Winding);
			return;
		}
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 19));
	}

	private void BuildText(IDocumentNode node, out RenderPath path)
	{
		// path is set to null and not assigned again here. Drawables that are not text elements
		// add nothing.
		path = null;
		PageImageEntity entity = node as PageImageEntity;
		TextElement2 text = entity.Drawable() as TextElement2;
		if (text == null)
		{
			return;
		}
		if (convertTextToPath)
		{
			GlyphPathBuilder builder = new GlyphPathBuilder();
			double position = 0.0;
			IPageLayoutInfo previous = null;
			IEnumerator enumerator = node.GetBounds().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					IPageLayoutInfo current = (IPageLayoutInfo)enumerator.Current;
					// Each glyph is emitted one step late, once its run is measured. The advance
					// is summed, then the previous glyph's scale is added, or offset plus scale
					// for a space (code 32), and the glyph is placed with its footer offsets, y
					// negated.
					if (position != 0.0)
					{
						if (previous.GetCharCode() != 32)
						{
							position += previous.get_Scale();
						}
						else
						{
							position += previous.get_Offset() + previous.get_Scale();
						}
						builder.AddGlyph(null, (float)position, (float)previous.get_Footer().OffsetX, -(float)previous.get_Footer().OffsetY);
						position = 0.0;
					}
					position += current.get_Footer().Advance;
					previous = current;
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			// The last glyph is emitted after the loop. Here a space adds only its offset, not
			// offset plus scale.
			if (previous != null)
			{
				if (previous.GetCharCode() != 32)
				{
					position += previous.get_Scale();
				}
				else
				{
					position += previous.get_Offset();
				}
				builder.AddGlyph(null, (float)position, (float)previous.get_Footer().OffsetX, -(float)previous.get_Footer().OffsetY);
				position = 0.0;
			}
			text.SetPath(builder.GetPath());
		}
		CurrentGroup.Add3(text);
	}

	/// <summary>
	/// The group takes the current native matrix as its parent element before being attached.
	/// </summary>
	internal void AddGroup(LayoutElement2 group)
	{
		group.SetParentElement((TransformMatrix2)Canvas().GetFont().GetNativeMatrix());
		CurrentGroup.Add3(group);
	}

	internal void AddImage(PaperImage image)
	{
		LayoutElement2 group = new LayoutElement2();
		group.SetParentElement((TransformMatrix2)Canvas().GetFont().GetNativeMatrix());
		group.Add3(image);
		CurrentGroup.Add3(group);
	}

	internal void AddText(TextElement2 text)
	{
		LayoutElement2 group = new LayoutElement2();
		group.SetParentElement((TransformMatrix2)Canvas().GetFont().GetNativeMatrix());
		// The group is styled with the shape of the current fill paint, which PushClip sets.
		group.SetElementStyle((LineShape)Canvas().GetFillPaint().GetShape());
		group.Add3(text);
		CurrentGroup.Add3(group);
	}

	/// <summary>
	/// Unlike StrokePath, no cap, join, dash or opacity is applied, and the pen is used as given.
	/// </summary>
	internal void AddShape(Pen2 pen, LineShape shape)
	{
		shape.SetPen(pen);
		CurrentGroup.Add3(shape);
	}

	public override void EndPage()
	{
		int num = 7;
		Trace(PdfNamedAction.b("", num));
	}

	private static void Trace(string message)
	{
	}
}
