/*
 * Records drawing as a tree of command containers instead of drawing at once: each group, clip,
 * image, text and stroke becomes a command added to whatever CurrentState returns. Two stacks work
 * together: stateStack holds the group containers opened by BeginGroup and BeginTransparencyGroup,
 * and groupStack holds clip containers pushed by FillPath. savedGroups keeps earlier groupStack
 * instances, so nested groups, elements and saved states each get their own clip set and hand back
 * the outer one when they end. Painting converts the layer's cap, join and dash settings into pen
 * values and lowers opacity by walking up the style node's ancestors.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;

internal partial class LayerRenderer : LayerBase, IDisposable
{
	[SpecialName]
	internal bool IsSuspended()
	{
		return this.suspended;
	}

	[SpecialName]
	internal void SetSuspended(bool value)
	{
		this.suspended = value;
	}

	[SpecialName]
	public bool ClipEnabled()
	{
		return this.clipEnabled;
	}

	[SpecialName]
	public void SetClipEnabled(bool value)
	{
		this.clipEnabled = value;
	}

	[SpecialName]
	public bool StrokeEnabled()
	{
		return this.strokeEnabled;
	}

	[SpecialName]
	public void SetStrokeEnabled(bool value)
	{
		this.strokeEnabled = value;
	}

	public LayerRenderer(IRenderTarget target) : this(target, RenderHelper.DefaultMatrix(LayerType.GDIPlus))
	{
		this.stateStack.Push(new AxisShape());
	}

	public LayerRenderer(IRenderTarget target, MatrixData matrix)
		: base(LayerType.PS, target, matrix)
	{
		// savedGroups holds the groupStack objects set aside by PushGroupStack and SaveState,
		// restored one at a time by PopGroupStack.
		this.savedGroups = new Stack();
		this.stateStack = new Stack();
		this.groupStack = new Stack();
		this.renderTarget = (RenderTarget)target;
		// The root container must be on the stack before CurrentState is called below, because
		// that call reads it for the page context.
		this.stateStack.Push(new AxisShape());
		// The context is sized to the page, and the root container becomes its first command.
		RenderContext context = new RenderContext((float)this.PageWidth(), (float)this.PageHeight());
		context.AddCommand((DrawingCommand)this.CurrentState());
		this.renderTarget.Contexts().Add(context);
		this.State().SetStrokeColor(new RgbColor(0, 0, 0));
		this.State().SetFillColor(new RgbColor(0, 0, 0));
	}

	public override void BeginGroup(RenderEventArgs args)
	{
		// A new group container plus a fresh, empty clip stack means clips set inside the group
		// stay inside it.
		this.stateStack.Push(new AxisShape());
		this.PushGroupStack();
	}

	public override void EndGroup(RenderEventArgs args)
	{
		// The outer clip stack comes back first, so the finished group is attached to the
		// enclosing scope's container rather than to a clip opened inside the group.
		this.PopGroupStack();
		AxisShape value = this.stateStack.Pop() as AxisShape;
		this.CurrentState().AddCommand((DrawingCommand)value);
	}

	public override void BeginTransparencyGroup(RenderEventArgs args)
	{
		this.stateStack.Push(new AxisShape());
		this.PushGroupStack();
	}

	public override void EndTransparencyGroup(RenderEventArgs args)
	{
		this.stateStack.Pop();
		this.State().Apply(args);
		this.PopGroupStack();
	}

	/// <summary>
	/// The GDI+ Multiply call uses its default prepend order, so the incoming matrix acts before
	/// the current one: with a current translate of (10,0) and an incoming scale of 2, point (1,0)
	/// becomes (2,0) and then (12,0). The result is written back into the same MatrixData object.
	/// </summary>
	public override void ApplyTransform(float m11, float m12, float m21, float m22, float dx, float dy)
	{
		MatrixData current = this.State().Transform();
		Matrix matrix = new Matrix(current.M11(), current.M12(), current.M21(), current.M22(), current.OffsetX(), current.OffsetY());
		matrix.Multiply(new Matrix(m11, m12, m21, m22, dx, dy));
		float[] elements = matrix.Elements;
		this.State().Transform().SetElements(elements[0], elements[1], elements[2], elements[3], elements[4], elements[5]);
	}

	[SpecialName]
	public override IRenderTarget Target()
	{
		Trace(PdfNamedAction.DecodeText("", 19));
		return this.renderTarget;
	}

	[SpecialName]
	public override bool IsAlwaysVisible()
	{
		return true;
	}

	/// <summary>
	/// An open clip container takes precedence over the group container, so new commands land
	/// inside the innermost clip.
	/// </summary>
	[SpecialName]
	public AxisShape CurrentState()
	{
		if (this.groupStack.Count > 0)
		{
			return this.groupStack.Peek() as AxisShape;
		}
		return this.stateStack.Peek() as AxisShape;
	}

	public override void RenderStream(Stream stream, ResourceSet resources)
	{
		Trace(PdfNamedAction.DecodeText("", 1));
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
			// Values not listed fall back to a square cap.
			return LineCap.Square;
		}
	}

	/// <summary>
	/// GDI+ dash caps have no square form, so square and unlisted caps both map to flat.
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

	internal static LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin lineJoin)
	{
		switch (lineJoin)
		{
		case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
			return LineJoin.Miter;
		case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
			return LineJoin.Bevel;
		case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
			return LineJoin.Round;
		default:
			// Values not listed fall back to a miter join.
			return LineJoin.Miter;
		}
	}

	protected override void PaintPath(PaintContext context, RenderParams parameters)
	{
		// Right after text painted in text-clip mode, this path only gives that text brush its
		// stroke; that brush is already in the command list, so nothing new is added. Clearing
		// pendingBrush makes only the next path behave this way.
		if (this.textClip && this.pendingBrush != null)
		{
			this.pendingBrush.SetStroke(context.Native() as BrushState);
			if (this.pendingBrush.Stroke() != null)
			{
				this.pendingBrush.Stroke().SetWidth((float)base.TransformLength((double)this.State().LineWidth()));
			}
			this.pendingBrush = null;
			return;
		}
		context.SetLineWidth((float)base.TransformLength((double)this.State().LineWidth()));
		// A width that transforms to zero is drawn one unit wide.
		if (context.LineWidth() == 0f)
		{
			context.SetLineWidth(1f);
		}
		BrushState pen = context.Native() as BrushState;
		LineCap cap = ToGdiLineCap(this.State().LineCap());
		// Dashes apply only with at least two entries and a gap above 0.01; patterns such as [3]
		// or [3,0] stroke solid.
		if (this.State().DashPattern() != null && this.State().DashPattern().Length > 1 && Math.Abs(this.State().DashPattern()[1]) > 0.01f)
		{
			int count = this.State().DashPattern().Length;
			pen.SetDashOffset(1f);
			float[] dashes = new float[count];
			Array.Copy(this.State().DashPattern(), 0, dashes, 0, count);
			for (int i = 0; i < dashes.Length; i++)
			{
				// Pen dash lengths are in multiples of the pen width, so each length is
				// transformed and divided by it: a 6-unit dash with a 2-unit pen becomes 3.
				dashes[i] = (float)base.TransformLength((double)dashes[i]) / context.LineWidth();
			}
			// For round or square caps, one pen width moves from the first gap to the first dash;
			// only entries 0 and 1 change, so [3,3] becomes [4,2].
			if (cap != LineCap.Flat)
			{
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
			pen.SetDashCap(ToGdiDashCap(this.State().LineCap()));
		}
		pen.SetStartCap(cap);
		pen.SetLineJoin(ToGdiLineJoin(this.State().LineJoin()));
		pen.SetMiterLimit(this.State().MiterLimit());
		pen.SetEndCap(cap);
		PaintBrush brush = parameters.Native() as PaintBrush;
		brush.SetStroke(context.Native() as BrushState);
		// The stroke opacity is lowered to the smallest value among the style ancestors. Gradient
		// stops take it directly. A solid color gets it as its alpha channel, truncated, so 0.5
		// gives alpha 127. Other paint kinds are left as they are.
		float opacity = this.State().StrokeOpacity();
		this.CombineStrokeOpacity(ref opacity);
		if (opacity != 1f)
		{
			GradientStops stops = brush.Stroke().Paint() as GradientStops;
			if (stops != null)
			{
				stops.SetOpacity(opacity);
			}
			else
			{
				ColorSource colorSource = brush.Stroke().Paint() as ColorSource;
				if (colorSource != null)
				{
					ArgbColor color = colorSource.Color();
					colorSource.SetColor(ArgbColor.FromArgb((int)(opacity * 255f), color.R(), color.G(), color.B()));
				}
			}
		}
		this.CurrentState().AddCommand((DrawingCommand)brush);
	}

	/// <summary>
	/// Gives the element a fresh clip stack; EndDrawing must follow to restore the previous one.
	/// </summary>
	public void DrawElement(RenderParams parameters)
	{
		this.PushGroupStack();
		this.State().Apply(parameters);
	}

	public void EndDrawing()
	{
		this.PopGroupStack();
	}

	/// <summary>
	/// The current clip stack is saved and work continues on a shallow copy. Clips already open
	/// stay visible, and clips pushed after the save are dropped when RestoreState pops back to the
	/// saved stack.
	/// </summary>
	public override void SaveState()
	{
		base.StoreState();
		this.savedGroups.Push(this.groupStack);
		this.groupStack = this.groupStack.Clone() as Stack;
	}

	private void PushGroupStack()
	{
		this.savedGroups.Push(this.groupStack);
		this.groupStack = new Stack();
	}

	private void PopGroupStack()
	{
		// When no stack was saved, the current clip stack is kept, so unbalanced end or restore
		// calls do not throw.
		if (this.savedGroups.Count > 0)
		{
			this.groupStack = this.savedGroups.Pop() as Stack;
		}
	}

	public override void RestoreState()
	{
		base.RecallState();
		// The clip stack is popped only when a state is still present after the recall.
		if (this.State() != null)
		{
			this.PopGroupStack();
		}
	}

	protected override void PaintText(TextRun run, RenderParams parameters)
	{
		float opacity = this.State().FillOpacity();
		this.CombineFillOpacity(ref opacity);
		PaintBrush brush = parameters.Native() as PaintBrush;
		brush.SetFont(run.Native() as IFontSource);
		// Gradient stops always receive the combined opacity. A solid color is changed only when
		// the opacity is not 1, using the same alpha math as PaintPath.
		GradientStops stops = brush.FillPaint() as GradientStops;
		if (stops != null)
		{
			stops.SetOpacity(opacity);
		}
		else
		{
			ColorSource colorSource = brush.FillPaint() as ColorSource;
			if (colorSource != null && opacity != 1f)
			{
				ArgbColor color = colorSource.Color();
				colorSource.SetColor(ArgbColor.FromArgb((int)(opacity * 255f), color.R(), color.G(), color.B()));
			}
		}
		// In text-clip mode the brush is remembered so the next PaintPath adds a stroke to this
		// same brush.
		if (this.textClip)
		{
			this.pendingBrush = brush;
		}
		this.CurrentState().AddCommand((DrawingCommand)brush);
	}

	/// <summary>
	/// The starting value comes from the current state, and each ancestor can only lower it: own
	/// 0.8, parent 0.5, grandparent 1 gives 0.5. CombineStrokeOpacity works the same way for stroke
	/// opacity.
	/// </summary>
	private void CombineFillOpacity(ref float opacity)
	{
		IStyleNode node = (IStyleNode)((IRenderContext)this.State()).StyleNode();
		while (node.HasParent())
		{
			node = (IStyleNode)node.Parent();
			opacity = Math.Min(opacity, ((IMetricsSource)node).FillOpacity());
		}
	}

	private void CombineStrokeOpacity(ref float opacity)
	{
		IStyleNode node = (IStyleNode)((IRenderContext)this.State()).StyleNode();
		while (node.HasParent())
		{
			node = (IStyleNode)node.Parent();
			opacity = Math.Min(opacity, ((IMetricsSource)node).StrokeOpacity());
		}
	}

	protected override void RenderContent(IRenderSource source, out RenderParams parameters)
	{
		TextSource text = source as TextSource;
		text.Native();
		this.BuildGlyphPath(source, out parameters);
	}

	public override void Translate(float x, float y)
	{
		Trace(string.Format(PdfNamedAction.DecodeText("", 14), x, y));
	}

	/// <summary>
	/// Copies the source's image into a drawing at the origin, sized to the source, and wraps it in
	/// a container that carries the current transform.
	/// </summary>
	public override void DrawBounds(ShapeSource source)
	{
		ShapeDrawing drawing = new ShapeDrawing(new PointF(0f, 0f), new SizeF((float)source.Width(), (float)source.Height()), ((ShapeDrawing)source.Native()).Image());
		AxisShape state = new AxisShape();
		state.SetTransform((IStrokeStyle)this.State().Transform().Native());
		state.AddCommand((DrawingCommand)drawing);
		this.CurrentState().AddCommand((DrawingCommand)state);
	}

	public override void DrawShape(ShapeItem shape)
	{
		// When clipEnabled is false, shapes are skipped entirely.
		if (!this.clipEnabled)
		{
			return;
		}
		float opacity = this.State().FillOpacity();
		this.CombineFillOpacity(ref opacity);
		shape.Draw((DrawingGroup)this.CurrentState(), opacity, this.PageHeight());
	}

	protected override void FillPath(RenderParams parameters, FillMode fillMode)
	{
		// A null path adds nothing and opens no clip.
		if (parameters == null)
		{
			return;
		}
		AxisShape state = new AxisShape();
		this.CurrentState().AddCommand((DrawingCommand)state);
		// The clip container is pushed onto groupStack, so every later command goes inside it
		// until the clip stack is restored by PopGroupStack or RestoreState.
		this.groupStack.Push(state);
		// The path is cloned so the caller's parameters are not transformed.
		parameters = parameters.Clone();
		parameters.Transform(this.State().Transform());
		// Flips the y axis about the page height, so y becomes PageHeight − y: 100 on a 792-high
		// page becomes 692. PageScale is also passed in.
		parameters.Transform(RenderHelper.CreateMatrix(1f, 0f, 0f, -1f, 0f, (float)this.PageHeight(), this.PageScale()));
		PaintBrush brush = parameters.Native() as PaintBrush;
		state.SetClipPath(brush.Path());
		switch (fillMode)
		{
		case FillMode.Alternate:
			state.ClipPath().SetFillMode(FillMode.Alternate);
			break;
		case FillMode.Winding:
			state.ClipPath().SetFillMode(FillMode.Winding);
			break;
		default:
			// Any fill mode other than alternate or winding throws.
			throw new ArgumentOutOfRangeException(PdfNamedAction.DecodeText("", 19));
		}
	}

	private void BuildGlyphPath(IRenderSource source, out RenderParams parameters)
	{
		parameters = null;
		TextSource text = source as TextSource;
		ImageObject image = text.Native() as ImageObject;
		// When the text's native object is not an image, parameters stays null and nothing is
		// added.
		if (image == null)
		{
			return;
		}
		if (this.strokeEnabled)
		{
			PathFactory.PathBuilder builder = new PathFactory.PathBuilder();
			double offset = 0d;
			TextGlyph last = null;
			// The glyph advances add up, and at the next glyph the previous glyph's spacing is
			// added: word spacing plus character spacing after a space (code 32), otherwise
			// character spacing alone. One entry is then written with that total and the previous
			// glyph's X and negated Y. For example, an advance of 10 with a spacing of 1 gives an
			// entry of 11. A glyph whose running total is zero gets no entry of its own.
			foreach (TextGlyph glyph in source.Glyphs())
			{
				if (offset != 0d)
				{
					if (last.CharCode() == 32)
					{
						offset += last.WordSpacing() + last.CharSpacing();
					}
					else
					{
						offset += last.CharSpacing();
					}
					builder.Add((PathFactory.PathOperation)null, (float)offset, (float)last.Metrics().X, -(float)last.Metrics().Y);
					offset = 0d;
				}
				offset += glyph.Metrics().Advance;
				last = glyph;
			}
			// The final glyph adds only word spacing when it is a space, otherwise only character
			// spacing.
			if (last != null)
			{
				if (last.CharCode() == 32)
				{
					offset += last.WordSpacing();
				}
				else
				{
					offset += last.CharSpacing();
				}
				builder.Add((PathFactory.PathOperation)null, (float)offset, (float)last.Metrics().X, -(float)last.Metrics().Y);
			}
			image.SetPath(builder.Build());
		}
		this.CurrentState().AddCommand((DrawingCommand)image);
	}

	/// <summary>
	/// Unlike FillPath, the container is attached with the current transform but not pushed, so
	/// later commands do not go into it.
	/// </summary>
	internal void PushState(AxisShape state)
	{
		state.SetTransform((IStrokeStyle)this.State().Transform().Native());
		this.CurrentState().AddCommand((DrawingCommand)state);
	}

	internal void AddShape(ShapeDrawing shape)
	{
		AxisShape state = new AxisShape();
		state.SetTransform((IStrokeStyle)this.State().Transform().Native());
		state.AddCommand((DrawingCommand)shape);
		this.CurrentState().AddCommand((DrawingCommand)state);
	}

	/// <summary>
	/// Like AddShape, but the wrapper also carries the current fill brush.
	/// </summary>
	internal void AddImage(ImageObject image)
	{
		AxisShape state = new AxisShape();
		state.SetTransform((IStrokeStyle)this.State().Transform().Native());
		state.SetBrush((PaintBrush)this.State().FillBrush().Native());
		state.AddCommand((DrawingCommand)image);
		this.CurrentState().AddCommand((DrawingCommand)state);
	}

	/// <summary>
	/// The passed brush is changed in place before being added as a command.
	/// </summary>
	internal void SetBrush(BrushState brushState, PaintBrush brush)
	{
		brush.SetStroke(brushState);
		this.CurrentState().AddCommand((DrawingCommand)brush);
	}

	public override void Dispose()
	{
		Trace(PdfNamedAction.DecodeText("", 1));
	}

	/// <summary>
	/// The explicit interface member forwards to the public override, so both calls behave the
	/// same.
	/// </summary>
	void IDisposable.Dispose()
	{
		this.Dispose();
	}

	/// <summary>
	/// The body is empty, so Trace calls have no effect beyond evaluating their arguments.
	/// </summary>
	private static void Trace(string message)
	{
	}
}
