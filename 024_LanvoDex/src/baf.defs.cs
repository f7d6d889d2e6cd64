/*
 * Builds a retained tree of shape groups from drawing calls. Each stroke, fill, clip, image or
 * glyph run becomes a node appended to the group that CurrentState returns. Two stacks decide that
 * group: stateStack holds page and erase-section groups, and clipStack holds clip groups pushed by
 * SetClip. savedStacks keeps whole clip stacks so that SaveState/RestoreState, PushLayer/Flush and
 * page boundaries can bring them back. Stroke and fill alpha are the minimum over the
 * graphics-state chain, and pen widths and dashes are converted to device units before they reach
 * the pen.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.ViewLayer;
using ViewEntities = LanvoDex.General.Render.ViewLayer.Entities;

internal partial class ViewGraphics : RenderLayerBase, IDisposable
{
	internal bool get_Hidden()
	{
		return Hidden;
	}

	internal void set_Hidden(bool value)
	{
		Hidden = value;
	}

	public bool get_Filled()
	{
		return Filled;
	}

	public void set_Filled(bool value)
	{
		Filled = value;
	}

	public bool get_Stroked()
	{
		return Stroked;
	}

	public void set_Stroked(bool value)
	{
		Stroked = value;
	}

	/// <summary>
	/// Delegates to the matrix constructor with an identity matrix, then pushes another empty group
	/// above the one set as page root, so later shapes go into this newer group until it is popped.
	/// </summary>
	public ViewGraphics(ViewCanvas canvas)
		: this(canvas, MatrixFactory.CreateIdentity(LayerType.GDIPlus))
	{
		stateStack.Push(new ChartShapeGroup());
	}

	public ViewGraphics(ViewCanvas canvas, ViewMatrix matrix)
		: base(LayerType.PS, canvas, matrix)
	{
		savedStacks = new Stack();
		stateStack = new Stack();
		clipStack = new Stack();

		// The cast requires the canvas to be a PageSurface, otherwise InvalidCastException is
		// thrown.
		pageSurface = (PageSurface)canvas;
		stateStack.Push(new ChartShapeGroup());

		// clipStack is still empty here, so CurrentState resolves to the group just pushed onto
		// stateStack, and that group becomes the page root.
		RenderContext page = new RenderContext((float)GetWidth(), (float)GetHeight());
		page.SetRoot(CurrentState);
		pageSurface.Pages().Add(page);

		GetGraphicsState().SetStrokeColor(new RgbColor(0, 0, 0));
		GetGraphicsState().SetFillColor(new RgbColor(0, 0, 0));
	}

	#region user public methods

	/// <summary>
	/// Pushes a fresh group and parks the current clip stack, so clips set inside the page are
	/// dropped when EndPage runs.
	/// </summary>
	public override void BeginPage(PageBase page)
	{
		stateStack.Push(new ChartShapeGroup());
		PushStateLayers();
	}

	/// <summary>
	/// The clip stack is restored before the pop, so the finished page group is attached to
	/// whichever group encloses it, including an outer clip group.
	/// </summary>
	public override void EndPage(PageBase page)
	{
		PopStateLayers();
		ChartShapeGroup group = stateStack.Pop() as ChartShapeGroup;
		CurrentState.Add(group);
	}

	public override void StartEraseSection(PageBase page)
	{
		stateStack.Push(new ChartShapeGroup());
		PushStateLayers();
	}

	/// <summary>
	/// Unlike EndPage, the section group is discarded without being attached, so whatever was drawn
	/// into it is dropped.
	/// </summary>
	public override void EndEraseSection(PageBase page)
	{
		stateStack.Pop();
		GetGraphicsState().Restore(page);
		PopStateLayers();
	}

	public override void AddTransForm(float a, float b, float c, float d, float e, float f)
	{
		ViewMatrix state = GetGraphicsState().Transform();
		// GDI+ Matrix.Multiply prepends by default, so the new matrix is applied to points before
		// the current transform; for example scale 2 then translate 10 maps x=1 to 12. Elements
		// come back as M11, M12, M21, M22, dx, dy.
		System.Drawing.Drawing2D.Matrix source = new System.Drawing.Drawing2D.Matrix(state.M11(), state.M12(), state.M21(), state.M22(), state.OffsetX(), state.OffsetY());
		source.Multiply(new System.Drawing.Drawing2D.Matrix(a, b, c, d, e, f));

		float[] elements = source.Elements;
		GetGraphicsState().Transform().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public override ViewCanvas GetSurface()
	{
		Trace("undefined function");
		return pageSurface;
	}

	public override bool IsRendering
	{
		get { return true; }
	}

	/// <summary>
	/// The top clip group takes precedence over the state stack.
	/// </summary>
	public ChartShapeGroup CurrentState
	{
		get
		{
			if (clipStack.Count > 0)
			{
				return clipStack.Peek() as ChartShapeGroup;
			}

			return stateStack.Peek() as ChartShapeGroup;
		}
	}

	public override void Draw(System.IO.Stream stream, ExportOptions options)
	{
		Trace("undefined function");
	}

	#endregion

	#region private methods

	internal static LineCap ToLineCap(ViewEntities.LineCap lineCap)
	{
		switch (lineCap)
		{
			case ViewEntities.LineCap.ButtCap:
				return LineCap.Flat;
			case ViewEntities.LineCap.RoundCap:
				return LineCap.Round;
			case ViewEntities.LineCap.SquareCap:
				return LineCap.Square;
		}
		return LineCap.Square;
	}

	/// <summary>
	/// GDI+ DashCap has no square value, so SquareCap maps to Flat.
	/// </summary>
	internal static DashCap ToDashCap(ViewEntities.LineCap lineCap)
	{
		switch (lineCap)
		{
			case ViewEntities.LineCap.ButtCap:
				return DashCap.Flat;
			case ViewEntities.LineCap.RoundCap:
				return DashCap.Round;
			case ViewEntities.LineCap.SquareCap:
				return DashCap.Flat;
		}
		return DashCap.Flat;
	}

	internal static LineJoin ToLineJoin(ViewEntities.LineJoin lineJoin)
	{
		switch (lineJoin)
		{
			case ViewEntities.LineJoin.MitterJoin:
				return LineJoin.Miter;
			case ViewEntities.LineJoin.RoundJoin:
				return LineJoin.Round;
			case ViewEntities.LineJoin.BevelJoin:
				return LineJoin.Bevel;
		}
		return LineJoin.Miter;
	}

	/// <summary>
	/// The current clip stack object itself is saved and an empty one takes its place, so clip
	/// groups pushed afterwards vanish on pop.
	/// </summary>
	private void PushStateLayers()
	{
		savedStacks.Push(clipStack);
		clipStack = new Stack();
	}

	/// <summary>
	/// With nothing saved this does nothing, so an unmatched pop leaves the clip stack as it is.
	/// </summary>
	private void PopStateLayers()
	{
		if (savedStacks.Count > 0)
		{
			clipStack = savedStacks.Pop() as Stack;
		}
	}

	/// <summary>
	/// Walks from the top node up to the root, lowering alpha to each ancestor's fill alpha; for
	/// example 0.8 with ancestors 0.5 and 1 gives 0.5.
	/// </summary>
	private void set_fill_alpha(ref float alpha)
	{
		StateNode node = (StateNode)((GraphicsStateImpl)GetGraphicsState()).Top();
		while (node.HasParent())
		{
			node = (StateNode)node.Parent();
			alpha = Math.Min(alpha, ((PaintState)node).FillAlpha());
		}
	}

	private void set_stroke_alpha(ref float alpha)
	{
		StateNode node = (StateNode)((GraphicsStateImpl)GetGraphicsState()).Top();
		while (node.HasParent())
		{
			node = (StateNode)node.Parent();
			alpha = Math.Min(alpha, ((PaintState)node).StrokeAlpha());
		}
	}

	#endregion

	#region Override Methods

	protected override void SetPathLine(ViewPen pen, ViewPath path)
	{
		// A fill recorded while a clip is pending takes this pen instead of a new shape being
		// added. clipPath is cleared afterwards, so only the first stroke after such a fill is
		// merged.
		if (hasPendingClip && clipPath != null)
		{
			clipPath.SetPen(pen.ToRenderPen() as RenderPen);
			if (clipPath.Pen() != null)
			{
				clipPath.Pen().SetThickness((float)ToDeviceLength(GetGraphicsState().LineWidth()));
			}
			clipPath = null;
			return;
		}

		pen.SetWidth((float)ToDeviceLength(GetGraphicsState().LineWidth()));
		// A zero device width becomes one device unit.
		if (pen.Width() == 0f)
		{
			pen.SetWidth(1f);
		}

		RenderPen renderPen = pen.ToRenderPen() as RenderPen;
		LineCap lineCap = ToLineCap(GetGraphicsState().LineCap());

		if (GetGraphicsState().DashPattern() != null)
		{
			int count = GetGraphicsState().DashPattern().Length;
			// Dashes apply only with two or more entries and a gap above 0.01. GDI+ measures dash
			// entries in pen widths, hence the division: dash 6 and gap 3 device units with width
			// 2 give 3 and 1.5.
			if (count > 1 && Math.Abs(GetGraphicsState().DashPattern()[1]) > 0.01f)
			{
				renderPen.SetDashScale(1f);
				float[] dashes = new float[count];
				Array.Copy(GetGraphicsState().DashPattern(), 0, dashes, 0, count);

				for (int i = 0; i < dashes.Length; i++)
				{
					dashes[i] = (float)ToDeviceLength(dashes[i]) / pen.Width();
				}

				// With round or square caps the dash gains one pen width and the gap loses one; 3
				// and 1.5 become 4 and 0.5, and the clamp below raises 0.5 to 1.
				if (lineCap != LineCap.Flat)
				{
					dashes[0] = dashes[0] + 1f;
					if (dashes.Length > 1)
					{
						dashes[1] = dashes[1] - 1f;
					}
				}

				// The clamp keeps every entry at 1 or more, so none is zero or negative.
				for (int i = 0; i < dashes.Length; i++)
				{
					if (dashes[i] < 1f)
					{
						dashes[i] = 1f;
					}
				}

				renderPen.SetDashPattern(dashes);
				renderPen.SetDashCap(ToDashCap(GetGraphicsState().LineCap()));
			}
		}

		renderPen.SetStartCap(lineCap);
		renderPen.SetLineJoin(ToLineJoin(GetGraphicsState().LineJoin()));
		renderPen.SetMiterLimit(GetGraphicsState().MiterLimit());
		renderPen.SetEndCap(lineCap);

		RenderPathShape shape = path.Shape() as RenderPathShape;
		shape.SetPen(pen.ToRenderPen() as RenderPen);

		float alpha = GetGraphicsState().StrokeAlpha();
		set_stroke_alpha(ref alpha);

		// An opacity mask takes alpha directly. A solid brush instead gets a rewritten alpha byte,
		// so 0.5 becomes 127.
		if (alpha != 1f)
		{
			RenderOpacityMask opacityBrush = shape.Pen().Brush() as RenderOpacityMask;
			if (opacityBrush != null)
			{
				opacityBrush.SetOpacity(alpha);
			}
			else
			{
				RenderSolidColorBrush solidBrush = shape.Pen().Brush() as RenderSolidColorBrush;
				if (solidBrush != null)
				{
					Color color = solidBrush.Color();
					solidBrush.SetColor(Color.FromArgb((int)(alpha * 255f), color.R(), color.G(), color.B()));
				}
			}
		}

		CurrentState.Add(shape);
	}

	/// <summary>
	/// Must be paired with Flush, which restores the clip stack saved here.
	/// </summary>
	public void PushLayer(ViewPath path)
	{
		PushStateLayers();
		GetGraphicsState().SetClip(path);
	}

	public void Flush()
	{
		PopStateLayers();
	}

	public override void SaveState()
	{
		base.SaveState();
		savedStacks.Push(clipStack);
		// Stack.Clone is shallow, so clips pushed before the save stay shared, and clips pushed
		// after it are discarded by RestoreState.
		clipStack = clipStack.Clone() as Stack;
	}

	public override void RestoreState()
	{
		base.RestoreState();
		if (GetGraphicsState() != null)
		{
			PopStateLayers();
		}
	}

	protected override void SetPathFill(ViewBrush brush, ViewPath path)
	{
		float alpha = GetGraphicsState().FillAlpha();
		set_fill_alpha(ref alpha);

		RenderPathShape shape = path.Shape() as RenderPathShape;
		shape.SetBrush(brush.ToRenderBrush() as RenderBrush);

		RenderOpacityMask opacityBrush = shape.Brush() as RenderOpacityMask;
		// An opacity mask always receives alpha, even 1. A solid brush is changed only when alpha
		// differs from 1.
		if (opacityBrush != null)
		{
			opacityBrush.SetOpacity(alpha);
		}
		else
		{
			RenderSolidColorBrush solidBrush = shape.Brush() as RenderSolidColorBrush;
			if (solidBrush != null && alpha != 1f)
			{
				Color color = solidBrush.Color();
				solidBrush.SetColor(Color.FromArgb((int)(alpha * 255f), color.R(), color.G(), color.B()));
			}
		}

		// The shape is remembered so that the next SetPathLine puts its pen on this fill.
		if (hasPendingClip)
		{
			clipPath = shape;
		}

		CurrentState.Add(shape);
	}

	protected override void DrawText(TextRun text, out ViewPath path)
	{
		ShapedTextRun run = text as ShapedTextRun;
		run.GlyphRun();
		pushGS(text, out path);
	}

	public override void Stroke(float x, float y)
	{
		Trace(String.Format("undefined function", x, y));
	}

	/// <summary>
	/// The background image sits at the origin at the content's size, wrapped in a group that
	/// carries the current transform.
	/// </summary>
	public override void CompositBackground(CachedRender content)
	{
		ImageLayer image = new ImageLayer(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF((float)content.Width(), (float)content.Height()), ((ImageLayer)content.Content()).Image());
		ChartShapeGroup group = new ChartShapeGroup();
		group.SetTransform((Matrix2)GetGraphicsState().Transform().NativeMatrix());
		group.Add(image);
		CurrentState.Add(group);
	}

	public override void DrawShading(ShadingPattern shading)
	{
		// Returns without drawing when fill is off. Otherwise the shading renders into
		// CurrentState with the combined fill alpha and the page height.
		if (!Filled)
		{
			return;
		}

		float alpha = GetGraphicsState().FillAlpha();
		set_fill_alpha(ref alpha);
		shading.Render((ShapeContainer)CurrentState, alpha, GetHeight());
	}

	protected override void SetClip(ViewPath path, ViewEntities.FillMode mode)
	{
		// A null path is ignored before any group is pushed.
		if (path == null)
		{
			return;
		}

		// The clip group is attached to the current group and then pushed, so later shapes nest
		// inside it until the clip stack is popped.
		ChartShapeGroup group = new ChartShapeGroup();
		CurrentState.Add(group);
		clipStack.Push(group);

		// The path is cloned so the caller's path is untouched. It is mapped by the current
		// transform and then flipped with y' = height − y, so y=100 on an 800-high page becomes
		// 700.
		path = path.Clone();
		path.Transform(GetGraphicsState().Transform());
		path.Transform(MatrixFactory.Create(1f, 0f, 0f, -1f, 0f, (float)GetHeight(), GetLayerType()));

		RenderPathShape shape = path.Shape() as RenderPathShape;
		group.SetClip(shape.Geometry());

		switch (mode)
		{
			case ViewEntities.FillMode.Alternate:
				group.ClipGeometry().SetFillMode(FillMode.Alternate);
				return;
			case ViewEntities.FillMode.Winding:
				group.ClipGeometry().SetFillMode(FillMode.Winding);
				return;
		}

		// Any other fill mode throws, and the clip group stays pushed.
		throw new ArgumentOutOfRangeException("undefined");
	}

	private void pushGS(TextRun text, out ViewPath path)
	{
		path = null;
		ShapedTextRun run = text as ShapedTextRun;
		GlyphRunShape glyphRun = run.GlyphRun() as GlyphRunShape;

		if (glyphRun == null)
		{
			return;
		}

		// Builds per-glyph advances only when stroking. Each glyph's entry is written once the
		// next glyph is seen, adding char spacing, or word plus char spacing after code 32. For
		// the last glyph a space adds only word spacing. Advances 5 and 3 with char spacing 1 give
		// entries 6 and 4.
		if (Stroked)
		{
			GlyphLayout.Builder layout = new GlyphLayout.Builder();
			double offset = 0d;
			ShapedGlyph previous = null;

			foreach (ShapedGlyph glyph in text.Glyphs())
			{
				// A glyph whose advance is zero leaves offset at 0, so it gets no entry and its
				// spacing is not added.
				if (offset != 0d)
				{
					if (previous.CharCode() != 32)
					{
						offset += previous.CharSpacing();
					}
					else
					{
						offset += previous.WordSpacing() + previous.CharSpacing();
					}

					layout.Add((GlyphLayout.Entry)null, (float)offset, (float)previous.Metrics().OffsetX, -(float)previous.Metrics().OffsetY);
					offset = 0d;
				}

				offset += glyph.Metrics().Advance;
				previous = glyph;
			}

			if (previous != null)
			{
				if (previous.CharCode() != 32)
				{
					offset += previous.CharSpacing();
				}
				else
				{
					offset += previous.WordSpacing();
				}

				layout.Add((GlyphLayout.Entry)null, (float)offset, (float)previous.Metrics().OffsetX, -(float)previous.Metrics().OffsetY);
			}

			glyphRun.SetLayout(layout.Build());
		}

		CurrentState.Add(glyphRun);
	}

	internal void AddGroup(ChartShapeGroup group)
	{
		// Replaces any transform the group already has with the current transform.
		group.SetTransform((Matrix2)GetGraphicsState().Transform().NativeMatrix());
		CurrentState.Add(group);
	}

	internal void AddImage(ImageLayer image)
	{
		ChartShapeGroup group = new ChartShapeGroup();
		group.SetTransform((Matrix2)GetGraphicsState().Transform().NativeMatrix());
		group.Add(image);
		CurrentState.Add(group);
	}

	internal void AddGlyphRun(GlyphRunShape glyphRun)
	{
		ChartShapeGroup group = new ChartShapeGroup();
		group.SetTransform((Matrix2)GetGraphicsState().Transform().NativeMatrix());
		// Besides the transform, the glyph run is clipped to the shape of the current clip path.
		group.SetClip((RenderPathShape)GetGraphicsState().ClipPath().Shape());
		group.Add(glyphRun);
		CurrentState.Add(group);
	}

	internal void AddStrokedShape(RenderPen pen, RenderPathShape shape)
	{
		// The pen is attached as given, with none of SetPathLine's width, dash or alpha handling.
		shape.SetPen(pen);
		CurrentState.Add(shape);
	}

	public override void Dispose()
	{
		Trace("undefined function");
	}

	void System.IDisposable.Dispose()
	{
		Dispose();
	}

	private static void Trace(string message)
	{
	}

	#endregion
}
