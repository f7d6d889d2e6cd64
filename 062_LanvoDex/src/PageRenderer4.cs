internal partial class PageRenderer4 : RenderLayer, System.IDisposable
{
	/// <summary>
	/// Gates SetPattern: while false, pattern fills are skipped entirely.
	/// </summary>
	private bool visible;

	/// <summary>
	/// While true, BuildText rebuilds the text element's glyph spans from cursor advances before
	/// adding it to the current layer.
	/// </summary>
	private bool clipped;

	/// <summary>
	/// Holds earlier clipGroups stacks, pushed by BeginPage and SaveClipGroups and popped by
	/// RestoreClipGroups, so each nested group or page gets its own clip scope.
	/// </summary>
	private System.Collections.Stack savedGroups;

	/// <summary>
	/// Stack of DocumentNode groups; its top receives output whenever no clip group is open.
	/// </summary>
	private System.Collections.Stack groupStack;

	/// <summary>
	/// DocumentNodes opened by FillPath; while non-empty, its top takes precedence over groupStack
	/// in CurrentLayer.
	/// </summary>
	private System.Collections.Stack clipGroups;

	/// <summary>
	/// Fill path remembered by DrawFilledPath while isFilling, so the next PaintShape attaches its
	/// pen to that path instead of adding a second path.
	/// </summary>
	private PathGeometry2 lastPath;

	private PostScriptLayerRegistry registry;

	public bool GetVisible()
	{
		return visible;
	}

	public void SetVisible(bool A_0)
	{
		visible = A_0;
	}

	public bool GetClipped()
	{
		return clipped;
	}

	public void SetClipped(bool A_0)
	{
		clipped = A_0;
	}

	/// <summary>
	/// The chained constructor already pushes a root group and puts it in the page; this pushes a
	/// second group, so groupStack starts with two entries here.
	/// </summary>
	public PageRenderer4(ILayerRegistry A_0)
		: this(A_0, RenderObjectFactory.CreateMatrix(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
	{
		groupStack.Push(new DocumentNode());
	}

	/// <summary>
	/// The stacks are created first because CurrentLayer reads them; the root group is wrapped in a
	/// PageNode sized from Count() and Offset(), registered, and fill and stroke paint start black.
	/// The cast throws if A_0 is not a PostScriptLayerRegistry.
	/// </summary>
	public PageRenderer4(ILayerRegistry A_0, AffineMatrix2 A_1)
		: base(LanvoDex.General.Render.ViewLayer.LayerType.PS, A_0, A_1)
	{
		savedGroups = new System.Collections.Stack();
		groupStack = new System.Collections.Stack();
		clipGroups = new System.Collections.Stack();
		registry = (PostScriptLayerRegistry)A_0;
		groupStack.Push(new DocumentNode());
		PageNode page = new PageNode((float)Count(), (float)Offset());
		page.AddChild(CurrentLayer());
		registry.LayerType().Add(page);
		Compression().FillPaint(new RgbColor(0, 0, 0));
		Compression().StrokePaint(new RgbColor(0, 0, 0));
	}

	/// <summary>
	/// Opens a group with a fresh, empty clip scope; Detach closes it.
	/// </summary>
	public override void WriteImage(IColorSpaceInfo A_0)
	{
		groupStack.Push(new DocumentNode());
		SaveClipGroups();
	}

	/// <summary>
	/// The clip scope is restored before the pop, so clip groups opened inside are dropped and
	/// CurrentLayer returns the enclosing layer, which receives the popped group.
	/// </summary>
	public override void Detach(IColorSpaceInfo A_0)
	{
		RestoreClipGroups();
		DocumentNode node = groupStack.Pop() as DocumentNode;
		CurrentLayer().Add3(node);
	}

	/// <summary>
	/// Opens like WriteImage; WriteShading is the matching close.
	/// </summary>
	public override void WriteForm(IColorSpaceInfo A_0)
	{
		groupStack.Push(new DocumentNode());
		SaveClipGroups();
	}

	public override void WriteShading(IColorSpaceInfo A_0)
	{
		// The popped group is discarded rather than attached, so content drawn since WriteForm is
		// not added to any layer.
		groupStack.Pop();
		Compression().Font(A_0);
		RestoreClipGroups();
	}

	/// <summary>
	/// GDI+ Multiply prepends by default, so the new matrix acts before the current one and the
	/// result is written back into the state matrix in place. Example: current translate (10,0) and
	/// A_0..A_5 = (2,0,0,2,0,0) give elements [2,0,0,2,10,0], mapping (x,y) to (2x+10,2y).
	/// </summary>
	public override void SetMatrix(float A_0, float A_1, float A_2, float A_3, float A_4, float A_5)
	{
		AffineMatrix2 current = Compression().Clip();
		System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix(current.M11(), current.M12(), current.M21(), current.M22(), current.OffsetX(), current.OffsetY());
		matrix.Multiply(new System.Drawing.Drawing2D.Matrix(A_0, A_1, A_2, A_3, A_4, A_5));
		float[] elements = matrix.Elements;
		Compression().Clip().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public override ILayerRegistry Options()
	{
		Trace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11));
		return registry;
	}

	public override bool IsOpen()
	{
		return true;
	}

	/// <summary>
	/// An open clip group wins over the group stack, so output drawn after FillPath lands inside
	/// the clip node.
	/// </summary>
	public DocumentNode CurrentLayer()
	{
		if (clipGroups.Count > 0)
		{
			return clipGroups.Peek() as DocumentNode;
		}
		return groupStack.Peek() as DocumentNode;
	}

	public override void WriteStreamEncoded(System.IO.Stream A_0, IEncodingOptions A_1)
	{
		Trace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
	}

	/// <summary>
	/// Unknown caps map to Square.
	/// </summary>
	internal static System.Drawing.Drawing2D.LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap A_0)
	{
		switch (A_0)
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
	/// GDI+ DashCap has no square style, so SquareCap and unknown values both map to Flat.
	/// </summary>
	internal static System.Drawing.Drawing2D.DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap A_0)
	{
		switch (A_0)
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
	/// Unknown joins map to Miter.
	/// </summary>
	internal static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin A_0)
	{
		switch (A_0)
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

	protected override void PaintShape(IOpacity A_0, PathGeometry A_1)
	{
		// Merge mode: the stroke is attached to the path just filled, its width set from the
		// transformed miter limit, and lastPath is cleared so only one stroke merges; no new path
		// is added.
		if (isFilling && lastPath != null)
		{
			lastPath.Options(A_0.GetPen() as PenSettings);
			if (lastPath.Options() != null)
			{
				lastPath.Options().SetWidth((float)GetDistance((double)Compression().MiterLimit()));
			}
			lastPath = null;
			return;
		}
		// This value later divides every dash length, so zero is replaced by 1 to avoid division
		// by zero.
		A_0.SetOpacity((float)GetDistance((double)Compression().MiterLimit()));
		if (A_0.GetOpacity() == 0f)
		{
			A_0.SetOpacity(1f);
		}
		PenSettings pen = A_0.GetPen() as PenSettings;
		System.Drawing.Drawing2D.LineCap lineCap = ToGdiLineCap(Compression().LineCapStyle());
		if (Compression().DashPattern() != null)
		{
			int count = Compression().DashPattern().Length;
			// Dashing applies only with at least two entries and a gap above 0.01; otherwise the
			// line stays solid.
			if (count > 1 && System.Math.Abs(Compression().DashPattern()[1]) > 0.01f)
			{
				pen.DashOffset = 1f;
				float[] dashes = new float[count];
				System.Array.Copy(Compression().DashPattern(), 0, dashes, 0, count);
				for (int i = 0; i < dashes.Length; i++)
				{
					// Example: a dash of 4 that GetDistance maps to 8, with a divisor of 2,
					// becomes 4.
					dashes[i] = (float)GetDistance(dashes[i]) / A_0.GetOpacity();
				}
				// Non-flat caps grow into the gap, so one unit moves from gap to dash: [3,2]
				// becomes [4,1].
				if (lineCap != System.Drawing.Drawing2D.LineCap.Flat)
				{
					dashes[0] = dashes[0] + 1f;
					if (dashes.Length > 1)
					{
						dashes[1] = dashes[1] - 1f;
					}
				}
				// Every entry is clamped to at least 1, so a gap reduced to 0.5 becomes 1.
				for (int j = 0; j < dashes.Length; j++)
				{
					if (dashes[j] < 1f)
					{
						dashes[j] = 1f;
					}
				}
				pen.SetDashPattern(dashes);
				pen.SetDashCap(ToGdiDashCap(Compression().LineCapStyle()));
			}
		}
		pen.SetStartCap(lineCap);
		pen.SetJoin(ToGdiLineJoin(Compression().LineJoinStyle()));
		pen.SetWidth(Compression().LineWidth());
		pen.SetEndCap(lineCap);
		PathGeometry2 path = A_1.GetPath() as PathGeometry2;
		path.Options(A_0.GetPen() as PenSettings);
		float opacity = Compression().Opacity();
		// Takes the minimum with the stroke opacity of the empty ancestor states.
		ApplyStrokeOpacity(ref opacity);
		// Only non-opaque strokes change the brush: a texture brush is scaled, and a solid brush
		// gets alpha (int)(opacity*255), so 0.5 gives 127.
		if (opacity != 1f)
		{
			PsTextureBrush imageBrush = path.Options().Brush as PsTextureBrush;
			if (imageBrush != null)
			{
				imageBrush.SetScale(opacity);
			}
			else
			{
				SolidBrush2 solidBrush = path.Options().Brush as SolidBrush2;
				if (solidBrush != null)
				{
					ArgbColor color = solidBrush.CreateDefault;
					solidBrush.Color = ArgbColor.FromArgb((int)(opacity * 255f), color.Red, color.Green, color.Blue);
				}
			}
		}
		CurrentLayer().Add3(path);
	}

	public override void BeginPage()
	{
		base.BeginPage();
		// Saves the current clip stack and continues with a shallow copy, so clip groups opened
		// during the page are dropped by EndPage without touching the saved stack.
		savedGroups.Push(clipGroups);
		clipGroups = clipGroups.Clone() as System.Collections.Stack;
	}

	private void SaveClipGroups()
	{
		savedGroups.Push(clipGroups);
		clipGroups = new System.Collections.Stack();
	}

	/// <summary>
	/// With nothing saved this does nothing, so an unbalanced restore leaves clipGroups as it is.
	/// </summary>
	private void RestoreClipGroups()
	{
		if (savedGroups.Count > 0)
		{
			clipGroups = savedGroups.Pop() as System.Collections.Stack;
		}
	}

	public override void EndPage()
	{
		base.EndPage();
		if (Compression() != null)
		{
			RestoreClipGroups();
		}
	}

	protected override void DrawFilledPath(IArcBuilder A_0, PathGeometry A_1)
	{
		// Texture brushes are always scaled, even at opacity 1; solid brushes get a new alpha only
		// below full opacity.
		float opacity = Compression().FillOpacity();
		ApplyFillOpacity(ref opacity);
		PathGeometry2 path = A_1.GetPath() as PathGeometry2;
		path.Style(A_0.GetState() as PsBrush);
		PsTextureBrush imageBrush = path.Style() as PsTextureBrush;
		if (imageBrush != null)
		{
			imageBrush.SetScale(opacity);
		}
		else
		{
			SolidBrush2 solidBrush = path.Style() as SolidBrush2;
			if (solidBrush != null && opacity != 1f)
			{
				ArgbColor color = solidBrush.CreateDefault;
				solidBrush.Color = ArgbColor.FromArgb((int)(opacity * 255f), color.Red, color.Green, color.Blue);
			}
		}
		// Kept so the following PaintShape can stroke this same path.
		if (isFilling)
		{
			lastPath = path;
		}
		CurrentLayer().Add3(path);
	}

	/// <summary>
	/// Walks back from the inner state node while the node IsEmpty, taking each previous layer's
	/// fill opacity as a minimum; the first non-empty layer reached is included. Example: 0.8 with
	/// a previous layer at 0.5 gives 0.5.
	/// </summary>
	private void ApplyFillOpacity(ref float A_0)
	{
		ViewLayer2 layer = (ViewLayer2)((GraphicsStateProxy)Compression()).GetInnerNode();
		while (layer.IsEmpty)
		{
			layer = (ViewLayer2)layer.GetPreviousLayer();
			A_0 = System.Math.Min(A_0, ((IGraphicsState)layer).FillOpacity());
		}
	}

	/// <summary>
	/// Same walk as ApplyFillOpacity, using stroke opacity.
	/// </summary>
	private void ApplyStrokeOpacity(ref float A_0)
	{
		ViewLayer2 layer = (ViewLayer2)((GraphicsStateProxy)Compression()).GetInnerNode();
		while (layer.IsEmpty)
		{
			layer = (ViewLayer2)layer.GetPreviousLayer();
			A_0 = System.Math.Min(A_0, ((IGraphicsState)layer).Opacity());
		}
	}

	protected override void ReadNext(IGlyphNode A_0, out PathGeometry A_1)
	{
		GlyphRun run = A_0 as GlyphRun;
		// The result is discarded; BuildText reads the children again.
		run.Children();
		BuildText(A_0, out A_1);
	}

	public override void SetTextPosition(float A_0, float A_1)
	{
		Trace(string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16), A_0, A_1));
	}

	public override void SetColor(IBitmapSource A_0)
	{
		// The image goes into its own group whose parent transform is a clone of the current
		// matrix, so later SetMatrix calls do not move it.
		ImageElement image = new ImageElement(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF(A_0.Height(), A_0.Width()), ((ImageElement)A_0.GetTag()).Data);
		DocumentNode node = new DocumentNode();
		node.SetParent((TransformMatrix)Compression().Clip().Clone().Data);
		node.Add3(image);
		CurrentLayer().Add3(node);
	}

	public override void SetPattern(FillPathBatch A_0)
	{
		if (!visible)
		{
			return;
		}
		float opacity = Compression().FillOpacity();
		ApplyFillOpacity(ref opacity);
		A_0.ApplyOpacity(CurrentLayer(), opacity, Offset());
	}

	/// <summary>
	/// A null path returns before any clip group opens.
	/// </summary>
	protected override void FillPath(PathGeometry A_0, LanvoDex.General.Render.ViewLayer.Entities.FillMode A_1)
	{
		if (A_0 == null)
		{
			return;
		}
		// The node is added and pushed as a clip group, so later drawing nests inside it until the
		// clip scope is restored.
		DocumentNode node = new DocumentNode();
		CurrentLayer().Add3(node);
		clipGroups.Push(node);
		// Copying keeps the caller's geometry untransformed.
		A_0 = A_0.Copy();
		A_0.Transform(Compression().Clip());
		// Flips y against Offset(): with an Offset of 792, y 100 maps to 692.
		A_0.Transform(RenderObjectFactory.LayoutGlyphs(1f, 0f, 0f, -1f, 0f, Offset(), Layer()));
		PathGeometry2 path = A_0.GetPath() as PathGeometry2;
		node.SetHandle(path.Duplicate());
		switch (A_1)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
			node.GetHandle().FillMode(System.Drawing.Drawing2D.FillMode.Alternate);
			break;
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
			node.GetHandle().FillMode(System.Drawing.Drawing2D.FillMode.Winding);
			break;
		default:
			// Thrown after the clip node was already pushed.
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
		}
	}

	private void BuildText(IGlyphNode A_0, out PathGeometry A_1)
	{
		// A_1 is always left null; only the text element is added to the layer.
		A_1 = null;
		GlyphRun run = A_0 as GlyphRun;
		TextElement5 text = run.Children() as TextElement5;
		if (text == null)
		{
			return;
		}
		if (clipped)
		{
			GlyphLayout.Builder builder = new GlyphLayout.Builder();
			double offset = 0.0;
			ICursor last = null;
			System.Collections.IEnumerator enumerator = A_0.Parent().Style().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					ICursor cursor = (ICursor)enumerator.Current;
					// A span for the previous cursor is emitted only once the next cursor arrives
					// and offset is positive; a zero Kind().X on the first cursor merges its
					// advance into the next span.
					if (offset > 0.0)
					{
						// A Row() of 32 also adds Y() to the span width.
						if (last.Row() == 32)
						{
							offset += last.Y() + last.X();
						}
						else
						{
							offset += last.X();
						}
						builder.AddSpan(null, (float)offset, (float)last.Kind().Z, -(float)last.Kind().W);
						offset = 0.0;
					}
					// Example: cursors with Kind().X 5 then 6 and X() 1 then 2 give spans of 6 and
					// 8.
					offset += cursor.Kind().X;
					last = cursor;
				}
			}
			finally
			{
				// Disposes the enumerator as foreach would, even if a cursor cast throws.
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			if (last != null)
			{
				// The final span adds only Y() for a Row() of 32, not Y()+X().
				if (last.Row() == 32)
				{
					offset += last.Y();
				}
				else
				{
					offset += last.X();
				}
				builder.AddSpan(null, (float)offset, (float)last.Kind().Z, -(float)last.Kind().W);
			}
			text.SetGlyphs(builder.Build());
		}
		CurrentLayer().Add3(text);
	}

	public override void Dispose()
	{
		Trace(LanvoDex.Actions.PdfNamedAction.DecryptString("", 3));
	}

	void System.IDisposable.Dispose()
	{
		// The explicit interface implementation forwards to the public override.
		this.Dispose();
	}

	private static void Trace(string A_0)
	{
	}
}
