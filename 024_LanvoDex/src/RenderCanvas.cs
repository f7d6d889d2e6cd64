/*
 * Records drawing operations as a tree of ShapeGroup2 nodes attached to the page content passed in
 * as the painter, instead of drawing them at once. Two stacks decide where each new path, image or
 * text goes: CurrentState is the top clip group on pathStack when there is one, otherwise the top
 * group on stateStack. Group, state, paint-block and clip-save calls each stash the current
 * pathStack in savedLayers, and the matching pop or restore brings it back, so these calls must be
 * balanced. Strokes and fills turn the graphics state's caps, joins, dashes and opacity into pen
 * and brush settings before the path is added.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal class RenderCanvas : LayerBase, IDisposable
{
	#region Variables

	internal bool IsLocked
	{
		get { return locked; }
		set { locked = value; }
	}
	private bool locked;

	public bool IsRecording
	{
		get { return recording; }
		set { recording = value; }
	}
	/// <summary>
	/// When false, DrawElement returns without adding the element.
	/// </summary>
	private bool recording;

	public bool IsClipping
	{
		get { return clipping; }
		set { clipping = value; }
	}
	/// <summary>
	/// When true, BuildText attaches a line path built from glyph advances to each text element it
	/// adds.
	/// </summary>
	private bool clipping;

	/// <summary>
	/// Saved path stacks
	/// </summary>
	private Stack savedLayers;
	/// <summary>
	/// States stack
	/// </summary>
	private Stack stateStack;

	/// <summary>
	/// Clip groups pushed by SetFillMode; while it is non-empty its top receives new content ahead
	/// of stateStack.
	/// </summary>
	private Stack pathStack;

	private PageContent pageTarget;

	private bool mergeStrokeWithFill;

	/// <summary>
	/// Fill path from DrawShape that a following stroke in DrawGlyphs attaches its pen to when
	/// mergeStrokeWithFill is set.
	/// </summary>
	private PdfPath2 pendingFillPath;

	#endregion

	#region Constructors
	/// <summary>
	/// Pushes a second group above the one the chained constructor attached to the page background,
	/// so CurrentState returns this new group.
	/// </summary>
	public RenderCanvas(IPdfPainter painter) : this(painter, RenderFactory.CreateMatrix(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus))
	{
		stateStack.Push(new ShapeGroup2());
	}
	public RenderCanvas(IPdfPainter painter, TransformMatrix matrix) : base(LanvoDex.General.Render.ViewLayer.LayerType.PS, painter, matrix)
	{
		savedLayers = new Stack();
		stateStack = new Stack();
		pathStack = new Stack();
		pageTarget = (PageContent)painter;
		stateStack.Push(new ShapeGroup2());
		// The root group is attached to a page-sized context here, so everything later added
		// beneath it reaches the page items.
		RenderContext background = new RenderContext((float)Width, (float)Height);
		background.Add(CurrentState);
		pageTarget.GetItems().Add(background);
		GraphicsState.ClipPath = new PdfColor((byte)0, (byte)0, (byte)0);
		GraphicsState.ClipRegion = new PdfColor((byte)0, (byte)0, (byte)0);
	}
	#endregion

	#region Layer Members
	public override void PushGroup(ColorBrush layer)
	{
		stateStack.Push(new ShapeGroup2());
		PushPathStack();
	}

	/// <summary>
	/// The path stack is restored before the pop, so the finished group is added to the parent
	/// context's clip group or state group.
	/// </summary>
	public override void PopGroup(ColorBrush layer)
	{
		PopPathStack();
		ShapeGroup2 group = stateStack.Pop() as ShapeGroup2;
		CurrentState.Add(group);
	}

	public override void PushState(ColorBrush layer)
	{
		stateStack.Push(new ShapeGroup2());
		PushPathStack();
	}

	/// <summary>
	/// Unlike PopGroup, the popped group is not added to its parent.
	/// </summary>
	public override void RestoreState(ColorBrush layer)
	{
		stateStack.Pop();
		GraphicsState.Pen = layer;
		PopPathStack();
	}

	/// <summary>
	/// GDI+ Matrix.Multiply prepends by default, so the result is new × current and the new
	/// transform applies before the existing one; for example, a scale of 2 under a current
	/// translation of (10,0) maps x=1 to 12.
	/// </summary>
	public override void ApplyTransform(float a, float b, float c, float d, float tx, float ty)
	{
		TransformMatrix current = GraphicsState.Transform;
		Matrix matrix = new Matrix(current.M11, current.M12, current.M21, current.M22, current.OffsetX, current.OffsetY);
		matrix.Multiply(new Matrix(a, b, c, d, tx, ty));
		float[] m = matrix.Elements;
		GraphicsState.Transform.SetElements(m[0], m[1], m[2], m[3], m[4], m[5]);
	}

	public override IPdfPainter Target
	{
		get
		{
			return pageTarget;
		}
	}

	public override bool CanRender
	{
		get { return true; }
	}

	/// <summary>
	/// Falls back to the state stack only when no clip group is active in the current path stack.
	/// </summary>
	public ShapeGroup2 CurrentState
	{
		get
		{
			if (pathStack.Count > 0)
				return pathStack.Peek() as ShapeGroup2;
			return stateStack.Peek() as ShapeGroup2;
		}
	}

	public override void WriteStream(Stream stream, ImageLayerBase image)
	{
	}

	#endregion

	internal static System.Drawing.Drawing2D.LineCap ToGdiLineCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap origion)
	{
		switch (origion)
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
	/// DashCap has no square style, so SquareCap and unknown values map to Flat.
	/// </summary>
	internal static System.Drawing.Drawing2D.DashCap ToGdiDashCap(LanvoDex.General.Render.ViewLayer.Entities.LineCap origion)
	{
		switch (origion)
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

	internal static System.Drawing.Drawing2D.LineJoin ToGdiLineJoin(LanvoDex.General.Render.ViewLayer.Entities.LineJoin origion)
	{
		switch (origion)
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

	/// <summary>
	/// Configures the stroking pen from the graphics state and adds the stroked path to
	/// CurrentState.
	/// </summary>
	protected override void DrawGlyphs(IEntityBase entity, DrawParameters parameters)
	{
		// A stroke right after a recorded fill reuses that fill path and only sets its pen, so the
		// pair ends up as one path and nothing new is added.
		if (mergeStrokeWithFill && pendingFillPath != null)
		{
			pendingFillPath.Pen = entity.Pen as PenDefinition;
			if (pendingFillPath.Pen != null)
			{
				pendingFillPath.Pen.Width = (float)TransformLength(GraphicsState.DashPhase);
			}
			pendingFillPath = null;
			return;
		}
		// A width that transforms to 0 is drawn as 1.
		entity.Width = (float)TransformLength(GraphicsState.DashPhase);
		if (entity.Width == 0f)
		{
			entity.Width = 1f;
		}
		PenDefinition pen = entity.Pen as PenDefinition;
		System.Drawing.Drawing2D.LineCap lineCap = ToGdiLineCap(GraphicsState.LineCap);
		if (GraphicsState.DashPattern != null)
		{
			int length = GraphicsState.DashPattern.Length;
			// Dashing is applied only when the pattern has at least two entries and the second
			// (gap) is above 0.01.
			if (length > 1 && Math.Abs(GraphicsState.DashPattern[1]) > 0.01f)
			{
				pen.DashOffset = 1f;
				float[] dashArray = new float[length];
				Array.Copy(GraphicsState.DashPattern, 0, dashArray, 0, length);
				for (int i = 0; i < dashArray.Length; i++)
				{
					// GDI+ dash entries are multiples of the pen width; with width 2 and a
					// transform that leaves lengths unchanged, [6,4] becomes [3,2].
					dashArray[i] = (float)TransformLength(dashArray[i]) / entity.Width;
				}
				// With round or square caps the dash grows by one pen width and the gap shrinks by
				// one, so [3,2] becomes [4,1].
				if (lineCap != System.Drawing.Drawing2D.LineCap.Flat)
				{
					dashArray[0] = dashArray[0] + 1;
					if (dashArray.Length > 1)
					{
						dashArray[1] = dashArray[1] - 1;
					}
				}
				for (int i = 0; i < dashArray.Length; i++)
				{
					// Any entry below one pen width, including a gap driven negative by the step
					// above, is raised to 1.
					if (dashArray[i] < 1)
					{
						dashArray[i] = 1;
					}
				}
				pen.DashPattern = dashArray;
				pen.DashCapStyle = ToGdiDashCap(GraphicsState.LineCap);
			}
		}
		pen.StartCap = lineCap;
		pen.LineJoin = ToGdiLineJoin(GraphicsState.LineJoin);
		pen.MiterLimit = GraphicsState.MiterLimit;
		pen.EndCap = lineCap;
		PdfPath2 path = parameters.Path as PdfPath2;
		path.Pen = entity.Pen as PenDefinition;
		// Stroke opacity comes from Flatness, lowered to the smallest value found among the
		// enclosing layers.
		float opacity = GraphicsState.Flatness;
		ClampStrokeOpacity(ref opacity);
		if (opacity != 1f)
		{
			TextureBrush2 texture = path.Pen.Brush as TextureBrush2;
			if (texture != null)
			{
				texture.SetOffset(opacity);
			}
			else
			{
				ColorFill fill = path.Pen.Brush as ColorFill;
				if (fill != null)
				{
					ColorValue2 color = fill.Color;
					// Opacity 0.5 gives alpha (int)127.5 = 127; the colour channels are kept.
					fill.Color = ColorValue2.FromArgb((int)(opacity * 255f), color.R, color.G, color.B);
				}
			}
		}
		CurrentState.Add(path);
	}

	/// <summary>
	/// Starts a block whose parameters AddImage later reads as its clip path; EndBlock must follow
	/// to restore the path stack.
	/// </summary>
	public void ApplyPaint(DrawParameters parameters)
	{
		PushPathStack();
		GraphicsState.Matrix = parameters;
	}

	public void EndBlock()
	{
		PopPathStack();
	}

	/// <summary>
	/// The stack is cloned, so CurrentState is unchanged after the save while clip groups pushed
	/// before RestoreClip are dropped with the clone.
	/// </summary>
	public override void SaveClip()
	{
		base.SaveGraphicsState();
		savedLayers.Push(pathStack);
		pathStack = pathStack.Clone() as Stack;
	}

	private void PushPathStack()
	{
		savedLayers.Push(pathStack);
		pathStack = new Stack();
	}

	/// <summary>
	/// With nothing saved, the current path stack is kept.
	/// </summary>
	private void PopPathStack()
	{
		if (savedLayers.Count > 0)
		{
			pathStack = savedLayers.Pop() as Stack;
		}
	}

	public override void RestoreClip()
	{
		base.RestoreGraphicsState();
		if (GraphicsState != null)
		{
			PopPathStack();
		}
	}

	/// <summary>
	/// Sets the fill brush with opacity from Smoothness, clamped by the enclosing layers, and adds
	/// the path.
	/// </summary>
	protected override void DrawShape(IRenderTarget shape, DrawParameters parameters)
	{
		float opacity = GraphicsState.Smoothness;
		ClampFillOpacity(ref opacity);
		PdfPath2 path = parameters.Path as PdfPath2;
		path.Brush = shape.Brush as BrushBase;
		TextureBrush2 texture = path.Brush as TextureBrush2;
		// Texture brushes get the opacity even when it is 1; solid colours are changed only when
		// it differs from 1.
		if (texture != null)
		{
			texture.SetOffset(opacity);
		}
		else
		{
			ColorFill fill = path.Brush as ColorFill;
			if (fill != null && opacity != 1f)
			{
				ColorValue2 color = fill.Color;
				fill.Color = ColorValue2.FromArgb((int)(opacity * 255f), color.R, color.G, color.B);
			}
		}
		if (mergeStrokeWithFill)
		{
			pendingFillPath = path;
		}
		CurrentState.Add(path);
	}

	/// <summary>
	/// Walks parent links while the layer is visible, keeping the minimum Smoothness of each parent
	/// reached; the starting layer's own value is not read here. For example, 0.8 with parents at
	/// 0.5 and 0.9 ends at 0.5.
	/// </summary>
	private void ClampFillOpacity(ref float opacity)
	{
		LayerNode layer = (LayerNode)((GraphicsStateWrapper)GraphicsState).GetActiveLayer();
		while (layer.IsVisible)
		{
			layer = (LayerNode)layer.GetParentLink();
			opacity = Math.Min(opacity, ((IRenderState)layer).Smoothness);
		}
	}

	private void ClampStrokeOpacity(ref float opacity)
	{
		LayerNode layer = (LayerNode)((GraphicsStateWrapper)GraphicsState).GetActiveLayer();
		while (layer.IsVisible)
		{
			layer = (LayerNode)layer.GetParentLink();
			opacity = Math.Min(opacity, ((IRenderState)layer).Flatness);
		}
	}

	/// <summary>
	/// The glyph data is turned into a text element by BuildText; parameters always come back null.
	/// </summary>
	protected override void ExtractPaint(IFontHandle font, out DrawParameters parameters)
	{
		TextRun run = font as TextRun;
		run.GetElement();
		BuildText(font, out parameters);
	}

	public override void MoveTo(float x, float y)
	{
	}

	/// <summary>
	/// The image is placed at the origin at its own size, and the cloned current transform on its
	/// wrapping group positions it.
	/// </summary>
	public override void DrawRectangle(ImageSource image)
	{
		ImageElement element = new ImageElement(new PointF(0f, 0f), new SizeF((float)image.Width, (float)image.Height), ((ImageElement)image.Element).Data);
		ShapeGroup2 group = new ShapeGroup2();
		group.SetTransform((TransformMatrix3)GraphicsState.Transform.Clone());
		group.Add(element);
		CurrentState.Add(group);
	}

	public override void DrawElement(DrawableElement element)
	{
		if (!recording)
		{
			return;
		}
		float opacity = GraphicsState.Smoothness;
		ClampFillOpacity(ref opacity);
		// Height is passed along with the clamped fill opacity for the element's own drawing.
		element.Draw(CurrentState, opacity, Height);
	}

	//Clip
	protected override void SetFillMode(DrawParameters parameters, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
	{
		if (parameters == null)
			return;
		// Starts a clip: the new group is added to CurrentState and pushed onto pathStack, so
		// later content nests inside it until the path stack is popped or restored.
		ShapeGroup2 group = new ShapeGroup2();
		CurrentState.Add(group);
		pathStack.Push(group);
		// The parameters are cloned so the caller's path is not changed by the transforms below.
		parameters = parameters.Clone();
		parameters.Transform(GraphicsState.Transform);
		// After the current transform, y is flipped against the canvas height; with Height 800,
		// y=100 becomes 700.
		parameters.Transform(RenderFactory.CreateMatrixFromValues(1f, 0f, 0f, -1f, 0f, (float)Height, LayerKind));
		PdfPath2 path = parameters.Path as PdfPath2;
		group.SetClip(path.GetOutline());
		switch (fillMode)
		{
			case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
				group.GetClipPath().SetFillMode(System.Drawing.Drawing2D.FillMode.Alternate);
				break;
			case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
				group.GetClipPath().SetFillMode(System.Drawing.Drawing2D.FillMode.Winding);
				break;
			default:
				// By this point the clip group has already been added and pushed.
				throw new ArgumentOutOfRangeException("fillMode");
		}
	}

	private void BuildText(IFontHandle font, out DrawParameters parameters)
	{
		parameters = null;
		TextRun run = font as TextRun;
		TextElement2 text = run.GetElement() as TextElement2;
		if (text == null)
		{
			return;
		}
		// Each segment covers the advances accumulated since the previous one, plus the previous
		// glyph's Scale, or Opacity+Scale for glyph index 32, placed at that glyph's Style.X and
		// negated Style.Y.
		if (clipping)
		{
			PathBuilder2.LineBuilder builder = new PathBuilder2.LineBuilder();
			double advance = 0d;
			IGlyphInfo previous = null;
			foreach (IGlyphInfo glyph in font.GetGlyphs())
			{
				// A segment is emitted only once the accumulated advance is non-zero, so
				// zero-advance glyphs merge into the next segment.
				if (advance != 0d)
				{
					if (previous.Index == 32)
					{
						advance += previous.Opacity + previous.Scale;
					}
					else
					{
						advance += previous.Scale;
					}
					builder.AddSegment(null, (float)advance, (float)previous.Style.X, -(float)previous.Style.Y);
					advance = 0d;
				}
				advance += glyph.Style.Advance;
				previous = glyph;
			}
			if (previous != null)
			{
				// For the last glyph, index 32 adds only Opacity, not Opacity+Scale.
				if (previous.Index == 32)
				{
					advance += previous.Opacity;
				}
				else
				{
					advance += previous.Scale;
				}
				builder.AddSegment(null, (float)advance, (float)previous.Style.X, -(float)previous.Style.Y);
			}
			text.Link = builder.Build();
		}
		CurrentState.Add(text);
	}

	/// <summary>
	/// Gives the group a copy of the current transform, so later transform changes do not move it.
	/// </summary>
	internal void AddState(ShapeGroup2 group)
	{
		group.SetTransform((TransformMatrix3)GraphicsState.Transform.Clone());
		CurrentState.Add(group);
	}

	internal void AddRectangle(ImageElement element)
	{
		ShapeGroup2 group = new ShapeGroup2();
		group.SetTransform((TransformMatrix3)GraphicsState.Transform.Clone());
		group.Add(element);
		CurrentState.Add(group);
	}

	/// <summary>
	/// The clip comes from the parameters that ApplyPaint stored in GraphicsState.Matrix.
	/// </summary>
	internal void AddImage(TextElement2 element)
	{
		ShapeGroup2 group = new ShapeGroup2();
		group.SetTransform((TransformMatrix3)GraphicsState.Transform.Clone());
		group.SetClip((PdfPath2)GraphicsState.Matrix.Path);
		group.Add(element);
		CurrentState.Add(group);
	}

	internal void ApplyBrush(PenDefinition pen, PdfPath2 path)
	{
		path.Pen = pen;
		CurrentState.Add(path);
	}

	#region IDisposable Members
	public override void Dispose()
	{
	}

	/// <summary>
	/// Forwards to the override, which does nothing.
	/// </summary>
	void IDisposable.Dispose()
	{
		Dispose();
	}
	#endregion
}
