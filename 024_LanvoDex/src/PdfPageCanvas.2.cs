/*
 * Builds an in-memory tree of groups, shapes, images and text entities for one page from the
 * rendering callbacks of the PageRenderer base. Two stacks decide where new content lands:
 * groupStack holds nested entity groups, and clipStack holds clip groups pushed by FillPath, with
 * CurrentGroup preferring clipStack's top. Beginning a group, entity, saved state or Paint sets
 * the current clipStack aside on savedStates and installs a new or cloned one, and the matching
 * end, Reset or Release restores it, so these calls must be paired. Stroke and fill settings are
 * turned into GDI+ pen values and capped by opacities inherited from the clip node chain before
 * shapes are added.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using EntityFillMode = LanvoDex.General.Render.ViewLayer.Entities.FillMode;
using EntityLineCap = LanvoDex.General.Render.ViewLayer.Entities.LineCap;
using EntityLineJoin = LanvoDex.General.Render.ViewLayer.Entities.LineJoin;

internal class PdfPageCanvas : PageRenderer, IDisposable
{
	/// <summary>
	/// When set, ApplyFillStyle remembers the filled shape in currentText, and the next
	/// ApplyStrokeStyle gives that shape the pen instead of adding a separate stroked shape.
	/// </summary>
	private bool hasPendingText;
	/// <summary>
	/// Holds the clipStack instances set aside by PushClipStack and SaveState, which PopClipStack
	/// brings back in reverse order.
	/// </summary>
	private Stack savedStates;
	private Stack groupStack;
	private bool filled;
	private bool stroked;
	private IDrawingSurface target;
	private bool clipActive;
	private ChartShape currentText;
	/// <summary>
	/// Clip groups created by FillPath; while it is non-empty its top receives all new content.
	/// </summary>
	private Stack clipStack;

	internal bool ClipActive
	{
		get
		{
			return clipActive;
		}
		set
		{
			clipActive = value;
		}
	}

	public bool Stroked
	{
		get
		{
			return stroked;
		}
		set
		{
			stroked = value;
		}
	}

	public bool Filled
	{
		get
		{
			return filled;
		}
		set
		{
			filled = value;
		}
	}

	public PdfPageCanvas(PageTarget pageTarget) : this(pageTarget, GraphicsFactory.CreateState(LayerType.GDIPlus))
	{
		groupStack.Push(new AxisTickSet());
	}

	public PdfPageCanvas(PageTarget pageTarget, IGraphicsState state) : base(LayerType.PS, pageTarget, state)
	{
		savedStates = new Stack();
		groupStack = new Stack();
		clipStack = new Stack();
		// The root group is pushed before the page is created so that the page's root is that
		// group.
		target = (IDrawingSurface)(object)pageTarget;
		groupStack.Push(new AxisTickSet());
		PageElement page = new PageElement((float)PageWidth(), (float)PageHeight());
		page.SetRoot(CurrentGroup());
		target.Pages().Add(page);
		// Stroke and fill default to black.
		CurrentState().SetStrokeColor(new RgbColor(0, 0, 0));
		CurrentState().SetFillColor(new RgbColor(0, 0, 0));
	}

	public override void BeginEntityGroup(IRenderState state)
	{
		groupStack.Push(new AxisTickSet());
		PushClipStack();
	}

	public override void EndEntityGroup(IRenderState state)
	{
		PopClipStack();
		// The finished group is attached to whatever is current once the clip stack has been
		// restored to its state at BeginEntityGroup.
		AxisTickSet group = groupStack.Pop() as AxisTickSet;
		CurrentGroup().Add(group);
	}

	public override void BeginEntity(IRenderState state)
	{
		groupStack.Push(new AxisTickSet());
		PushClipStack();
	}

	public override void EndEntity(IRenderState state)
	{
		// Unlike EndEntityGroup, the popped group is not attached to a parent, and the render
		// state is restored before the clip stack.
		groupStack.Pop();
		CurrentState().Restore(state);
		PopClipStack();
	}

	public override void ApplyTransform(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		IGraphicsState transform = CurrentState().Transform();
		Matrix matrix = new Matrix(transform.M11(), transform.M12(), transform.M21(), transform.M22(), transform.OffsetX(), transform.OffsetY());
		// Matrix.Multiply prepends by default, so the incoming matrix acts before the existing
		// transform: with a current translation of (10,0) and an incoming scale of 2, the point
		// (1,0) maps to (2,0) and then to (12,0).
		matrix.Multiply(new Matrix(m11, m12, m21, m22, dx, dy));
		float[] elements = matrix.Elements;
		CurrentState().Transform().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	public override PageTarget GetPageTarget()
	{
		Log(PdfNamedAction.b("", 16));
		return target;
	}

	public override bool IsSupported()
	{
		return true;
	}

	public AxisTickSet CurrentGroup()
	{
		// Clip groups take priority, so content drawn after FillPath is nested inside the clip.
		if (clipStack.Count > 0)
		{
			return clipStack.Peek() as AxisTickSet;
		}
		return groupStack.Peek() as AxisTickSet;
	}

	public override void WriteTo(Stream output, WriteOptions options)
	{
		Log(PdfNamedAction.b("", 1));
	}

	internal static LineCap ToGdiLineCap(EntityLineCap lineCap)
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
			// Values other than the three known caps map to Square.
			return LineCap.Square;
		}
	}

	internal static DashCap ToGdiDashCap(EntityLineCap lineCap)
	{
		switch (lineCap)
		{
		case EntityLineCap.ButtCap:
			return DashCap.Flat;
		case EntityLineCap.RoundCap:
			return DashCap.Round;
		case EntityLineCap.SquareCap:
			// GDI+ DashCap offers no square cap, so square ends are mapped to Flat.
			return DashCap.Flat;
		default:
			return DashCap.Flat;
		}
	}

	internal static LineJoin ToGdiLineJoin(EntityLineJoin lineJoin)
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

	protected override void ApplyStrokeStyle(IPaintContext context, PaintPath path)
	{
		// A pending text shape takes the pen with only its width converted, and is not added again
		// because ApplyFillStyle already added it.
		if (hasPendingText && currentText != null)
		{
			currentText.SetPen(context.Unwrap() as StrokePen);
			if (currentText.GetPen() != null)
			{
				currentText.GetPen().SetWidth((float)base.ToDeviceUnits((double)CurrentState().GetLineWidth()));
			}
			currentText = null;
			return;
		}
		context.SetWidth((float)base.ToDeviceUnits((double)CurrentState().GetLineWidth()));
		// A zero-width line is drawn one device unit wide.
		if (context.GetWidth() == 0f)
		{
			context.SetWidth(1f);
		}
		StrokePen pen = context.Unwrap() as StrokePen;
		LineCap lineCap = ToGdiLineCap(CurrentState().GetLineCap());
		if (CurrentState().DashPattern() != null)
		{
			int dashCount = CurrentState().DashPattern().Length;
			// Dashes are applied only when the pattern has at least two entries and its second
			// entry is larger than 0.01 in magnitude.
			if (dashCount > 1 && Math.Abs(CurrentState().DashPattern()[1]) > 0.01f)
			{
				pen.SetDashOffset(1f);
				float[] dashes = new float[dashCount];
				Array.Copy(CurrentState().DashPattern(), 0, dashes, 0, dashCount);
				for (int i = 0; i < dashes.Length; i++)
				{
					// GDI+ measures dash lengths in multiples of the pen width, so device lengths
					// are divided by it: a pattern of 6 and 4 device units with width 2 becomes 3
					// and 2.
					dashes[i] = (float)base.ToDeviceUnits((double)dashes[i]) / context.GetWidth();
				}
				if (lineCap != LineCap.Flat)
				{
					// Round and square caps extend each dash, so one unit moves from the gap to
					// the dash; 3 and 2 become 4 and 1.
					dashes[0] = dashes[0] + 1f;
					if (dashes.Length > 1)
					{
						dashes[1] = dashes[1] - 1f;
					}
				}
				for (int j = 0; j < dashes.Length; j++)
				{
					// Every entry is raised to at least one pen width.
					if (dashes[j] < 1f)
					{
						dashes[j] = 1f;
					}
				}
				pen.SetDashPattern(dashes);
				pen.SetDashCap(ToGdiDashCap(CurrentState().GetLineCap()));
			}
		}
		pen.SetStartCap(lineCap);
		pen.SetLineJoin(ToGdiLineJoin(CurrentState().GetLineJoin()));
		pen.SetMiterLimit(CurrentState().GetMiterLimit());
		pen.SetEndCap(lineCap);
		ChartShape shape = path.Unwrap() as ChartShape;
		shape.SetPen(context.Unwrap() as StrokePen);
		float opacity = CurrentState().GetStrokeAlpha();
		// The stroke alpha is lowered to the smallest stroke opacity among the clip node's
		// ancestors.
		ApplyStrokeOpacity(ref opacity);
		if (opacity != 1f)
		{
			IOpacityEffect effect = shape.GetPen().GetBrush() as IOpacityEffect;
			if (effect != null)
			{
				effect.SetOpacity(opacity);
			}
			else
			{
				EffectReaderImpl reader = shape.GetPen().GetBrush() as EffectReaderImpl;
				if (reader != null)
				{
					ArgbColor color = reader.GetColor();
					// Solid colours get the opacity as their alpha byte, truncated: 0.5 gives 127.
					reader.SetColor(ArgbColor.FromArgb((int)(opacity * 255f), color.R(), color.G(), color.B()));
				}
			}
		}
		CurrentGroup().Add(shape);
	}

	public void Paint(PaintPath path)
	{
		// Must be matched by Reset, which restores the clip stack set aside here.
		PushClipStack();
		CurrentState().SetPath(path);
	}

	public void Reset()
	{
		PopClipStack();
	}

	public override void SaveState()
	{
		base.PushState();
		savedStates.Push(clipStack);
		// Stack.Clone makes a shallow copy, so clips active at save time stay in effect while
		// clips pushed afterwards are dropped by Release.
		clipStack = clipStack.Clone() as Stack;
	}

	private void PushClipStack()
	{
		savedStates.Push(clipStack);
		clipStack = new Stack();
	}

	private void PopClipStack()
	{
		if (savedStates.Count > 0)
		{
			clipStack = savedStates.Pop() as Stack;
		}
	}

	public override void Release()
	{
		base.PopState();
		if (CurrentState() != null)
		{
			PopClipStack();
		}
	}

	protected override void ApplyFillStyle(ITextPainter painter, PaintPath path)
	{
		float opacity = CurrentState().GetFillAlpha();
		this.ApplyFillOpacity(ref opacity);
		ChartShape shape = path.Unwrap() as ChartShape;
		shape.SetFill(painter.Unwrap() as EffectReader);
		// Opacity-aware fills always receive the opacity, while solid colours are rewritten only
		// when it is below or above 1.
		IOpacityEffect effect = shape.GetFill() as IOpacityEffect;
		if (effect != null)
		{
			effect.SetOpacity(opacity);
		}
		else
		{
			EffectReaderImpl reader = shape.GetFill() as EffectReaderImpl;
			if (reader != null && opacity != 1f)
			{
				ArgbColor color = reader.GetColor();
				reader.SetColor(ArgbColor.FromArgb((int)(opacity * 255f), color.R(), color.G(), color.B()));
			}
		}
		if (hasPendingText)
		{
			currentText = shape;
		}
		CurrentGroup().Add(shape);
	}

	private void ApplyFillOpacity(ref float opacity)
	{
		// Walks the ancestors, not the node itself, keeping the smallest fill opacity: 0.8 with
		// ancestors 0.5 and 1 gives 0.5.
		IClipNode node = (IClipNode)(object)((IPageWrapper)(object)CurrentState()).GetClipNode();
		while (node.HasParent())
		{
			node = (IClipNode)(object)node.Parent();
			opacity = Math.Min(opacity, ((ClipRegion)(object)node).FillOpacity());
		}
	}

	private void ApplyStrokeOpacity(ref float opacity)
	{
		IClipNode node = (IClipNode)(object)((IPageWrapper)(object)CurrentState()).GetClipNode();
		while (node.HasParent())
		{
			node = (IClipNode)(object)node.Parent();
			opacity = Math.Min(opacity, ((ClipRegion)(object)node).StrokeOpacity());
		}
	}

	protected override void ResolveSource(IObjectSource source, out PaintPath result)
	{
		TextObject textObject = source as TextObject;
		textObject.Unwrap();
		this.BuildTextPath(source, out result);
	}

	public override void MoveTo(float x, float y)
	{
		Log(string.Format(PdfNamedAction.b("", 12), x, y));
	}

	public override void DrawRectangle(IPageSize size)
	{
		// The image data is placed at the origin with the requested size, and its position comes
		// from the transform stored on the wrapping group.
		EmbeddedImage image = new EmbeddedImage(new PointF(0f, 0f), new SizeF((float)size.Width(), (float)size.Height()), ((EmbeddedImage)size.Unwrap()).ImageData());
		AxisTickSet group = new AxisTickSet();
		group.SetStyle((IPaintStyle)CurrentState().Transform().Unwrap());
		group.Add(image);
		CurrentGroup().Add(group);
	}

	public override void Render(QuariRiaput output)
	{
		// Nothing is written unless Stroked has been set.
		if (!stroked)
		{
			return;
		}
		float opacity = CurrentState().GetFillAlpha();
		this.ApplyFillOpacity(ref opacity);
		output.Write((ShapeNode)CurrentGroup(), opacity, PageHeight());
	}

	protected override void FillPath(PaintPath path, EntityFillMode fillMode)
	{
		if (path == null)
		{
			return;
		}
		// The clip group is attached to the current target and then made the target itself, so
		// later content is nested in it until the clip stack is restored.
		AxisTickSet group = new AxisTickSet();
		CurrentGroup().Add(group);
		clipStack.Push(group);
		// Cloning keeps the transforms below from changing the caller's path.
		path = path.Clone();
		path.AppendTransform(CurrentState().Transform());
		// This matrix flips the y axis about the page height; on a 792-high page, y 100 becomes
		// 692.
		path.AppendTransform(GraphicsFactory.CreateMatrix(1f, 0f, 0f, -1f, 0f, (float)PageHeight(), OutputScale()));
		ChartShape shape = path.Unwrap() as ChartShape;
		group.SetGeometry(shape.GetGeometry());
		switch (fillMode)
		{
		case EntityFillMode.Alternate:
			group.GetPath().SetFillMode(FillMode.Alternate);
			return;
		case EntityFillMode.Winding:
			group.GetPath().SetFillMode(FillMode.Winding);
			return;
		}
		// Fill modes other than Alternate and Winding are rejected.
		throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 18));
	}

	private void BuildTextPath(IObjectSource source, out PaintPath result)
	{
		result = null;
		TextObject textObject = source as TextObject;
		ImageEntity entity = textObject.Unwrap() as ImageEntity;
		if (entity == null)
		{
			return;
		}
		// A glyph path is built only when Filled is set; the entity is added to the current group
		// either way.
		if (filled)
		{
			PathBuilder.TextRunBuilder builder = new PathBuilder.TextRunBuilder();
			double advance = 0.0;
			Glyph previous = null;
			foreach (Glyph glyph in source.Glyphs())
			{
				if (advance != 0.0)
				{
					// A glyph's kerning is added after it is read, and its advance is added when
					// the next glyph arrives: a glyph with kerning 0.5 and advance 10 is emitted
					// with 10.5, and a space (code 32) also adds its word spacing.
					if (previous.CharCode() != 32)
					{
						advance += previous.Advance();
					}
					else
					{
						advance += previous.WordSpacing() + previous.Advance();
					}
					// Placements are emitted with y negated.
					builder.AddGlyph(null, (float)advance, (float)previous.Placement().X, -(float)previous.Placement().Y);
					advance = 0.0;
				}
				advance += glyph.Placement().Kerning;
				previous = glyph;
			}
			if (previous != null)
			{
				if (previous.CharCode() != 32)
				{
					advance += previous.Advance();
				}
				else
				{
					// A trailing space contributes its word spacing but not its advance.
					advance += previous.WordSpacing();
				}
				builder.AddGlyph(null, (float)advance, (float)previous.Placement().X, -(float)previous.Placement().Y);
				advance = 0.0;
			}
			entity.SetPath(builder.Build());
		}
		CurrentGroup().Add(entity);
	}

	internal void AddGroup(AxisTickSet group)
	{
		group.SetStyle((IPaintStyle)CurrentState().Transform().Unwrap());
		CurrentGroup().Add(group);
	}

	internal void AddRectangle(EmbeddedImage image)
	{
		AxisTickSet group = new AxisTickSet();
		group.SetStyle((IPaintStyle)CurrentState().Transform().Unwrap());
		group.Add(image);
		CurrentGroup().Add(group);
	}

	internal void AddImage(ImageEntity image)
	{
		AxisTickSet group = new AxisTickSet();
		group.SetStyle((IPaintStyle)CurrentState().Transform().Unwrap());
		// Unlike AddRectangle, the group also takes the current clip shape.
		group.SetClip((ChartShape)CurrentState().ClipShape().Unwrap());
		group.Add(image);
		CurrentGroup().Add(group);
	}

	internal void AddPath(StrokePen pen, ChartShape shape)
	{
		// The shape is added directly, without a wrapping group or the current transform.
		shape.SetPen(pen);
		CurrentGroup().Add(shape);
	}

	public override void Dispose()
	{
		Log(PdfNamedAction.b("", 13));
	}

	void IDisposable.Dispose()
	{
		Dispose();
	}

	private static void Log(string message)
	{
	}
}
