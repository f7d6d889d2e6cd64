/// <summary>
/// Turns render calls into a tree of VisualGroup nodes under a PageVisual on a PdfPageContainer.
/// layerStack holds one group per open BeginGroup or BeginNode. currentLayerStack holds the clip
/// groups pushed by FillPath, and savedLayerStacks keeps the outer clip stacks across group, node
/// and SaveState scopes. CurrentLayer is the top clip group if there is one, else the top of
/// layerStack. Every stroke, image, rectangle and text figure is attached there. Stroke and fill
/// alpha are lowered to the minimum found along the graphics state chain.
/// </summary>
internal class PsRenderContext : RenderContextBase, System.IDisposable
{
	/// <summary>
	/// Backs the visible field; DrawGlyphs draws nothing while it is false.
	/// </summary>
	public bool IsActive
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	/// <summary>
	/// Backs the enabled field; LayoutText builds a text layout only while it is true.
	/// </summary>
	public bool IsHidden
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	public PsRenderContext(RenderCanvas canvas)
		: this(canvas, TransformFactory.CreateDefault(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
	{
		// The chained constructor has already pushed the root group that the PageVisual shows, so
		// this group sits on top of it and becomes CurrentLayer.
		layerStack.Push(new VisualGroup());
	}

	public PsRenderContext(RenderCanvas canvas, TransformMatrix transform)
		: base(LanvoDex.General.Render.ViewLayer.LayerType.PS, canvas, transform)
	{
		// All three stacks must exist before CurrentLayer is read a few lines down, because it
		// peeks currentLayerStack first.
		savedLayerStacks = new System.Collections.Stack();
		layerStack = new System.Collections.Stack();
		currentLayerStack = new System.Collections.Stack();
		// The canvas must really be a PdfPageContainer, or this cast throws.
		page = (PdfPageContainer)(object)canvas;
		layerStack.Push(new VisualGroup());
		PageVisual pageVisual = new PageVisual((float)GetPageWidth(), (float)GetPageHeight());
		pageVisual.SetContent(CurrentLayer);
		page.GetChildren().Add(pageVisual);
		// Stroke and fill start as solid black until a later call changes them.
		GetGraphicsState().SetStrokeBrush(new PdfSolidBrush(0, 0, 0));
		GetGraphicsState().SetFillBrush(new PdfSolidBrush(0, 0, 0));
	}

	public override void BeginGroup(RenderNode node)
	{
		layerStack.Push(new VisualGroup());
		// Starts an empty clip stack so that clip groups from the enclosing scope do not capture
		// this group's content.
		BeginLayerScope();
	}

	public override void EndGroup(RenderNode node)
	{
		// The outer clip stack is restored before the pop, so the finished group is attached to
		// the enclosing layer's CurrentLayer and not to itself.
		EndLayerScope();
		VisualGroup group = layerStack.Pop() as VisualGroup;
		CurrentLayer.AddChild(group);
	}

	public override void BeginNode(RenderNode node)
	{
		layerStack.Push(new VisualGroup());
		BeginLayerScope();
	}

	public override void EndNode(RenderNode node)
	{
		// Unlike EndGroup, the popped group is discarded rather than added to CurrentLayer; only
		// the node's effect on the graphics state is kept.
		layerStack.Pop();
		GetGraphicsState().ApplyNode(node);
		EndLayerScope();
	}

	public override void MultiplyTransform(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		TransformMatrix current = GetGraphicsState().GetMatrix();
		System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(current.GetM11(), current.GetM12(), current.GetM21(), current.GetM22(), current.GetOffsetX(), current.GetOffsetY());
		// Matrix.Multiply prepends by default, so the new transform applies before the current
		// one. For example, current translate (10,0) times scale 2 gives elements [2,0,0,2,10,0].
		matrix.Multiply(new System.Drawing.Drawing2D.Matrix(m11, m12, m21, m22, dx, dy));
		float[] elements = matrix.Elements;
		// Writes the product back into the existing state matrix in place, so every holder of that
		// matrix object sees it.
		GetGraphicsState().GetMatrix().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public override RenderCanvas Canvas
	{
		get
		{
			// Trace has an empty body, so the getter only returns the page cast in the
			// constructor.
			Trace(LanvoDex.Actions.PdfNamedAction.b("", 11));
			return page;
		}
	}

	public override bool SupportsClipping
	{
		get
		{
			return true;
		}
	}

	public VisualGroup CurrentLayer
	{
		get
		{
			if (currentLayerStack.Count > 0)
			{
				return currentLayerStack.Peek() as VisualGroup;
			}
			return layerStack.Peek() as VisualGroup;
		}
	}

	public override void Save(System.IO.Stream stream, RenderSaveOptions options)
	{
		Trace(LanvoDex.Actions.PdfNamedAction.b("", 13));
	}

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
			// Any unlisted cap value falls back to a square cap.
			return System.Drawing.Drawing2D.LineCap.Square;
		}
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
			// GDI+ dash caps have no square form, so square and unknown caps both map to flat.
			return System.Drawing.Drawing2D.DashCap.Flat;
		default:
			return System.Drawing.Drawing2D.DashCap.Flat;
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

	protected override void ApplyStroke(IStrokeSink stroke, IPathSink path)
	{
		// A path that DrawImage left pending while clipping is already in the tree; it only
		// receives this pen and width, and is then cleared so the next stroke takes the normal
		// route.
		if (hasClipping && currentPath != null)
		{
			currentPath.SetPen(stroke.GetNative() as PdfGraphicsState);
			if (currentPath.GetPen() != null)
			{
				currentPath.GetPen().SetWidth((float)ToDeviceLength(GetGraphicsState().GetLineWidth()));
			}
			currentPath = null;
			return;
		}
		stroke.SetWidth((float)ToDeviceLength(GetGraphicsState().GetLineWidth()));
		// A zero-width line is widened to one device unit, which also keeps the dash division
		// below from dividing by zero.
		if (stroke.GetWidth() == 0f)
		{
			stroke.SetWidth(1f);
		}
		PdfGraphicsState pen = stroke.GetNative() as PdfGraphicsState;
		System.Drawing.Drawing2D.LineCap lineCap = ToGdiLineCap(GetGraphicsState().GetLineCap());
		if (GetGraphicsState().GetDashPattern() != null)
		{
			int count = GetGraphicsState().GetDashPattern().Length;
			// Dashing applies only with at least a dash and a gap and a gap larger than 0.01;
			// otherwise the line stays solid.
			if (count > 1 && System.Math.Abs(GetGraphicsState().GetDashPattern()[1]) > 0.01f)
			{
				pen.SetDashOffset(1f);
				float[] dashes = new float[count];
				System.Array.Copy(GetGraphicsState().GetDashPattern(), 0, dashes, 0, count);
				for (int i = 0; i < dashes.Length; i++)
				{
					// The GDI+ pen takes dash lengths in multiples of its width. With width 2, the
					// pattern [6,4] becomes [3,2].
					dashes[i] = (float)ToDeviceLength(dashes[i]) / stroke.GetWidth();
				}
				if (lineCap != System.Drawing.Drawing2D.LineCap.Flat)
				{
					// With a round or square cap, one unit moves from the gap to the dash, so
					// [3,2] becomes [4,1].
					dashes[0] += 1f;
					if (dashes.Length > 1)
					{
						dashes[1] -= 1f;
					}
				}
				for (int i = 0; i < dashes.Length; i++)
				{
					// Every entry is raised to at least 1. For example, [6,2] at width 2 becomes
					// [3,1], a round cap makes it [4,0], and the floor turns that into [4,1].
					if (dashes[i] < 1f)
					{
						dashes[i] = 1f;
					}
				}
				pen.SetDashPattern(dashes);
				pen.SetDashCap(ToGdiDashCap(GetGraphicsState().GetLineCap()));
			}
		}
		pen.SetStartCap(lineCap);
		pen.SetLineJoin(ToGdiLineJoin(GetGraphicsState().GetLineJoin()));
		pen.SetMiterLimit(GetGraphicsState().GetMiterLimit());
		pen.SetEndCap(lineCap);
		PdfPathWriter writer = path.GetNative() as PdfPathWriter;
		writer.SetPen(stroke.GetNative() as PdfGraphicsState);
		float alpha = GetGraphicsState().GetStrokeAlpha();
		ApplyInheritedStrokeAlpha(ref alpha);
		// Alpha goes either to the brush's opacity or into its color's alpha byte. At 0.5 the byte
		// is (int)127.5, which is 127.
		if (alpha != 1f)
		{
			IStrokeStyle style = writer.GetPen().GetBrush() as IStrokeStyle;
			if (style != null)
			{
				style.SetOpacity(alpha);
			}
			else
			{
				IColorProvider colorProvider = writer.GetPen().GetBrush() as IColorProvider;
				if (colorProvider != null)
				{
					ArgbColor color = colorProvider.GetColor();
					colorProvider.SetColor(ArgbColor.FromArgb((int)(alpha * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
				}
			}
		}
		CurrentLayer.AddChild(writer);
	}

	public override void SaveState()
	{
		base.PushGraphicsState();
		// The current clip stack is saved and work continues on a shallow copy, so clip groups
		// pushed after this call are dropped on Reset while earlier ones stay.
		savedLayerStacks.Push(currentLayerStack);
		currentLayerStack = currentLayerStack.Clone() as System.Collections.Stack;
	}

	private void BeginLayerScope()
	{
		savedLayerStacks.Push(currentLayerStack);
		currentLayerStack = new System.Collections.Stack();
	}

	private void EndLayerScope()
	{
		// Does nothing when no stack is saved, so an extra end call leaves the current clip stack
		// as it is.
		if (savedLayerStacks.Count > 0)
		{
			currentLayerStack = savedLayerStacks.Pop() as System.Collections.Stack;
		}
	}

	public override void Reset()
	{
		// Pairs with SaveState; the saved clip stack is restored only while a graphics state is
		// still left after the pop.
		base.PopGraphicsState();
		if (GetGraphicsState() != null)
		{
			EndLayerScope();
		}
	}

	protected override void DrawImage(FillSource source, IPathSink path)
	{
		float alpha = GetGraphicsState().GetFillAlpha();
		ApplyInheritedFillAlpha(ref alpha);
		PdfPathWriter writer = path.GetNative() as PdfPathWriter;
		writer.SetBrush(source.GetNative() as IPdfShading);
		// A style brush always gets the opacity, even at 1; a color brush changes only when alpha
		// is below or above 1.
		IStrokeStyle style = writer.GetBrush() as IStrokeStyle;
		if (style != null)
		{
			style.SetOpacity(alpha);
		}
		else
		{
			IColorProvider colorProvider = writer.GetBrush() as IColorProvider;
			if (colorProvider != null && alpha != 1f)
			{
				ArgbColor color = colorProvider.GetColor();
				colorProvider.SetColor(ArgbColor.FromArgb((int)(alpha * 255f), color.GetRed(), color.GetGreen(), color.GetBlue()));
			}
		}
		if (hasClipping)
		{
			// While clipping, the path is remembered so that the next ApplyStroke gives it a pen
			// instead of adding a second copy.
			currentPath = writer;
		}
		CurrentLayer.AddChild(writer);
	}

	private void ApplyInheritedFillAlpha(ref float alpha)
	{
		// Starts from the current state's own alpha and keeps the smallest fill alpha the iterator
		// reaches. For example, 0.8 with entries 0.5 and 1 gives 0.5.
		IPdfIterator iterator = (IPdfIterator)(object)((GraphicsStateChain)(object)GetGraphicsState()).GetIterator();
		while (iterator.HasNext())
		{
			iterator = (IPdfIterator)(object)iterator.Next();
			alpha = System.Math.Min(alpha, ((PdfFloatValue)(object)iterator).GetFillAlpha());
		}
	}

	/// <summary>
	/// Same walk as ApplyInheritedFillAlpha, but over stroke alpha.
	/// </summary>
	private void ApplyInheritedStrokeAlpha(ref float alpha)
	{
		IPdfIterator iterator = (IPdfIterator)(object)((GraphicsStateChain)(object)GetGraphicsState()).GetIterator();
		while (iterator.HasNext())
		{
			iterator = (IPdfIterator)(object)iterator.Next();
			alpha = System.Math.Min(alpha, ((PdfFloatValue)(object)iterator).GetStrokeAlpha());
		}
	}

	protected override void BeginRender(IGraphicsTarget target, out IPathSink sink)
	{
		IPdfRenderer renderer = target as IPdfRenderer;
		renderer.GetNative();
		// LayoutText always sets sink to null.
		LayoutText(target, out sink);
	}

	public override void MoveTo(float x, float y)
	{
		Trace(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 15), x, y));
	}

	public override void AddRectangle(IPdfSize size)
	{
		// The rectangle sits at the origin with the given size and reuses the transform of the
		// size's native rectangle; the group carries the current matrix's native object as its
		// pattern.
		PdfRectangle rectangle = new PdfRectangle(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF((float)size.GetWidth(), (float)size.GetHeight()), ((PdfRectangle)size.GetNative()).GetTransform());
		VisualGroup group = new VisualGroup();
		group.SetPattern((PdfPatternRef)GetGraphicsState().GetMatrix().GetNative());
		group.AddChild(rectangle);
		CurrentLayer.AddChild(group);
	}

	public override void DrawGlyphs(IPdfVisitor visitor)
	{
		if (!visible)
		{
			return;
		}
		float alpha = GetGraphicsState().GetFillAlpha();
		ApplyInheritedFillAlpha(ref alpha);
		visitor.Visit(CurrentLayer, alpha, GetPageHeight());
	}

	protected override void FillPath(IPathSink path, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
	{
		if (path == null)
		{
			return;
		}
		VisualGroup group = new VisualGroup();
		CurrentLayer.AddChild(group);
		// Pushing the group makes it CurrentLayer, so later drawing lands inside this clip until
		// Reset or EndLayerScope restores the saved stack.
		currentLayerStack.Push(group);
		// The clone keeps the caller's path untouched by the two transforms.
		path = path.Clone();
		path.Transform(GetGraphicsState().GetMatrix());
		// Flips y against the page height: with a height of 792, y = 100 becomes 692.
		path.Transform(TransformFactory.Create(1f, 0f, 0f, -1f, 0f, (float)GetPageHeight(), GetMatrixOrder()));
		PdfPathWriter writer = path.GetNative() as PdfPathWriter;
		group.SetClip(writer.GetGeometry());
		switch (fillMode)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
			group.GetClip().SetFillMode(System.Drawing.Drawing2D.FillMode.Alternate);
			break;
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
			group.GetClip().SetFillMode(System.Drawing.Drawing2D.FillMode.Winding);
			break;
		default:
			// By the time this throws, the group is already attached and pushed.
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 8));
		}
	}

	private void LayoutText(IGraphicsTarget target, out IPathSink sink)
	{
		sink = null;
		IPdfRenderer renderer = target as IPdfRenderer;
		IPathFigure figure = renderer.GetNative() as IPathFigure;
		// If the native object is not a path figure, nothing is laid out or attached.
		if (figure == null)
		{
			return;
		}
		if (enabled)
		{
			TextLayoutBuilder builder = new TextLayoutBuilder();
			double offset = 0d;
			PdfTextGlyph previous = null;
			System.Collections.IEnumerator enumerator = target.GetTextRun().GetGlyphs().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					PdfTextGlyph glyph = (PdfTextGlyph)enumerator.Current;
					// A run for a glyph is emitted when the next glyph arrives, so its spacing can
					// be added. The first glyph, and any glyph after a zero-width one, emits
					// nothing at that point.
					if (offset > 0d)
					{
						if (previous.GetCharCode() != 32)
						{
							offset += previous.GetCharSpacing();
						}
						else
						{
							// A space (char code 32) adds word spacing on top of char spacing. For
							// example, with widths A=5, space=2 and B=6, char spacing 1 and word
							// spacing 3, the runs are 6 (A), 6 (space) and 7 (B).
							offset += previous.GetWordSpacing() + previous.GetCharSpacing();
						}
						builder.AddRun((TextRunKind)null, (float)offset, (float)previous.GetMetrics().OffsetX, -(float)previous.GetMetrics().OffsetY);
						offset = 0d;
					}
					offset += glyph.GetMetrics().Width;
					previous = glyph;
				}
			}
			finally
			{
				// Disposes the enumerator just as foreach would, even if a glyph cast throws.
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			if (previous != null)
			{
				if (previous.GetCharCode() != 32)
				{
					offset += previous.GetCharSpacing();
				}
				else
				{
					// A trailing space gets only word spacing, unlike inside the loop, where char
					// spacing is added too.
					offset += previous.GetWordSpacing();
				}
				builder.AddRun((TextRunKind)null, (float)offset, (float)previous.GetMetrics().OffsetX, -(float)previous.GetMetrics().OffsetY);
			}
			figure.SetTextLayout(builder.Build());
		}
		// The figure is attached whether or not a layout was built.
		CurrentLayer.AddChild(figure);
	}

	public override void Dispose()
	{
		Trace(LanvoDex.Actions.PdfNamedAction.b("", 0));
	}

	void System.IDisposable.Dispose()
	{
		((RenderContextBase)this).Dispose();
	}

	/// <summary>
	/// Has an empty body; callers still evaluate their arguments, including the string.Format in
	/// MoveTo.
	/// </summary>
	private static void Trace(string message)
	{
	}
}
