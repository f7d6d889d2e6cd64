/*
 * Builds a retained tree of drawing shapes for one page from drawing calls. The constructor
 * attaches a root shape to a new page layer. Fill, stroke, text, bounds and clip calls then add
 * elements to whichever shape CurrentLayer picks. groupStack holds shapes opened by BeginGroup and
 * BeginClip, and clipStack holds clip shapes made by SetFillMode; the top of clipStack wins while
 * it is non-empty. SaveState, BeginGroup and BeginClip park the current clip stack on
 * savedClipStacks, and RestoreState, EndGroup and EndClip bring it back, so these calls must be
 * paired.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;

internal class PdfGraphicsCanvas : RenderSurfaceBase, IDisposable
{
	public bool ClipActive
	{
		get
		{
			return this.clipActive;
		}
		set
		{
			this.clipActive = value;
		}
	}

	public bool FillActive
	{
		get
		{
			return this.fillActive;
		}
		set
		{
			this.fillActive = value;
		}
	}

	public PdfGraphicsCanvas(PdfPageBase2 A_0) : this(A_0, TransformFactory.CreateIdentity(LayerType.GDIPlus))
	{
		// The chained constructor has already pushed a root shape; this pushes another on top of
		// it.
		this.groupStack.Push(new DrawingShape());
	}

	public PdfGraphicsCanvas(PdfPageBase2 A_0, TransformMatrix A_1) : base(LayerType.PS, A_0, A_1)
	{
		// The stacks must exist before CurrentLayer is called below, which reads both of them.
		this.savedClipStacks = new Stack();
		this.groupStack = new Stack();
		this.clipStack = new Stack();
		this.targetPage = (PageContents)A_0;
		this.groupStack.Push(new DrawingShape());
		// The page layer is sized to the page and rooted at the shape just pushed, so everything
		// drawn before any group or clip lands under it.
		PageLayer pageLayer = new PageLayer((float)this.PageWidth, (float)this.PageHeight);
		pageLayer.SetRoot(this.CurrentLayer());
		this.targetPage.Layers().Add(pageLayer);
		// Stroke and fill start as opaque black.
		this.State.SetStrokePaint(new RgbColor(0, 0, 0));
		this.State.SetFillPaint(new RgbColor(0, 0, 0));
	}

	public override void BeginGroup(LayerArgs A_0)
	{
		this.groupStack.Push(new DrawingShape());
		// A group starts with an empty clip stack, so clips made outside it do not capture its
		// contents.
		this.PushClipStack();
	}

	public override void EndGroup(LayerArgs A_0)
	{
		// The clip stack is restored first, so CurrentLayer then resolves to the enclosing target
		// and the finished group is added there.
		this.PopClipStack();
		DrawingShape drawingShape = this.groupStack.Pop() as DrawingShape;
		this.CurrentLayer().Add(drawingShape);
	}

	public override void BeginClip(LayerArgs A_0)
	{
		this.groupStack.Push(new DrawingShape());
		this.PushClipStack();
	}

	public override void EndClip(LayerArgs A_0)
	{
		// The shape pushed by BeginClip is dropped here rather than added to any layer.
		this.groupStack.Pop();
		this.State.Restore(A_0);
		this.PopClipStack();
	}

	public override void ConcatTransform(float A_0, float A_1, float A_2, float A_3, float A_4, float A_5)
	{
		TransformMatrix transformMatrix = this.State.Transform();
		// Copies the current transform into a GDI+ Matrix so it can be multiplied.
		Matrix matrix = new Matrix(transformMatrix.M11(), transformMatrix.M12(), transformMatrix.M21(), transformMatrix.M22(), transformMatrix.OffsetX(), transformMatrix.OffsetY());
		// Matrix.Multiply prepends by default, so the product is the given matrix times the
		// current one: the new transform applies first, then the existing one.
		matrix.Multiply(new Matrix(A_0, A_1, A_2, A_3, A_4, A_5));
		float[] elements = matrix.Elements;
		this.State.Transform().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public override PdfPageBase2 Page
	{
		get
		{
			// Trace has an empty body, so this message is discarded.
			Trace(PdfNamedAction.GetString("", 4));
			return this.targetPage;
		}
	}

	public override bool IsEnabled
	{
		get
		{
			return true;
		}
	}

	public DrawingShape CurrentLayer()
	{
		// A pushed clip shape takes precedence over the open group, which keeps drawing inside the
		// clip.
		if (this.clipStack.Count > 0)
		{
			return this.clipStack.Peek() as DrawingShape;
		}
		return this.groupStack.Peek() as DrawingShape;
	}

	public override void WriteContent(System.IO.Stream A_0, RenderOptions A_1)
	{
		// Nothing is written to the stream; the call only traces.
		Trace(PdfNamedAction.GetString("", 14));
	}

	internal static LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap A_0)
	{
		switch (A_0)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
			return LineCap.Flat;
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
			return LineCap.Round;
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
			return LineCap.Square;
		// Any unlisted cap falls back to a square cap.
		default:
			return LineCap.Square;
		}
	}

	internal static DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap A_0)
	{
		switch (A_0)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
			return DashCap.Flat;
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
			return DashCap.Round;
		case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
			// GDI+ DashCap has no square member, so square caps map to flat.
			return DashCap.Flat;
		default:
			return DashCap.Flat;
		}
	}

	internal static LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin A_0)
	{
		switch (A_0)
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

	protected override void DrawShape(DrawSource A_0, GeometryPath A_1)
	{
		// When a fill was just kept in pendingPath, this stroke only attaches its pen and width to
		// that element instead of adding a new one.
		if (this.mergeStroke && this.pendingPath != null)
		{
			this.pendingPath.SetPen(A_0.Pen() as StrokePen);
			if (this.pendingPath.Pen() != null)
			{
				this.pendingPath.Pen().SetWidth((float)base.RoundValue((double)this.State.GetLineWidth()));
			}
			this.pendingPath = null;
			return;
		}
		// The pen width is the rounded state line width, and a zero width is raised to 1 so the
		// division by width below cannot fail.
		A_0.SetWidth((float)base.RoundValue((double)this.State.GetLineWidth()));
		if (A_0.Width() == 0f)
		{
			A_0.SetWidth(1f);
		}
		StrokePen pen = A_0.Pen() as StrokePen;
		LineCap lineCap = ToGdiLineCap(this.State.GetLineCap());
		if (this.State.GetDashPattern() != null)
		{
			int count = this.State.GetDashPattern().Length;
			// A pattern with one entry, or a second entry of about zero, leaves the pen solid.
			if (count > 1 && Math.Abs(this.State.GetDashPattern()[1]) > 0.01f)
			{
				pen.SetDashOffset(1f);
				float[] array = new float[count];
				Array.Copy(this.State.GetDashPattern(), 0, array, 0, count);
				for (int i = 0; i < array.Length; i++)
				{
					// GDI+ dash lengths are multiples of the pen width, so each rounded entry is
					// divided by the width. For example, width 2 and entries 6 and 3 give 3 and
					// 1.5.
					array[i] = (float)base.RoundValue((double)array[i]) / A_0.Width();
				}
				if (lineCap != LineCap.Flat)
				{
					// With round or square caps the first dash grows by one width and the first
					// gap shrinks by one. In the example this gives 4 and 0.5.
					array[0] = array[0] + 1f;
					if (array.Length > 1)
					{
						array[1] = array[1] - 1f;
					}
				}
				for (int k = 0; k < array.Length; k++)
				{
					// Entries below one width are raised to 1, so the 0.5 gap becomes 1.
					if (array[k] < 1f)
					{
						array[k] = 1f;
					}
				}
				pen.SetDashPattern(array);
				pen.SetDashCap(ToGdiDashCap(this.State.GetLineCap()));
			}
		}
		pen.SetStartCap(lineCap);
		pen.SetLineJoin(ToGdiLineJoin(this.State.GetLineJoin()));
		pen.SetMiterLimit(this.State.GetMiterLimit());
		pen.SetEndCap(lineCap);
		PathElement pathElement = A_1.Element() as PathElement;
		pathElement.SetPen(A_0.Pen() as StrokePen);
		float a = this.State.GetStrokeAlpha();
		// The stroke alpha becomes the lowest alpha found along the state's iterator.
		this.LimitStrokeOpacity(ref a);
		// A fully opaque stroke leaves the brush untouched.
		if (a != 1f)
		{
			OpacityFill opacityFill = (object)pathElement.Pen().Brush() as OpacityFill;
			if (opacityFill != null)
			{
				opacityFill.SetOpacity(a);
			}
			else
			{
				ColorFill colorFill = (object)pathElement.Pen().Brush() as ColorFill;
				if (colorFill != null)
				{
					ArgbColor argbColor = colorFill.Color();
					// The alpha is truncated to a byte: 0.5 gives 127.
					colorFill.SetColor(ArgbColor.FromArgb((int)(a * 255f), argbColor.R(), argbColor.G(), argbColor.B()));
				}
			}
		}
		this.CurrentLayer().Add(pathElement);
	}

	public override void SaveState()
	{
		base.PushState();
		// The saved clip stack is kept as is, while work continues on a shallow copy. Clip shapes
		// pushed after this call vanish when RestoreState pops the copy away.
		this.savedClipStacks.Push(this.clipStack);
		this.clipStack = (this.clipStack.Clone() as Stack);
	}

	private void PushClipStack()
	{
		this.savedClipStacks.Push(this.clipStack);
		this.clipStack = new Stack();
	}

	private void PopClipStack()
	{
		// With nothing saved, the current clip stack is kept.
		if (this.savedClipStacks.Count > 0)
		{
			this.clipStack = (this.savedClipStacks.Pop() as Stack);
		}
	}

	public override void RestoreState()
	{
		base.PopState();
		// The clip stack is popped only when a state is still present after PopState.
		if (this.State != null)
		{
			this.PopClipStack();
		}
	}

	protected override void ApplyBrush(TextSource A_0, GeometryPath A_1)
	{
		float num = this.State.GetFillAlpha();
		this.LimitFillOpacity(ref num);
		PathElement pathElement = A_1.Element() as PathElement;
		pathElement.SetSource(A_0.Source() as EntitySource);
		OpacityFill opacityFill = (object)pathElement.Fill() as OpacityFill;
		if (opacityFill != null)
		{
			// An opacity brush takes the limited alpha even when it equals 1.
			opacityFill.SetOpacity(num);
		}
		else
		{
			ColorFill colorFill = (object)pathElement.Fill() as ColorFill;
			// A color brush has its alpha replaced only when the limited alpha is below or above
			// 1.
			if (colorFill != null && num != 1f)
			{
				ArgbColor argbColor = colorFill.Color();
				colorFill.SetColor(ArgbColor.FromArgb((int)(num * 255f), argbColor.R(), argbColor.G(), argbColor.B()));
			}
		}
		if (this.mergeStroke)
		{
			// The fill is kept so that the next DrawShape can add a stroke to this same element.
			this.pendingPath = pathElement;
		}
		this.CurrentLayer().Add(pathElement);
	}

	private void LimitFillOpacity(ref float A_0)
	{
		// The iterator is advanced by replacing it with the result of Next. The value only ever
		// decreases: a fill alpha of 0.8 with an entry of 0.5 gives 0.5.
		ContentIterator contentIterator = (ContentIterator)(object)((PageSource)(object)this.State).Iterator();
		while (contentIterator.HasNext())
		{
			contentIterator = (ContentIterator)(object)contentIterator.Next();
			A_0 = Math.Min(A_0, ((MeasurableSource)(object)contentIterator).GetFillAlpha());
		}
	}

	private void LimitStrokeOpacity(ref float A_0)
	{
		ContentIterator contentIterator = (ContentIterator)(object)((PageSource)(object)this.State).Iterator();
		while (contentIterator.HasNext())
		{
			contentIterator = (ContentIterator)(object)contentIterator.Next();
			A_0 = Math.Min(A_0, ((MeasurableSource)(object)contentIterator).GetStrokeAlpha());
		}
	}

	protected override void RenderObject(ContentSource A_0, out GeometryPath A_1)
	{
		ContentStream contentStream = A_0 as ContentStream;
		contentStream.Element();
		this.RenderTextContent(A_0, out A_1);
	}

	public override void WritePoint(float A_0, float A_1)
	{
		Trace(string.Format(PdfNamedAction.GetString("", 8), A_0, A_1));
	}

	public override void DrawBounds(ObjectSource A_0)
	{
		PdfRectangle pdfRectangle = new PdfRectangle(new PointF(0f, 0f), new SizeF((float)A_0.Width(), (float)A_0.Height()), (A_0.Bounds() as PdfRectangle).GetPaint());
		DrawingShape drawingShape = new DrawingShape();
		drawingShape.SetTransform((ShapeTransform)this.State.Transform().ToTransform());
		drawingShape.Add(pdfRectangle);
		this.CurrentLayer().Add(drawingShape);
	}

	public override void DrawTextBlock(TextBlock A_0)
	{
		// Text blocks are drawn only while clipActive is set.
		if (!this.clipActive)
		{
			return;
		}
		float num = this.State.GetFillAlpha();
		this.LimitFillOpacity(ref num);
		// The page height is passed so the block can place itself on the page.
		A_0.Render((EntityTarget)this.CurrentLayer(), num, this.PageHeight);
	}

	protected override void SetFillMode(GeometryPath A_0, LanvoDex.General.Render.ViewLayer.Entities.FillMode A_1)
	{
		if (A_0 == null)
		{
			return;
		}
		DrawingShape drawingShape = new DrawingShape();
		// The clip shape is a child of the current target and also becomes the new target, so the
		// drawing that follows is nested inside it.
		this.CurrentLayer().Add(drawingShape);
		this.clipStack.Push(drawingShape);
		// The caller's path is cloned so that appending transforms does not change it.
		A_0 = A_0.Clone();
		A_0.Append(this.State.Transform());
		// This flips y into a top-down space: y' = PageHeight - y. With a page height of 792, y =
		// 100 becomes 692.
		A_0.Append(TransformFactory.Create(1f, 0f, 0f, -1f, 0f, (float)this.PageHeight, this.LayerKind));
		PathElement pathElement = A_0.Element() as PathElement;
		drawingShape.SetClip(pathElement.ClipGeometry());
		switch (A_1)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
			drawingShape.Clip().SetFillMode(FillMode.Alternate);
			return;
		case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
			drawingShape.Clip().SetFillMode(FillMode.Winding);
			return;
		default:
			// Any fill mode other than Alternate or Winding is rejected.
			throw new ArgumentOutOfRangeException(PdfNamedAction.GetString("", 14));
		}
	}

	private void RenderTextContent(ContentSource A_0, out GeometryPath A_1)
	{
		// The out path is null on every return.
		A_1 = null;
		ContentStream contentStream = A_0 as ContentStream;
		ContentElement2 contentElement = contentStream.Element() as ContentElement2;
		// Content that is not a ContentElement2 is skipped entirely.
		if (contentElement == null)
		{
			return;
		}
		if (this.fillActive)
		{
			TextOutline.Builder builder = new TextOutline.Builder();
			double num = 0.0;
			TextRun previous = null;
			IEnumerator enumerator = A_0.Text().Runs().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					TextRun textRun = (TextRun)enumerator.Current;
					// A span is closed only when the next run arrives after a positive advance.
					// Zero-advance runs merge into the following span.
					if (num > 0.0)
					{
						// Character code 32 is a space, so it gets word spacing as well as
						// character spacing.
						if (previous.CharCode() == 32)
						{
							num += previous.WordSpacing() + previous.CharSpacing();
						}
						else
						{
							num += previous.CharSpacing();
						}
						// Each span uses the ascent and negated descent of the run that opened it.
						// For example, an advance of 5 plus a char spacing of 0.5 gives a span of
						// 5.5.
						builder.AddSpan((TextOutline.Glyph)null, (float)num, (float)previous.Metrics().Ascent, -(float)previous.Metrics().Descent);
						num = 0.0;
					}
					num += textRun.Metrics().Advance;
					previous = textRun;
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
			if (previous != null)
			{
				// For the last run, a space adds only word spacing and any other character adds
				// only character spacing.
				if (previous.CharCode() == 32)
				{
					num += previous.WordSpacing();
				}
				else
				{
					num += previous.CharSpacing();
				}
				builder.AddSpan((TextOutline.Glyph)null, (float)num, (float)previous.Metrics().Ascent, -(float)previous.Metrics().Descent);
				num = 0.0;
			}
			contentElement.SetOutline(builder.Build());
		}
		// The element is added whether or not an outline was built.
		this.CurrentLayer().Add(contentElement);
	}

	public override void Dispose()
	{
		// Disposal only traces; no resources are released here.
		Trace(PdfNamedAction.GetString("", 16));
	}

	/// <summary>
	/// The interface call forwards to the public override.
	/// </summary>
	void IDisposable.Dispose()
	{
		((RenderSurfaceBase)this).Dispose();
	}

	private static void Trace(string A_0)
	{
	}

	/// <summary>
	/// These are clip stacks set aside by SaveState, BeginGroup and BeginClip, awaiting
	/// RestoreState, EndGroup and EndClip.
	/// </summary>
	private Stack savedClipStacks;

	private Stack groupStack;

	private Stack clipStack;

	/// <summary>
	/// When false, DrawTextBlock draws nothing.
	/// </summary>
	private bool clipActive;

	/// <summary>
	/// When true, RenderTextContent attaches a span outline to text elements.
	/// </summary>
	private bool fillActive;

	private bool mergeStroke;

	/// <summary>
	/// This is the last fill element added while mergeStroke was set. DrawShape clears it after
	/// attaching a pen.
	/// </summary>
	private PathElement pendingPath;
}
